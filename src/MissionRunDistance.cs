/// <summary>
/// Completes once the run-meter counter reaches a target. getStatus shows progress capped at the
/// target, and SaveProgress stores partial meters as quest progress.
/// </summary>
public class MissionRunDistance : Mission
{
	private int _needRunMeters;
	
	public MissionRunDistance(int id, int priorityId) 
		: base(id, priorityId, MissionType.RUN_DISTANCE)
	{
        _needRunMeters = 0;
        CountRunMetersInMission = 0;
	}
	
	public override string getStatus()
	{
		if (IsShowStatus == false)
			return string.Empty;
		
		// The value is truncated and then capped, so 137.8 meters against a target of 100 shows
		// "100/100".
		int currentRunMeters = (int)CountRunMetersInMission;
		
		if (currentRunMeters >= _needRunMeters)
			currentRunMeters = _needRunMeters;
		
		return string.Format("{0}/{1}", currentRunMeters, _needRunMeters);
	}
	
	public void SetCountMetersNeedRun(int count)
	{
        _needRunMeters = count;
	}
	
	public void ChangeState()
	{
	    // If the target is left at 0, any call completes the mission at once.
	    if (CountRunMetersInMission >= _needRunMeters)
            complete();
	}

	public override void complete()
	{
		base.complete();
		UserQuestStorage.Get.UpdateQuestGoal(_id, _needRunMeters);
	}
	
	public void SaveProgress()
	{
		UserQuestStorage.Get.UpdateQuestGoal(_id, (int)CountRunMetersInMission);
	}
}
