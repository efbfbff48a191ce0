/// <summary>
/// REALS aliases REAL (2) and GLORY aliases GOLD (1); ZERO is 0.
/// </summary>
public enum MONEY_TYPE
{
	ZERO = 0,
	GOLD = 1,
	REAL = 2,
	REALS = REAL,
	GLORY = GOLD
};
