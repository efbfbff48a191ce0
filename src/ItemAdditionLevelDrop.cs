public class ItemAdditionLevelDrop
{
	public int ArtikulId;
	
	/// <summary>
	/// Range 0 to 1.0.
	/// </summary>
	public float ChanceDrop; // от 0 до 1.0
	
	public TypeAdditionnalLevelDrop GroupType;
	
	// универсальное поле, может иметь разные значения, по для типов куч обозначает иконку кучи.
	public int ObjectId;
	
	public int CountCollected;

	public int UserItemCount;
}
