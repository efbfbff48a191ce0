/// <summary>
/// Money types a BuyCommand takes, numbered as MONEY_TYPE.
/// </summary>
public static class TypeCostResource
{
	public const int Game = (int)MONEY_TYPE.GOLD;
	public const int Real = (int)MONEY_TYPE.REAL;
}
