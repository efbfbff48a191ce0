/*
 * Supplies each product's integer Id as the key for a hash unique index.
 */
using evbenia;

public sealed class ProductDataIdIndex : HashUniqueIndex<ProductData, int>
{
    public override int GetIndexField(ProductData data)
    {
        return data.Id;
    }
}
