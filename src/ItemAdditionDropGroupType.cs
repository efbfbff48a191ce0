/// <summary>
/// The drop group carried by EngineEvent.LEVEL_ADD_DROP_CHANGED; it converts to and from
/// TypeAdditionnalLevelDrop.
/// </summary>
public struct ItemAdditionDropGroupType
{
	private TypeAdditionnalLevelDrop _value;

	public static explicit operator ItemAdditionDropGroupType(TypeAdditionnalLevelDrop value)
	{
		ItemAdditionDropGroupType result;
		result._value = value;
		return result;
	}

	public static implicit operator TypeAdditionnalLevelDrop(ItemAdditionDropGroupType value)
	{
		return value._value;
	}
}
