/// <summary>
/// Catalogue type ids (ArtikulData.typeID) the shop treats specially; see ARTIFACT_TYPE.
/// </summary>
public enum ArtikulTypeID
{
	EQUIPMENT_ID = ARTIFACT_TYPE.TRICKS,
	PACKED_HEALTH = ARTIFACT_TYPE.MANA
}
