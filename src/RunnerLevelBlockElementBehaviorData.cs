using evbenia;

/// <summary>
/// A behaviour of an element and its weight as text (runner_level_block_element_behaviors row).
/// </summary>
public sealed class RunnerLevelBlockElementBehaviorData : AbstractStorageData
{
	public enum EnemiesBehaviors
	{
		ATTACK = 1,
		BLOCK = 2,
		RUN_AWAY = 3
	}

	public enum ObjectsBehaviors
	{
		IDLE = 1,
		ATTACK = 2
	}

	[DataStorageMetaInfo("element_id")] public int ElementId { get; set; }
	[DataStorageMetaInfo("behavior_id")] public int BehaviorId { get; set; }
	[DataStorageMetaInfo("weight")] public string Weight { get; set; }
}
