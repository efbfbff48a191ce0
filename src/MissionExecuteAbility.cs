/// <summary>
/// Counts ability executions: each ChangeState call adds one, and reaching the required count
/// completes the mission and stores that count as quest progress.
/// </summary>
public class MissionExecuteAbility : MissionCollectObject
{
    public int abilityId
    {
		get;
		set; 
	}
    public int abilityQuality
    {
		get;
		set; 
	}
    
    public MissionExecuteAbility(int id, int priorityId, int count)
        : base(id, priorityId, count, MissionType.EXECUTE_ABILITY)
    {
        // -1 stays until a caller sets abilityId.
        abilityId = -1;
    }
    
    public override void ChangeState()
    {
        _currentObjectCount++;
        if(_currentObjectCount >= _objectCount)
            complete();
    }

    public override void complete()
    {
        base.complete();
        UserQuestStorage.Get.UpdateQuestGoal(_id, _objectCount);
    }
}
