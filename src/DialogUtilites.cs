/*
 * Keeps in-level copies of meta quest and holiday event progress, writes them back to user
 * storages, and builds row-chunked grids for the collection, equipment and house screens. The two
 * level controllers are lazily created singletons. A Create call snapshots user storage into a
 * dictionary, and gameplay code then changes those entries and their drop counts through the Set,
 * Add and Delete methods. SynchronizeLevelChangeWithUserData copies state and drop counts back to
 * storage and then empties the dictionary. The grid controllers split ids into rows of the line
 * length given to their constructor, keep the result, and map an id back to its row and cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using player;
using evbenia;

/// <summary>
/// Level-side copy of one user meta quest, plus the drop counts gathered for it during the level.
/// </summary>
public class MetaQuestLevelData
{
	public int metaQuestId 	{get;set;}
	public int state 		{get;set;}
	public int type 		{get;set;}
	
	//Ключ - артикул, значени - кол-во
	public Dictionary<int, int> dropData = new Dictionary<int, int>();
	
	/// <summary>
	/// Only states 0 and 1 count as active; every other state value returns false.
	/// </summary>
	public bool IsQuestActive()
	{
		return (state == 0 || state == 1);
	}	
}

public class MetaQuestLevelController
{
	private static MetaQuestLevelController _instance = null;
	
	//Ключ - questId
	public Dictionary<int, MetaQuestLevelData> LevelMetaQuests 	{get; private set;}
	
	public static MetaQuestLevelController Get
	{
		get
		{
			// The instance is built on the first access and reused afterwards, so all callers
			// share one LevelMetaQuests dictionary.
			if(_instance == null)
				_instance = new MetaQuestLevelController();
			
			return _instance;
		}
	}
	
	public MetaQuestLevelController()
	{
	}
	
	/// <summary>
	/// Replaces any previous dictionary with an empty one, so quests from an earlier level do not
	/// carry over.
	/// </summary>
	private void ResetListMetaQuests()
	{
		if(LevelMetaQuests != null)
		{
			LevelMetaQuests.Clear();
			LevelMetaQuests = null;
		}
		
		LevelMetaQuests = new Dictionary<int, MetaQuestLevelData>();
	}
	
	/// <summary>
	/// Rebuilds LevelMetaQuests from the player's active quests. It returns before resetting when
	/// there are none, so an earlier dictionary, or null, stays in place.
	/// </summary>
	public void CreateMissionByMetaQuest()
	{
		List<MetaQuestData> activeQuests = PlayerMetaQuest.Get.GetActiveQuests();
		if(activeQuests.Count == 0)
			return;
		
		ResetListMetaQuests();
		for(int i = 0; i < activeQuests.Count; i++)
		{
			// PvP quests are not tracked per level.
			if(activeQuests[i].isPvp())
				continue;
			
			UserMetaQuestData userQuest = UserMetaQuestStorage.Get.GetUserQuest(activeQuests[i].id);
			MetaQuestLevelData levelQuest = new MetaQuestLevelData();
			levelQuest.metaQuestId = userQuest.metaQuestId;
			levelQuest.state = userQuest.state;
			levelQuest.type = userQuest.type;
			
			// Keyed by the stored metaQuestId. Dictionary.Add throws if two active quests share
			// that id.
			LevelMetaQuests.Add(userQuest.metaQuestId, levelQuest);
		}
	}
	
	/// <summary>
	/// Returns null both before CreateMissionByMetaQuest has run and for quests not tracked in this
	/// level.
	/// </summary>
	public MetaQuestLevelData GetQuest(int questId)
	{
		if(LevelMetaQuests == null)
			return null;
		
		if(!LevelMetaQuests.ContainsKey(questId))
			return null;
		
		return LevelMetaQuests[questId];
	}
	
	/// <summary>
	/// Upserts each collected drop into the drop storage. The level count replaces the stored count
	/// instead of adding to it: a stored 5 and a level value of 3 saves 3.
	/// </summary>
	private void SynchronizeLevelChangeQuestDrop(int questId)
	{
		foreach(KeyValuePair<int, int> pair in LevelMetaQuests[questId].dropData)
		{
			UserMetaQuestDropData dropData = UserMetaQuestDropStorage.Get.GetDropItem(questId, pair.Key);
			if(dropData == null)
			{
				dropData = UserMetaQuestDropStorage.Get.MakeNewObject();
				dropData.metaQuestId = questId;
				dropData.artikulId = pair.Key;
				dropData.count = pair.Value;
			}
			else
			{
				dropData.count = pair.Value;
			}
			UserMetaQuestDropStorage.Get.SaveObject(dropData);
		}
	}
	
	/// <summary>
	/// Writes every tracked quest back to user storage and then clears the level dictionary. A
	/// second call before a new Create writes nothing.
	/// </summary>
	public void SynchronizeLevelChangeWithUserData()
	{
		if(LevelMetaQuests == null)
			return;
		
		// The keys are copied first, so the loop does not enumerate the dictionary it reads from.
		List<int> keys = new List<int>(LevelMetaQuests.Keys);
		for(int i = 0; i < keys.Count; i++)
		{
			MetaQuestLevelData levelMetaQuest = LevelMetaQuests[keys[i]];
			UserMetaQuestData metaQuest = UserMetaQuestStorage.Get.GetUserQuest(keys[i]);
			// Quests missing from user storage are skipped, and their drops are not saved either.
			if(metaQuest == null)
				continue;

			// Drop counts are saved before the quest state, and for every stored quest whatever
			// its state.
			SynchronizeLevelChangeQuestDrop(metaQuest.metaQuestId);
			
			// A level state of 2 adds one to the stored counter each time the sync runs with that
			// state.
			if(levelMetaQuest.state == 2)
				metaQuest.counter++;
			
			metaQuest.state = levelMetaQuest.state;

			UserMetaQuestStorage.Get.SaveObject(metaQuest);
		}
		
		LevelMetaQuests.Clear();
	}
		
	/// <summary>
	/// Ignored when no level dictionary exists or the quest is not tracked. Otherwise the count is
	/// set, not accumulated: calling it with 2 and then 4 for the same artikul leaves 4.
	/// </summary>
	public void SetDropDataForQuest(int questId, int artikulId, int count)
	{
		if(LevelMetaQuests == null)
			return;
		
		if(!LevelMetaQuests.ContainsKey(questId))
			return;
		
		Dictionary<int, int> userDropData = LevelMetaQuests[questId].dropData;
		if(userDropData.ContainsKey(artikulId))
		{
			userDropData[artikulId] = count;
		}
		else
		{
			userDropData.Add(artikulId, count);
		}
	}
}

/// <summary>
/// Level-side copy of one holiday event. timeFinish equal to 0 is what marks it as active.
/// </summary>
public sealed class HolidayEventLevelData
{
	public int 		eventId { get; set; }
	public int		Step { get; set; }
	public double	timeLifeEnd { get; set; }
	public double	timeFinish { get; set; }
	public double	timeStartLife { get; set; }
	public bool		needTakeReward { get; set; }
	
	public bool isActive { 
		get { return timeFinish == 0; }
		// Setting false stamps the current system time, cast to long, into timeFinish. Setting
		// true resets it to 0.
		set { timeFinish = value ? 0 : (long)GameInfo.Get.systemTime; }
	}
}

/// <summary>
/// Drop counts collected for one step of a holiday event.
/// </summary>
public sealed class HolidayEventDropLevelData
{
	public int stepId { get; set; }
	
	//Ключ - артикул, значение - количество
	public Dictionary<int, int>	dropData = new Dictionary<int, int>();
}

public class HolidayEventLevelController
{
	private static HolidayEventLevelController _instance = null;
	/// <summary>
	/// Drops per event id, each with a list of step entries. It is created in the constructor and
	/// is separate from LevelEvents.
	/// </summary>
	private Dictionary<int, List<HolidayEventDropLevelData>> _levelDrops = null;
	
	//Ключ - id из HolidayEventStorage
	public Dictionary<int, HolidayEventLevelData> LevelEvents 	{get; private set;}
	
	public static HolidayEventLevelController Get
	{
		get
		{
			if(_instance == null)
				_instance = new HolidayEventLevelController();
			
			return _instance;
		}
	}
	
	public HolidayEventLevelController()
	{
		_levelDrops = new Dictionary<int, List<HolidayEventDropLevelData>>();
	}
	
	private void ResetListEvents()
	{
		if(LevelEvents != null)
		{
			LevelEvents.Clear();
			LevelEvents = null;
		}
		
		LevelEvents = new Dictionary<int, HolidayEventLevelData>();
	}
	
	/// <summary>
	/// Snapshots only the active user events. The copies keep timeFinish at 0 and needTakeReward
	/// false, so they start active with no reward pending.
	/// </summary>
	public void CreateLevelEvents()
	{
		ResetListEvents();
		for(int i = 0; i < UserHolidayEventStorage.Get.Size(); i++)
		{
			UserHolidayEventData userEvent = UserHolidayEventStorage.Get.ObjectAt(i);
			if(!userEvent.isActive)
				continue;
			
			HolidayEventLevelData levelEvent = new HolidayEventLevelData();
			levelEvent.eventId = userEvent.eventId;
			levelEvent.Step = userEvent.Step;
			levelEvent.timeLifeEnd = userEvent.timeLifeEnd;
			levelEvent.timeStartLife = userEvent.timeStartLife;
			
			// Add throws if the storage holds two active events with the same eventId.
			LevelEvents.Add(userEvent.eventId, levelEvent);
		}
	}
	
	public HolidayEventLevelData GetEvent(int eventId)
	{
		if(LevelEvents == null)
			return null;
		
		if(!LevelEvents.ContainsKey(eventId))
			return null;
		
		return LevelEvents[eventId];
	}
	
	/// <summary>
	/// Upserts each artikul count of one step into the holiday drop storage, keyed by event, step
	/// and artikul. An existing count is overwritten.
	/// </summary>
	private void SaveUserDropData(int eventId, HolidayEventDropLevelData levelDrop)
	{
		var dd = levelDrop.dropData;
		foreach (var file in dd)
		{
			UserHolidayDropData userDropData = UserHolidayDropStorage.Get.GetItem(eventId, levelDrop.stepId, file.Key);
			if(userDropData == null)
			{
				userDropData = UserHolidayDropStorage.Get.MakeNewObject();
				userDropData.eventId = eventId;
				userDropData.stepId = levelDrop.stepId;
				userDropData.artikulId = file.Key;
				userDropData.count = file.Value;
			}
			else
			{
				userDropData.count = file.Value;
			}
			UserHolidayDropStorage.Get.SaveObject(userDropData);
		}
	}
	
	private void SynchronizeLevelChangeEventDrop(int eventId)
	{
		// Nothing is saved unless drops were recorded for this event id.
		if(!_levelDrops.ContainsKey(eventId))
			return;
		
		var dld = _levelDrops;
		foreach (var file in dld)
		{
			for(int i = 0; i < file.Value.Count; i++)
			{
				HolidayEventDropLevelData levelDrop = file.Value[i];
				SaveUserDropData(file.Key, levelDrop);
			}
		}
	}
	
	/// <summary>
	/// Pushes level event progress back to user storage and then clears LevelEvents.
	/// </summary>
	public void SynchronizeLevelChangeWithUserData()
	{
		if(LevelEvents == null)
			return;
		
		List<int> keys = new List<int>(LevelEvents.Keys);
		for(int i = 0; i < keys.Count; i++)
		{
			HolidayEventLevelData levelEvent = LevelEvents[keys[i]];
			UserHolidayEventData userEvent = UserHolidayEventStorage.Get.GetUserEvent(levelEvent.eventId);
			if(userEvent == null)
				continue;
			
			// Drops are saved before the step comparison, so they are written even when the step
			// is unchanged.
			SynchronizeLevelChangeEventDrop(userEvent.eventId);
			
			// The event record is saved only when the step moved. A changed timeFinish or
			// needTakeReward with the same step is not written.
			if(userEvent.Step == levelEvent.Step)
				continue;
			
			userEvent.Step = levelEvent.Step;
			userEvent.timeFinish = levelEvent.timeFinish;
			userEvent.needTakeReward = levelEvent.needTakeReward;
			UserHolidayEventStorage.Get.SaveObject(userEvent);
		}
		
		LevelEvents.Clear();
	}
	
	/// <summary>
	/// Linear search that returns the first entry with a matching stepId, or null.
	/// </summary>
	private HolidayEventDropLevelData GetDropByStepId(List<HolidayEventDropLevelData> steps, int stepId)
	{
		for(int i =0; i < steps.Count; i++)
		{
			if(steps[i].stepId == stepId)
				return steps[i];
		}
		return null;
	}
	
	/// <summary>
	/// Creates the event list and the step entry on first use, then sets the artikul count. For
	/// example, (7, 2, 100, 3) on an empty map gives _levelDrops[7] holding one step 2 entry with
	/// {100: 3}.
	/// </summary>
	public void SetDropDataForEvent(int eventId, int stepId, int artikulId, int count)
	{
		if(_levelDrops == null)
			return;
		
		if(!_levelDrops.ContainsKey(eventId))
			_levelDrops.Add(eventId, new List<HolidayEventDropLevelData>());
		
		HolidayEventDropLevelData levelDrop = GetDropByStepId(_levelDrops[eventId], stepId);
		if(levelDrop == null)
		{
			levelDrop = new HolidayEventDropLevelData();
			levelDrop.stepId = stepId;
			levelDrop.dropData = new Dictionary<int, int>();
			_levelDrops[eventId].Add(levelDrop);
		}
		
		if(levelDrop.dropData.ContainsKey(artikulId))
		{
			levelDrop.dropData[artikulId] = count;
		}
		else
		{
			levelDrop.dropData.Add(artikulId, count);
		}
	}
	
	public void DeleteLevelHolidayEvent(int eventId)
	{
		// Ignored when a ScreenManager exists and is not in run mode. When ScreenManager.Get is
		// null the removal still goes ahead.
		if(ScreenManager.Get != null && !ScreenManager.Get.isRunMode)
			return;
		
		if(LevelEvents == null)
			return;
		
		if(!LevelEvents.ContainsKey(eventId))
			return;
		
		LevelEvents.Remove(eventId);
	}
	
	/// <summary>
	/// Adds an event that started during the level, using the same run-mode guard as
	/// DeleteLevelHolidayEvent. Ids that are already tracked, and events missing from
	/// HolidayEventStorage, are ignored.
	/// </summary>
	public void AddLevelHolidayEvent(int eventId)
	{
		if(ScreenManager.Get != null && !ScreenManager.Get.isRunMode)
			return;
		
		if(LevelEvents == null)
			return;
		
		if(LevelEvents.ContainsKey(eventId))
			return;
		
		HolidayEventData eventData = HolidayEventStorage.Get.GetEvent(eventId);
		if(eventData == null)
			return;
		
		HolidayEventLevelData levelEvent = new HolidayEventLevelData();
		levelEvent.eventId = eventData.id;
		// With no steps, Step stays at its default of 0.
		if(eventData.steps.Count > 0)
		{
			levelEvent.Step = eventData.steps[0].id;
		}
		levelEvent.timeLifeEnd = eventData.timeEnd;
		levelEvent.timeStartLife = eventData.timeStart;
		
		LevelEvents.Add(eventData.id, levelEvent);
	}
}

/// <summary>
/// Serves the collection screen: set tabs grouped into rows of the line length, search helpers, and
/// a texture cache.
/// </summary>
public class CollectionsController
{
	private Dictionary<int, SetTabData> _collectionsTabs;
	private Dictionary<int, Texture2D> _imageCache;
	
	private int _lineLength;
	
	public CollectionsController(int lineLength)
	{
		_lineLength = lineLength;
		
		// The tabs are built before the cache is created. UpdateTabsData does not touch
		// _imageCache, so this order is safe.
		UpdateTabsData();
		_imageCache = new Dictionary<int, Texture2D>();
	}
	
	private void UpdateTabsData()
	{
		// Tab index 0 is COMMON, 1 is GLOVE and 2 is TRICK. Section numbers passed to the getters
		// refer to these keys.
		_collectionsTabs = new Dictionary<int, SetTabData>();
		_collectionsTabs[0] = PlayerCollections.Get.GetTabDataByType(SetType.COMMON, _lineLength);
		_collectionsTabs[1] = PlayerCollections.Get.GetTabDataByType(SetType.GLOVE, _lineLength);
		_collectionsTabs[2] = PlayerCollections.Get.GetTabDataByType(SetType.TRICK, _lineLength);
	}
	
	public SetTabData GetSetSectionData(int section)
	{
		if(_collectionsTabs.ContainsKey(section))
		{
			return _collectionsTabs[section];
		}
		// An unknown section gives a new empty SetTabData rather than null.
		return new SetTabData();
	}
	
	public static bool CheckItemLocked(ArtikulData data)
	{
		bool less1 = Need.CheckNeed(Need.NeedsType.NeedLevel, data.id, data.levelMin);
		bool less2 = UserUnlockStorage.Get.ItemUnlocked(data.id);
		return less1 || less2;
	}
	
	/// <summary>
	/// Scans every row of every tab without stopping early, so the last match wins. If the id is
	/// not found, section 0 is returned and scrollItemIndex keeps the caller's value.
	/// </summary>
	public int GetSectionBySet(int startSetId, ref int scrollItemIndex)
	{
		int targetSection = 0;
		foreach(KeyValuePair<int, SetTabData> sectionPair in _collectionsTabs)
		{
			int index = sectionPair.Key;
			SetTabData setTabData = sectionPair.Value;
			for(int j = 0; j < setTabData.dataList.Count; j++)
			{
				for(int k = 0; k < setTabData.dataList[j].Count; k++)
				{
					if(setTabData.dataList[j][k].id == startSetId)
					{
						targetSection = index;
						scrollItemIndex = j;
					}
				}
			}
		}
		return targetSection;
	}
	
	public List<List<SetData>> GetSetSearchData(string searchText)
	{
		return PlayerCollections.Get.GetSearchData(searchText, _lineLength);
	}
	
	/// <summary>
	/// Case-insensitive substring match on the title. It returns the first match in dictionary
	/// enumeration order and sets scrollItemIndex to its row. With no match it returns null, and
	/// sectionIndex is left at the last tab visited.
	/// </summary>
	public SetData GetScrollIndexByName(string searchText, ref int scrollItemIndex, ref int sectionIndex)
	{
		string nameText = searchText.ToLower();
		foreach(KeyValuePair<int, SetTabData> sectionPair in _collectionsTabs)
		{
			int index = sectionPair.Key;
			sectionIndex = index;
			SetTabData setTabData = sectionPair.Value;
			for(int j = 0; j < setTabData.dataList.Count; j++)
			{
				for(int k = 0; k < setTabData.dataList[j].Count; k++)
				{
					if(setTabData.dataList[j][k].title.ToLower().Contains(nameText))
					{
						scrollItemIndex = j;
						return setTabData.dataList[j][k];
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Loads each artikul texture once and keys it by artikul id. Nothing in this class removes
	/// entries.
	/// </summary>
	public Texture2D GetImage(ArtikulData artikulData)
	{
		if(!_imageCache.ContainsKey(artikulData.id))
		{
			_imageCache.Add(artikulData.id, artikulData.GetTexture());
		}
		return _imageCache[artikulData.id];
	}	
}

/// <summary>
/// Builds the equipment shop grid. Each of the five sections holds rows of equipment ids, each row
/// up to the line length.
/// </summary>
public class EquipController
{
	private readonly int _lineLength;
	private Dictionary<EquipmentShop.EquipSection, List<List<int>>> _data;
	
	public EquipController(int lineLength)
	{
		_lineLength = lineLength;
		getData();
	}
	
	/// <summary>
	/// Fills _data for five fixed sections. GetSectionData and GetEquipmentPosition throw
	/// KeyNotFoundException for any other section.
	/// </summary>
	private Dictionary<EquipmentShop.EquipSection, List<List<int>>> getData()
	{
		_data = new Dictionary<EquipmentShop.EquipSection, List<List<int>>>();
		
		setSection(EquipmentShop.EquipSection.Weapon);
		setSection(EquipmentShop.EquipSection.Suits);
		setSection(EquipmentShop.EquipSection.None);
		setSection(EquipmentShop.EquipSection.Gloves);
		setSection(EquipmentShop.EquipSection.Masks);
		
		return _data;
	}
	
	private void setSection(EquipmentShop.EquipSection section)
	{
		_data[section] = setSectionData(section);
	}
	
	/// <summary>
	/// An item is listed unless it is blocked group content, and it must also be visible in the
	/// shop or have an active discount. For example, with a line length of 3 and 7 listed items,
	/// the rows hold 3, 3 and 1 ids.
	/// </summary>
	private List<List<int>> setSectionData(EquipmentShop.EquipSection section)
	{
		var equipmentList = EquipmentShop.Get.GetEquipmentForSection(section);
		List<List<int>> result = new List<List<int>>();
		if(equipmentList == null || equipmentList.Count == 0)
			return result;
		
		List<int> tempList = new List<int>();
		for(int i = 0, maxCount = equipmentList.Count; i < maxCount; i++)
		{
			if(IsBlockEquipItemGroupContent(equipmentList[i]) == false)
			{
				if(IsHiddenEquipmentInShop(equipmentList[i]) == false || PlayerDiscounts.ArtikulHasActiveDiscounts(equipmentList[i].ArtikulId))
				{
					tempList.Add(equipmentList[i].Id);
				}
			}
			
			// The row size is checked after every item, including skipped ones, so a full row is
			// closed as soon as it reaches the line length.
			if(tempList.Count == _lineLength)
			{
				result.Add(tempList);
				tempList = new List<int>();
			}
		}
		
		// The last, shorter row is kept. A section where every item is filtered out gives no rows.
		if(tempList.Count != 0)
		{
			result.Add(tempList);
		}
		
		return result;
	}
	
	public List<List<int>> GetSectionData(EquipmentShop.EquipSection section)
	{
		return _data[section];
	}
	
	public static void EquipItem(int artikulId)
	{
		PlayerEquipment.Get.EquipItem(artikulId);
	}
	
	public static void UnEquipItem(int slotId)
	{
		PlayerEquipment.Get.UnequipItemFromSlot(slotId);
	}
	
	public static PuppetSlotData GetSlotsData(PuppetSlotType type)
	{
		return PuppetSlotStorage.Get.GetObjectBySlotType(type, 0);
	}
	
	/// <summary>
	/// True only when the artikul exists, the user does not own it, and it is marked
	/// isBlockedGroupContent. Unknown artikuls are never blocked.
	/// </summary>
	private bool IsBlockEquipItemGroupContent(EquipmentData equipmentData)
	{
		ArtikulData artikulData = ArtikulsStorage.Get.artikul(equipmentData.ArtikulId);
		if(artikulData == null)
			return false;
		
		bool userArtikul = (UserArtikulsStorage.Get.GetArtikul(artikulData.id) != null) ? true : false;
		if(userArtikul == false && artikulData.isBlockedGroupContent == true)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Owned artikuls are never hidden. Unowned ones are hidden when the
	/// ARTIFACT_NOT_SHOW_IN_STORE_FLAG bit is set in their flags.
	/// </summary>
	private bool IsHiddenEquipmentInShop(EquipmentData equipmentData)
	{
		ArtikulData artikulData = ArtikulsStorage.Get.artikul(equipmentData.ArtikulId);
		if(artikulData == null)
			return false;
		
		bool userArtikul = (UserArtikulsStorage.Get.GetArtikul(artikulData.id) != null) ? true : false;
		if(userArtikul == false)
		{
			return ((artikulData.flags & ArtikulData.ARTIFACT_NOT_SHOW_IN_STORE_FLAG) != 0) ? true : false;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the (row, cell) of the first matching id in the section grid, or (-1, -1) when the
	/// id is absent.
	/// </summary>
	public Pair<int, int> GetEquipmentPosition(EquipmentShop.EquipSection section, int equipmentId)
	{
		List<List<int>> sectionData = _data[section];
		for(int row = 0; row < sectionData.Count; row++)
		{
			for(int cell = 0; cell < sectionData[row].Count; cell++)
			{
				if(equipmentId == sectionData[row][cell])
				{
					return new Pair<int, int>(row, cell);	
				}
			}
		}
		return new Pair<int, int>(-1, -1);
	}
}

/// <summary>
/// Builds the house card grid. There is one section per floor, indexed by the floor's position in
/// HouseFloorStorage rather than by its id.
/// </summary>
public class HomeController
{
	private readonly int _lineLength;
	private Dictionary<int, List<List<int>>> _data;
	
	public HomeController(int lineLength)
	{
		_lineLength = lineLength;
		getData();
	}
	
	
	private Dictionary<int, List<List<int>>> getData()
	{
		_data = new Dictionary<int, List<List<int>>>();
		
		for(int i = 0;i<HouseFloorStorage.Get.Size();i++)
		{
			setSection(i);
		}
		return _data;
	}
	
	private void setSection(int section)
	{
		_data[section] = setSectionData(section);
	}
	
	/// <summary>
	/// The floor's cards are sorted by ascending order and their ids are split into rows of the
	/// line length, keeping the final shorter row.
	/// </summary>
	private List<List<int>> setSectionData(int section)
	{
		HouseFloorData data = HouseFloorStorage.Get.ObjectAt(section);
		var cardList = HouseCardStorage.Get.GetCardsByFloorId(data.id);
		cardList.Sort((x,y) => x.order.CompareTo(y.order));
		List<List<int>> result = new List<List<int>>();
		if(cardList == null || cardList.Count == 0)
			return result;
		
		List<int> tempList = new List<int>();
		for(int i = 0, maxCount = cardList.Count; i < maxCount; i++)
		{
			tempList.Add(cardList[i].id);
			if(tempList.Count == _lineLength)
			{
				result.Add(tempList);
				tempList = new List<int>();
			}
		}
		
		if(tempList.Count != 0)
		{
			result.Add(tempList);
		}
		
		return result;
	}
	
	public List<List<int>> GetSectionData(int section)
	{
		return _data[section];
	}
	
	/// <summary>
	/// Same lookup as in EquipController: the (row, cell) of the first matching card id, or (-1,
	/// -1).
	/// </summary>
	public Pair<int, int> GetElementPosition(int section, int equipmentId)
	{
		List<List<int>> sectionData = _data[section];
		for(int row = 0; row < sectionData.Count; row++)
		{
			for(int cell = 0; cell < sectionData[row].Count; cell++)
			{
				if(equipmentId == sectionData[row][cell])
				{
					return new Pair<int, int>(row, cell);	
				}
			}
		}
		return new Pair<int, int>(-1, -1);
	}
}
