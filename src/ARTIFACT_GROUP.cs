/// <summary>
/// Artifact groups.
/// 
/// Exact value taken from Artikul config
/// </summary>
public struct ARTIFACT_GROUP
{
	/// <summary>
	/// Must equal the config's group id, or chest lookups will not match.
	/// </summary>
	public const int CHEST = 48;

}
