/// <summary>
/// A mission with no count; completing it records a quest goal of 1.
/// </summary>
public class MissionFindExit : Mission
{
	
	public MissionFindExit(int id, int priorityID) : base(id, priorityID, MissionType.FIND_EXIT) {
	}
	
	public override void complete() {
		base.complete();
		UserQuestStorage.Get.UpdateQuestGoal(_id, 1);
	}
}
