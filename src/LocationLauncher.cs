using System.Collections.Generic;
using UnityEngine;
using player;

/// <summary>
/// Rolls which level (and with it which quest) a location offers next: a weighted pick among
/// the quests the player can take, avoiding the quest rolled last time when there is a choice.
/// </summary>
public class LocationLauncher
{
	private static LocationLauncher _instance;

	public static LocationLauncher instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LocationLauncher();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The quest of the last GetLevelForLocation, or -1 when nothing could be rolled.
	/// </summary>
	public int LastRollQuestId { get; private set; }

	public int GetLevelForLocation(LocationData location)
	{
		LastRollQuestId = -1;

		if (location == null)
		{
			return -1;
		}

		List<QuestLevelData> candidates = GetAvailableQuests(location, true);

		if (candidates.Count == 0)
		{
			candidates = GetAvailableQuests(location, false);
		}

		if (candidates.Count == 0)
		{
			return -1;
		}

		int totalWeight = 0;

		for (int i = 0; i < candidates.Count; i++)
		{
			totalWeight += Mathf.Max(1, PlayerQuest.Instance.GetQuestWeight(candidates[i].questId));
		}

		int roll = Random.Range(0, totalWeight);

		for (int i = 0; i < candidates.Count; i++)
		{
			roll -= Mathf.Max(1, PlayerQuest.Instance.GetQuestWeight(candidates[i].questId));

			if (roll < 0)
			{
				LastRollQuestId = candidates[i].questId;
				return candidates[i].runLvlId;
			}
		}

		LastRollQuestId = candidates[candidates.Count - 1].questId;
		return candidates[candidates.Count - 1].runLvlId;
	}

	public int GetCountAvailableQuestInLocation(int locationId)
	{
		LocationData location = LocationsStorage.Get.getLocation(locationId);

		return location == null ? 0 : GetAvailableQuests(location, false).Count;
	}

	private List<QuestLevelData> GetAvailableQuests(LocationData location, bool skipLastRoll)
	{
		List<QuestLevelData> result = new List<QuestLevelData>();

		for (int i = 0; i < location.questLevelList.Count; i++)
		{
			QuestLevelData questLevel = location.questLevelList[i];

			if (!PlayerQuest.Instance.IsQuestAvailablePlayer(questLevel.questId))
			{
				continue;
			}

			if (skipLastRoll && PlayerLocation.instance.isQuestLastRoll(location.id, questLevel.questId))
			{
				continue;
			}

			result.Add(questLevel);
		}

		return result;
	}
}
