/*
 * Supplies each product's productId string as the key for a hash unique index.
 */
using evbenia;

public sealed class ProductDataProductIdIndex : HashUniqueIndex<ProductData, string>
{
    public override string GetIndexField(ProductData data)
    {
        return data.productId;
    }
}
