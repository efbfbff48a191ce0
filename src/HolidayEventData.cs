using evbenia;

/// <summary>
/// A holiday event (events row): its server-time window, steps in order, drops and rewards.
/// Title and description are localization keys.
/// </summary>
public sealed class HolidayEventData : AbstractStorageData, IContentGroupItem
{
	public HolidayEventData()
	{
		steps = new SubStorage<HolidayEventStepData>();
		drops = new SubStorage<HolidayEventDropData>();
		rewards = new SubStorage<HolidayEventRewardData>();
	}

	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("title")] public string title { get; set; }
	[DataStorageMetaInfo("description")] public string description { get; set; }
	[DataStorageMetaInfo("time_start")] public double timeStart { get; set; }
	[DataStorageMetaInfo("time_end")] public double timeEnd { get; set; }

	public SubStorage<HolidayEventStepData> steps { get; private set; }
	public SubStorage<HolidayEventDropData> drops { get; private set; }
	public SubStorage<HolidayEventRewardData> rewards { get; private set; }

	public bool isBlockedGroupContent { get; set; }

	public HolidayEventStepData GetStepById(int stepId)
	{
		for (int i = 0; i < steps.Count; i++)
		{
			if (steps[i].id == stepId)
			{
				return steps[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The step after stepId, or -1 after the last one (or for an unknown step).
	/// </summary>
	public int GetNextStepId(int stepId)
	{
		for (int i = 0; i < steps.Count - 1; i++)
		{
			if (steps[i].id == stepId)
			{
				return steps[i + 1].id;
			}
		}
		return -1;
	}
}
