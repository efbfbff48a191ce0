/// <summary>
/// Sticker flags that make up a shop tab (see ArtikulStickerFlags).
/// </summary>
public static class SHOP_ARTIKUL_TYPE
{
	public const int SALE = (int)ArtikulStickerFlags.SPECIAL;
}
