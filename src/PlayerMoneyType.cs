/// <summary>
/// The player's two currencies, numbered as MONEY_TYPE.
/// </summary>
public enum PlayerMoneyType
{
	Game = MONEY_TYPE.GOLD,
	Real = MONEY_TYPE.REAL
}
