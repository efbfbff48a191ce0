/// <summary>
/// A goal that counts objects (items, kills, uses) up to _objectCount.
/// </summary>
public class MissionCollectObject : Mission
{
	protected int _objectId;
	protected int _objectCount;
	protected int _currentObjectCount;
	protected int _countMetersForShow;

	public MissionCollectObject(int id, int priorityId, int count, MissionType type = MissionType.COLLECT_ITEM) : base(id, priorityId, type)
	{
		_objectCount = count;
		_currentObjectCount = 0;
		_objectId = -1;
	}

	public void setObjectId(int objectId)
	{
		_objectId = objectId;
	}

	public int getObjectId()
	{
		return _objectId;
	}

	/// <summary>
	/// The goal's objects are shown only after this many meters in the goal.
	/// </summary>
	public void SetCountMetersForShow(int meters)
	{
		_countMetersForShow = meters;
	}

	public virtual void ChangeState()
	{
		if (isComplete())
		{
			return;
		}
		_currentObjectCount++;
		if (_currentObjectCount >= _objectCount)
		{
			complete();
		}
	}

	public override string getStatus()
	{
		if (IsShowStatus == false)
		{
			return string.Empty;
		}
		int current = _currentObjectCount > _objectCount ? _objectCount : _currentObjectCount;
		return string.Format("{0}/{1}", current, _objectCount);
	}

	public override void complete()
	{
		base.complete();
		UserQuestStorage.Get.UpdateQuestGoal(_id, _objectCount);
	}
}
