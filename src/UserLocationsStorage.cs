using evbenia;
using evbenia.network;

public sealed class UserLocationIdIndex : HashUniqueIndex<UserLocationData, int>
{
	public override int GetIndexField(UserLocationData data)
	{
		return data.Id;
	}
}

public sealed class UserLocationLocationIdIndex : HashUniqueIndex<UserLocationData, int>
{
	public override int GetIndexField(UserLocationData data)
	{
		return data.locationId;
	}
}

[DataStorageMetaInfo("user_locations")]
public sealed class UserLocationsStorage : AbstractWriteableStorage<UserLocationData>
{
	private static UserLocationsStorage _instance;

	public static UserLocationsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserLocationsStorage();
			}
			return _instance;
		}
	}

	public UserLocationsStorage()
	{
		AddIndex(new UserLocationIdIndex());
		AddIndex(new UserLocationLocationIdIndex());
	}

	public UserLocationData getLocation(int locationId)
	{
		return SearchItemIntKey(1, locationId);
	}

	/// <summary>
	/// Makes the player's record of the location at master level 1; isBought marks one opened for
	/// money. An opened location keeps its record.
	/// </summary>
	public UserLocationData openLocation(int locationId, bool isBought)
	{
		UserLocationData location = getLocation(locationId);
		if (location == null)
		{
			location = MakeNewObject();
			location.locationId = locationId;
			location.masterLevel = 1;
		}
		location.isBought = location.isBought || isBought;
		SaveObject(location);

		EventManager.Get.FireEvent(EngineEvent.LOCATIONS_UPDATED);
		return location;
	}

	/// <summary>
	/// Counts a finished run of the location; the run's gold, experience and items and result, the
	/// quest reward, fly to the map's counters and are paid when they land.
	/// </summary>
	public void complete(int locationId, CommandResult result)
	{
		UserLocationData location = getLocation(locationId);
		if (location == null)
		{
			location = openLocation(locationId, false);
		}
		location.completeCount++;
		SaveObject(location);
		CommandResult reward = new CommandResult(0);
		reward.changeMoney(1, GoldDropManager.Get.GetFinalGold());
		reward.changeSkill("EXP", ExperienceDropController.Get.GetFinalExperience(), true);
		// The results' stars, up to the star maximum.
		int stars = UnityEngine.Mathf.Min(player.PlayerLevelInfo.Get.GetResultScore().StarCount, player.PlayerSkills.Get.MaxStars - player.PlayerSkills.Get.CurrentStars);
		if (stars > 0)
		{
			reward.changeSkill("CURRENT_STAR", stars, true);
		}
		CommandResult gathered = RunModeBonusManager.Get.GetAllGatheredItems(true);
		if (gathered != null)
		{
			reward.add(gathered);
		}
		if (result != null)
		{
			reward.add(result);
		}
		DropManager.Get.addCommandResult(reward);
		DropManager.Get.startDropItems(DropManager.Get.getDefaultDropParams(), reward);
	}
}
