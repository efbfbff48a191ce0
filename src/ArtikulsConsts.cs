/// <summary>
/// Price types of ArtikulData.priceType, numbered as MONEY_TYPE.
/// </summary>
public static class ArtikulsConsts
{
	public const int ARTIKUL_COMMON_PRIZE_TYPE = (int)MONEY_TYPE.GOLD;
	public const int ARTIKUL_REAL_PRIZE_TYPE = (int)MONEY_TYPE.REAL;
}
