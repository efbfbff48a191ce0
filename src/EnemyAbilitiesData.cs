using evbenia;

/// <summary>
/// An ability an enemy (a boss) is fought with (enemy_abilities row), and the distance from it
/// at which the trick starts (0 for the ability's own).
/// </summary>
public sealed class EnemyAbilitiesData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("enemy_id")] public int EnemyId { get; set; }
	[DataStorageMetaInfo("ability_id")] public int AbilityId { get; set; }
	[DataStorageMetaInfo("distance")] public string Distance { get; set; }
}
