/// <summary>
/// Artifact types.
/// 
/// Exact value taken from Artikul config
/// </summary>
public struct ARTIFACT_TYPE
{
	/// <summary>
	/// Plain integer ids for artifact types; being const, each value is copied into any code that
	/// reads it, so changing one needs that code to be rebuilt.
	/// </summary>
	public const int TOOLS =1;
	public const int ENERGY = 2;
	public const int AMULETS = 3;
	public const int PREREQUISITE = 4;
	public const int TRADE_ITEMS = 5;
	public const int WEAPONS = 6;
	public const int CHESTS = 7;
	
	public const int REQUISITE_COLLECTION = 8;
	public const int COLLECTION_ITEMS = 9;
	public const int COLLECTION_RESULTS = 10;
	
	public const int PACKS_PREREQUISITE = 11;
	
	public const int PACKS_REQUISITS_COLLECTIONS = 12;
	
	/// <summary>
	/// Antiphenomenons
	/// </summary>
	public const int ANTIPHENOMENONS = 13;
	public const int SUMMONERS = 14;
	
	/// <summary>
	/// Keys
	/// </summary>
	public const int ROOMS_KEYS = 15;
	public const int PACKS_TOOLS = 16;
	public const int PACKS_ANTIPHENOMENONS = 17;
	public const int PACKS_SUMMONERS = 18;
	public const int TIMING_ENERGY = 19;
	public const int TIMING_AMULETS = 20;
	/// <summary>
	/// No constant here has the value 21 or 22.
	/// </summary>
	public const int EQUIPMENT_CLOTHES = 23;
	public const int EQUIPMENT_HELMETS = 24;
	public const int EQUIPMENT_WEAPON = 25;
	/// <summary>
	/// Values 26 and 27 have no constant either.
	/// </summary>
	public const int SOURCES = 28;
	public const int TRICKS = 30;
	/// <summary>
	/// 29 is skipped between SOURCES and TRICKS.
	/// </summary>
	public const int EQUIPMENT_GLOVE = 31;
	public const int MANA = 32;
	public const int EQUIPMENT_DECORATIVE_SUIT = 33;
	/// <summary>
	/// 34 is skipped, so the ids are not one unbroken range.
	/// </summary>
	public const int PVP_SHIELD = 35;
}
