/// <summary>
/// Catalogue ids of single artikuls the code names.
/// </summary>
public static class ArtikulsNumber
{
	/// <summary>
	/// The shield (typeID ARTIFACT_TYPE.PVP_SHIELD) given in the shield tutorial.
	/// </summary>
	public const int BASE_SHIELD = 350;
}
