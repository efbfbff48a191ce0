using System.Collections.Generic;
using UnityEngine;
using evbenia;

/// <summary>
/// The extra drops of a run (meta quest and holiday event items). Reset gathers them at the
/// start of a level; each pickup asks GetIdDropForGenerate which one, if any, it shows. A drop
/// leaves the run once its count is collected.
/// </summary>
public class AdditionalLevelDropController
{
	private static AdditionalLevelDropController _instance;

	private List<ItemAdditionLevelDrop> _drops = new List<ItemAdditionLevelDrop>();
	private EventData _eventData = new EventData();

	public static AdditionalLevelDropController Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AdditionalLevelDropController();
			}
			return _instance;
		}
	}

	public AdditionalLevelDropController()
	{
		EventManager.Get.AddListener(EngineEvent.LEVEL_ADD_DROP_PLAYER_GET, OnDropPlayerGet);
	}

	public void Reset()
	{
		_drops.Clear();

		List<ItemAdditionLevelDrop> metaQuestDrops = PlayerMetaQuest.Get.GetMetaQuestLevelDrops();
		if (metaQuestDrops != null)
		{
			_drops.AddRange(metaQuestDrops);
		}

		List<ItemAdditionLevelDrop> holidayDrops = player.PlayerHolidayEvents.Get.GetHolidayEventsLevelDrops();
		if (holidayDrops != null)
		{
			_drops.AddRange(holidayDrops);
		}
	}

	/// <summary>
	/// Rolls each drop's chance in turn; null when none comes up.
	/// </summary>
	public ItemAdditionLevelDrop GetIdDropForGenerate()
	{
		for (int i = 0; i < _drops.Count; i++)
		{
			ItemAdditionLevelDrop drop = _drops[i];
			if (Random.value < drop.ChanceDrop)
			{
				return drop;
			}
		}
		return null;
	}

	private void OnDropPlayerGet(EngineEvent eventType, EventData eventParams)
	{
		ItemAdditionLevelDrop drop = eventParams == null ? null : eventParams.Data as ItemAdditionLevelDrop;
		if (drop == null)
		{
			return;
		}

		_eventData.Data = drop;
		EventManager.Get.FireEvent(drop.GroupType == TypeAdditionnalLevelDrop.HolidayEvent ? EngineEvent.LEVEL_DROP_ADDITIONAL_ITEMS_EXIST : EngineEvent.ADD_ITEM_FOR_RUN, _eventData);
		EventManager.Get.CommitSyncEvents();

		if (drop.CountCollected > 0 && drop.UserItemCount + RunModeBonusManager.Get.GetCountItemsInResultBonus(drop.ArtikulId) >= drop.CountCollected)
		{
			_drops.Remove(drop);
			EventData changed = new EventData((ItemAdditionDropGroupType)drop.GroupType);
			EventManager.Get.FireEvent(EngineEvent.LEVEL_ADD_DROP_CHANGED, changed);
			EventManager.Get.CommitSyncEvents();
		}
	}
}
