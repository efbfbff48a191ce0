using evbenia;

/// <summary>
/// An ability a level object is passed with (object_abilities row), and the distance from it at
/// which the trick starts (0 for the ability's own).
/// </summary>
public sealed class ObjectAbilitiesData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("object_id")] public int ObjectId { get; set; }
	[DataStorageMetaInfo("ability_id")] public int AbilityId { get; set; }
	[DataStorageMetaInfo("distance")] public string Distance { get; set; }
}
