using System.Collections.Generic;
using UnityEngine;
using evbenia;

/// <summary>
/// One goal of the current quest in a run, built by MissionsManager from a QuestGoalData row.
/// complete() runs the goal's AFTER events and moves the manager on to the next goal.
/// </summary>
public class Mission
{
	protected int _id;
	protected int _priority;
	protected MissionType _type;
	protected string _message;
	protected int _bonusId;
	protected bool _isComplete;
	protected float _probability = 1f;

	public Mission(int id, int priorityId, MissionType type)
	{
		_id = id;
		_priority = priorityId;
		_type = type;
		_message = string.Empty;
		CountRunMetersInMission = 0;
	}

	public float CountRunMetersInMission
	{
		get;
		set;
	}

	/// <summary>
	/// False when the goal's flags hide its counter.
	/// </summary>
	public bool IsShowStatus
	{
		get
		{
			return player.PlayerQuest.Instance.IsShowStatusInMission(_id);
		}
	}

	public QuestData questData
	{
		get
		{
			if (MissionsManager.instance == null)
			{
				return null;
			}
			return player.PlayerQuest.Instance.GetQuestData(MissionsManager.instance.GetCurrentQuestId());
		}
	}

	/// <summary>
	/// The chance, 0 to 1, that an object of this goal is placed in the level.
	/// </summary>
	public float Probability
	{
		get { return _probability; }
	}

	public MissionType getType()
	{
		return _type;
	}

	public int getID()
	{
		return _id;
	}

	public int getPriority()
	{
		return _priority;
	}

	public bool isComplete()
	{
		return _isComplete;
	}

	public void setMessage(string message)
	{
		_message = message ?? string.Empty;
	}

	public string getMessage()
	{
		return LocalizationStorage.text(_message);
	}

	public void SetBonusId(int bonusId)
	{
		_bonusId = bonusId;
	}

	/// <summary>
	/// The goal's probability is given in percent; 0 or less means always.
	/// </summary>
	public void SetProbabilityObject(int probability)
	{
		_probability = probability <= 0 ? 1f : probability / 100f;
	}

	public float GetProbabilityObject()
	{
		return _probability;
	}

	public virtual string getStatus()
	{
		return string.Empty;
	}

	public void IncreaserCountRunMetersInMission(float deltaRun)
	{
		CountRunMetersInMission += deltaRun;
	}

	public void ExecuteEventsByType(MissionEvents.MissionEventType eventType)
	{
		List<QuestGoalEventsData> events = player.PlayerQuest.Instance.GetEventsByType(_id, eventType);
		if (events == null)
		{
			return;
		}
		for (int i = 0; i < events.Count; i++)
		{
			MissionEvents.MissionEventManager.Instance.Execute(events[i]);
		}
	}

	public virtual void complete()
	{
		if (_isComplete)
		{
			return;
		}
		_isComplete = true;

		ExecuteEventsByType(MissionEvents.MissionEventType.AFTER);

		MissionsManager manager = MissionsManager.instance;
		if (manager != null && manager.GetCurrentMission() == this)
		{
			manager.SetNextMission(this);
		}
	}
}
