using System.Collections.Generic;
using player;

/// <summary>
/// Data the enter and exit location screens show: mastery, tricks, bonuses and the NPC's lines.
/// </summary>
public class EnterLocationScreenController
{
	private static EnterLocationScreenController _instance;

	public static EnterLocationScreenController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EnterLocationScreenController();
			}
			return _instance;
		}
	}

	public int GetLevelMasterLocation(int locationId)
	{
		return PlayerLocation.instance.GetLevelMasterLocation(locationId);
	}

	/// <summary>
	/// Percent of the way to the next mastery rank; the location data keeps no mastery experience,
	/// so the bar starts each rank empty.
	/// </summary>
	public int GetMasteryProgressForLocation(int locationId, int mastery)
	{
		return 0;
	}

	public int GetMasteryProgressForLocationOnExit(int locationId, int mastery)
	{
		return GetMasteryProgressForLocation(locationId, mastery);
	}

	public List<TricksData> GetListTrickForLocation(List<int> abilities)
	{
		List<TricksData> tricks = new List<TricksData>();

		if (abilities == null)
		{
			return tricks;
		}

		for (int i = 0; i < abilities.Count; i++)
		{
			AbilityData ability = AbilityStorage.Get.GetAbility(abilities[i]);
			TricksData trick = ability == null ? null : TricksStorage.Get.GetTrickById(ability.TrickId);

			if (trick != null && !tricks.Contains(trick))
			{
				tricks.Add(trick);
			}
		}

		return tricks;
	}

	/// <summary>
	/// The items of the location's bonus, for the "can find" list.
	/// </summary>
	public List<BonusItemData> GetBonusesForLocation(int locationId, bool withMastery)
	{
		LocationData location = LocationsStorage.Get.getLocation(locationId);

		if (location == null || location.bonusId == 0)
		{
			return new List<BonusItemData>();
		}

		return BonusesStorage.Get.GetBonusItems(location.bonusId) ?? new List<BonusItemData>();
	}

	public string GetLocationTitle(int locationId)
	{
		return PlayerLocation.instance.GetLocationTitile(locationId);
	}

	public string GetNpcName(int questId)
	{
		return PlayerQuest.Instance.GetQuestNpcName(questId);
	}

	public string GetQuestStartReplic(int questId)
	{
		return PlayerQuest.Instance.GetQuestStartReplic(questId);
	}

	public string GetQuestStartLockedReplic(int questId)
	{
		return PlayerQuest.Instance.GetQuestStartLockedReplic(questId);
	}

	public string GetQuestFinishReplic(int questId)
	{
		return PlayerQuest.Instance.GetQuestFinalReplic(questId);
	}
}
