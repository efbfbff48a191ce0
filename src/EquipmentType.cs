/// <summary>
/// Типы вещей
/// </summary>
public enum EquipmentType
{
	/// <summary>
	/// Weapon is 0; the other slots follow in declaration order.
	/// </summary>
	GEAR_TYPE_WEAPON = 0,
	
	GEAR_TYPE_CLOTHES,
	
	GEAR_TYPE_JEWELRY,
	
	GEAR_TYPE_GLOVE
};
