/*
 * Maps a stored row linking an artikul id to an integer value and a skill id string.
 */
using evbenia;

public sealed class ArtikulTypeData : AbstractStorageData
{
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("value")] public int value { get; set; }
	[DataStorageMetaInfo("skill_id")] public string skillID { get; set; }
}
