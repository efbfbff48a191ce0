using player;

/// <summary>
/// A goal to pick up a number of point objects (gold, mana, rage, health). In relative mode the
/// progress is read from the matching player stat instead of counted per pickup.
/// </summary>
public class MissionCollectPoint : Mission
{
	private int _objectId;
	private int _needCount;
	private int _currentCount;
	private int _startCount;
	private MissionCollectPointRelativeType _relativeType;

	public MissionCollectPoint(int id, int priorityId, int count) : base(id, priorityId, MissionType.COLLECT_POINT_OBJECT)
	{
		_needCount = count;
		_objectId = -1;
		_relativeType = MissionCollectPointRelativeType.None;
	}

	/// <summary>
	/// With the flag set, the points the player already has do not count.
	/// </summary>
	public bool IsIgnoreCurrentPoint
	{
		get;
		set;
	}

	public void setObjectId(int objectId)
	{
		_objectId = objectId;
	}

	public int getObjectId()
	{
		return _objectId;
	}

	public void SetRelativeCountMode(int absCounter)
	{
		_relativeType = (MissionCollectPointRelativeType)absCounter;
	}

	public bool IsRelativeCountMode()
	{
		return _relativeType == MissionCollectPointRelativeType.AbsMana
			|| _relativeType == MissionCollectPointRelativeType.AbsRage
			|| _relativeType == MissionCollectPointRelativeType.AbsHp;
	}

	public bool IsCollectRage()
	{
		return _relativeType == MissionCollectPointRelativeType.AbsRage;
	}

	private int GetStatPoints()
	{
		PlayerLevelInfo info = PlayerLevelInfo.Get;
		switch (_relativeType)
		{
			case MissionCollectPointRelativeType.AbsMana:
				return info.currentMana / System.Math.Max(1, info.ManaCost);
			case MissionCollectPointRelativeType.AbsRage:
				return info.currentRage / System.Math.Max(1, info.RageCost);
			case MissionCollectPointRelativeType.AbsHp:
				return info.HitPoints / System.Math.Max(1, info.HealthCost);
		}
		return 0;
	}

	public void InitCountByRelativeType()
	{
		_startCount = IsIgnoreCurrentPoint ? GetStatPoints() : 0;
		_currentCount = GetStatPoints() - _startCount;
	}

	private int GetCurrentCount()
	{
		if (IsRelativeCountMode())
		{
			_currentCount = System.Math.Max(0, GetStatPoints() - _startCount);
		}
		return _currentCount;
	}

	/// <summary>
	/// How many points are still needed.
	/// </summary>
	public int GetDeltaCount()
	{
		if (isComplete())
		{
			return 0;
		}
		return System.Math.Max(0, _needCount - GetCurrentCount());
	}

	public void ChangeState()
	{
		if (isComplete())
		{
			return;
		}
		if (!IsRelativeCountMode())
		{
			_currentCount++;
		}
		CheckComplete();
	}

	public void CheckComplete()
	{
		if (isComplete())
		{
			return;
		}
		if (GetCurrentCount() >= _needCount)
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
		int current = System.Math.Min(GetCurrentCount(), _needCount);
		return string.Format("{0}/{1}", current, _needCount);
	}

	public override void complete()
	{
		base.complete();
		UserQuestStorage.Get.UpdateQuestGoal(_id, _needCount);
	}
}
