/// <summary>
/// Artikul action types.
/// 
/// Exact value taken from Artikul config
/// </summary>
public struct ARTIKUL_ACTION_TYPE
{
	/// <summary>
	/// Must match the config text exactly, because string comparison is case-sensitive.
	/// </summary>
	public const string AMULET = "AMULET";
	public const string BONUS = "BONUS";
	public const string ENERGY = "ENERGY";
	public const string ENERGY_MAX = "ENERGY_MAX";
	public const string CLIENT = "CLIENT";
	public const string MANA = "MANA";	
}
