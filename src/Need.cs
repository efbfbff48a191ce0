using player;

/// <summary>
/// A condition to unlock or pay for something: a level, honour, a skill value, items, a quest,
/// a location, or mana or rage in a run. Relative mana and rage needs are a percent of the
/// maximum.
/// </summary>
public class Need
{
	public enum NeedsType
	{
		NeedLevel = 0,
		NeedHonor,
		NeedSkill,
		NeedArtikul,
		NeedQuest,
		NeedLocation,
		NeedMana,
		NeedRage
	}

	public NeedsType Type { get; private set; }
	public string Sid { get; private set; }
	public int Id { get; private set; }
	public int Value { get; private set; }

	public Need(NeedsType type, string sid, int value)
	{
		Type = type;
		Sid = sid;
		Value = value;
	}

	public Need(NeedsType type, int id, int value)
	{
		Type = type;
		Id = id;
		Sid = id.ToString();
		Value = value;
	}

	private static int GetRunValue(int value, int relative, int max)
	{
		return relative > 0 ? value * max / 100 : value;
	}

	/// <summary>
	/// For NeedMana and NeedRage the second argument is the amount and the third the relative
	/// flag; for the others the third is the amount needed of the item or quest given second.
	/// A zero quest or location id needs nothing.
	/// </summary>
	public static bool CheckNeed(NeedsType type, int id, int value)
	{
		switch (type)
		{
			case NeedsType.NeedLevel:
				return Player.Get.playerData.userLevel >= value;
			case NeedsType.NeedHonor:
				return PlayerHouse.GetHouseLevelAutority() >= value;
			case NeedsType.NeedArtikul:
				return PlayerInventory.Get.ItemCount(id) >= value;
			case NeedsType.NeedQuest:
				return value == 0 || PlayerQuest.Instance.IsQuestComplete(value);
			case NeedsType.NeedLocation:
				return value == 0 || UserLocationsStorage.Get.getLocation(value) != null;
			case NeedsType.NeedMana:
				return PlayerLevelInfo.Get.currentMana >= GetRunValue(id, value, PlayerLevelInfo.Get.maxMana);
			case NeedsType.NeedRage:
				return PlayerLevelInfo.Get.currentRage >= GetRunValue(id, value, PlayerLevelInfo.Get.MaxRage);
		}
		return true;
	}

	/// <summary>
	/// Takes the mana or rage that a run need costs.
	/// </summary>
	public static void PickupNeed(NeedsType type, int value, int relative)
	{
		if (value <= 0)
		{
			return;
		}
		switch (type)
		{
			case NeedsType.NeedMana:
				PlayerLevelInfo.Get.currentMana -= GetRunValue(value, relative, PlayerLevelInfo.Get.maxMana);
				break;
			case NeedsType.NeedRage:
				PlayerLevelInfo.Get.currentRage -= GetRunValue(value, relative, PlayerLevelInfo.Get.MaxRage);
				break;
		}
	}
}
