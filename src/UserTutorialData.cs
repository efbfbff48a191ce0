using evbenia;

/// <summary>
/// The step the player reached in a tutorial; -1 marks a finished one.
/// </summary>
public sealed class UserTutorialData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("tutorial_id")] public int TutorialId { get; set; }
	[DataStorageMetaInfo("step")] public int Step { get; set; }
	[DataStorageMetaInfo("step_time")] public double StepTime { get; set; }
}
