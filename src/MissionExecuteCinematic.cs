/// <summary>
/// Compares a played cinematic with one stored id through IsCinematicExecute, and on completion
/// records a quest goal of 1 rather than the object count.
/// </summary>
public class MissionExecuteCinematic : MissionCollectObject
{
    private int _cinematicId;

    public MissionExecuteCinematic(int id, int priority, int count)
        : base(id, priority, count, MissionType.EXECUTE_CINEMATIC)
    {
    }
    
    public void SetCinematicId(int cinematicId)
    {
        _cinematicId = cinematicId;
    }
    
    public bool IsCinematicExecute(int cinematicId)
    {
        return _cinematicId == cinematicId;
    }

    public override void complete()
    {
        base.complete();
        UserQuestStorage.Get.UpdateQuestGoal(_id, 1);
    }
}
