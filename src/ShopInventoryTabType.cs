/** Типы страниц в интерфейсе инвентаря и магазина. */

public enum ShopInventoryTabType
{
	/// <summary>
	/// Tab numbers start at 1.
	/// </summary>
	SPECIAL    = 1,
	MODIFIERS  = 2,
	LIFE       = 3,
	REQUISITES = 4,
	ACCESS     = 5,
	CHESTS     = 6,
	TRICKS     = 7,
	PVP 	   = 8
}
