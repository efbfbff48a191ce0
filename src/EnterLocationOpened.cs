/*
 * Fills and drives the opened-location panel for one quest and location. UpdateLocationOpened
 * gathers the needs, rewards, findable items and tricks. It hands each list to its scroll picker
 * only when the list differs from what the picker already holds. It then builds _scrollStates from
 * the non-empty blocks. ShowScrollState shows one block, moves the indicator under its picker
 * label and sets the two arrows, while the Switch methods and SwitchScroll move between blocks by
 * index into that list. UpdateLocationOpened must run before the switch, scroll and data methods,
 * since it creates the state list and stores the ids they read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ответственнен за показ контента и навигацию внутри открытого блока
/// Его необходимо очищать при опеределенных взаимодействиях с блоками
/// </summary>
public class EnterLocationOpened : MonoBehaviour 
{
	/// <summary>
	/// Level id to its merged ability list; being static, entries outlive the window and are shared
	/// by every instance until RemoveElementFromCache drops them.
	/// </summary>
	private static Dictionary<int, List<int>> _cacheTricks = new Dictionary<int, List<int>>();
	
	/// <summary>
	/// Forgets one level's cached abilities so the next GetAbilitiesList call rebuilds them; an id
	/// not in the cache is ignored.
	/// </summary>
	public static void RemoveElementFromCache(int levelId) 
	{
		if( _cacheTricks.ContainsKey(levelId) )
		{
			_cacheTricks.Remove(levelId);
		}
	}
	
	public EnterLocationHUD enterLocationHUD;
	
	[SerializeField] private bool _isVisible = true;
	/// <summary>
	/// Setting the flag also shows or hides the locationOpened widget; reading it does not touch
	/// the scene.
	/// </summary>
	public bool Visible 
	{
		get { return _isVisible; }
		set 
		{
			_isVisible = value;
			RSNGUITools.SetActive(locationOpened.gameObject, _isVisible);
		}
	}
	
    //контейнер-контроллер для открытоко окна локации
	public UISprite[] arrows;
	public UIWidget locationOpened;
	
	//задание
	public UILabel questCaption;
	public UILabel questText;
	public GameObject questButton;
	
    //контейнер для скроллов с типом контента
	public UIWidget scrollLabelsContainer;
	public UILabel needAndRewardPickerLabel;
	public UILabel tricksPickerLabel;
	public UILabel canFindPickerLabel;
	public UISprite indicatorSprite;
	public Color activeColor;
	public Color disableColor;
		
    //требование и награда
    public UIWidget needAndReward;
	public UIButton needAndRewardButton;
	public UILabel needLabel;
	public EnterLocationScrollPicker needScroll;
	
	public UILabel rewardLabel;
	public EnterLocationScrollPicker rewardScroll;
	
	public UIWidget rewardScrollContainer;
	
    //можно найти
    public UIWidget canFind;
	public UIButton canFindButton;
	public UILabel canFindLabel;
	public EnterLocationScrollPicker canFindScroll;
	
    //трюки на уровне
    public UIWidget tricks;
	public UIButton tricksButton;
	public UILabel tricksLabel;
	public EnterLocationScrollPicker tricksScroll;
	
	public List<RoomAbilitiesData> roomAbilities;
	
	public UIButton ButtonRerollQuest;
	
	/// <summary>
	/// Written by GetNeedList on each rebuild of the need list; zero or less means no stars entry
	/// was added.
	/// </summary>
	[HideInInspector] public int NeedStarsForEnter;
	
	
	#region init
	/// <summary>
	/// Only the tricks and need pickers are reset here; the reward and can-find pickers keep their
	/// content.
	/// </summary>
	public void ResetScrollers()
	{
		tricksScroll.ResetContent();
		needScroll.ResetContent();
	}
	/// <summary>
	/// Returns the level's abilities with the room abilities appended, without duplicates, and
	/// caches the result under levelId. roomAbilities is loaded once, on the first call while it is
	/// null, from locationId and the player's level. Example: level abilities [3, 5] and room
	/// abilities [5, 8] give [3, 5, 8].
	/// </summary>
	private List<int> GetAbilitiesList(int locationId, int levelId)
	{
		if (roomAbilities == null) {
			roomAbilities = RoomAbilitiesStorage.Get.GetRoomAbilities(locationId, player.Player.Get.playerData.userLevel);
		}
		
		// A cached level returns at once, so room abilities loaded after it was cached are not
		// merged into it.
		if( _cacheTricks.ContainsKey(levelId)==true ) {
			return _cacheTricks[levelId];
		}
		
        List<int> abilityList = RunnerLevelStorage.@get.GetAbilitiesFromLevel(levelId);
		
		//кэшируем трюки
		for (int i = 0; i < roomAbilities.Count; i++)
		{
			int abilityId = roomAbilities[i].AbilityId;
			if(!abilityList.Contains(abilityId))
			{
				abilityList.Add(abilityId);
			}
		}
		// The ContainsKey check above returns early for any cached level, so this Add never meets
		// an existing key.
		_cacheTricks.Add(levelId, abilityList);
		
		return abilityList;
	}
	#endregion

	#region Windows logic
	
	//первичное конфигурирование данных окна
	private List<int> _abilities;
	private bool _haveLockedTricks;
	private int _questId;
	private int _locationId;
	/// <summary>
	/// Rebuilds the whole panel for a quest and location, and ChangeItemInInventory calls it again
	/// with the stored ids. Each call creates new ScrollStateView objects and a new _scrollStates
	/// list, replacing those of the previous call.
	/// </summary>
	public void UpdateLocationOpened(int questId, int locationId)
	{
		_questId = questId;
		_locationId = locationId;
		
		_scrollStates = new List<ScrollStateView>();
		_needAndRewardScrollState = new ScrollStateView(needAndReward, needAndRewardPickerLabel, activeColor, disableColor);
		_canFindScrollState = new ScrollStateView(canFind, canFindPickerLabel, activeColor, disableColor);
		_trickScrollState = new ScrollStateView(tricks, tricksPickerLabel, activeColor, disableColor);
		
        //блок необходимости
		List<EnterLocationScrollPicker.NeedData> needList = GetNeedList(_locationId, _questId);
		// Setup is skipped when the new list matches the picker's current one by count and by
		// artikul id with an equal have count.
		if(!IsNeedEqual(needScroll.needList, needList))
		{
			needScroll.itemCount = needList.Count;
			needScroll.needList = needList;
			needScroll.Setup(needList.Count);
		}
		
        //блок трюков
		_abilities = GetAbilitiesList(_locationId, enterLocationHUD.GetLevelId());
		
		// Stored for GetLockedTrick, which returns null without searching when every trick is
		// owned.
		_haveLockedTricks = !IsHaveAllTricks(_abilities);
		
		List<TricksData> tricksList = EnterLocationScreenController.instance.GetListTrickForLocation(_abilities);
		// Unlike the other blocks, an unchanged trick list still resets its picker.
		if(!IsTrickEqual(tricksScroll.tricksList, tricksList))
		{
			tricksScroll.itemCount = tricksList.Count;
			tricksScroll.tricksList = tricksList;
			tricksScroll.Setup(tricksList.Count);
		} else {
			tricksScroll.ResetContent();
		}
		
        //блок награды
		List<EnterLocationRewardElementData> rewadList = new List<EnterLocationRewardElementData>();
		
		// The reward block holds the minimum experience and the gold range; each is left out when
		// its helper returns null for a zero amount.
		EnterLocationRewardElementData expData = GetRewardExp(_questId, _locationId);
		if(expData != null) rewadList.Add(expData);
		
		EnterLocationRewardElementData goldData = GetLevelGold(_questId, _locationId);
		if(goldData != null) rewadList.Add(goldData);
			
		//блок можно найти
		List<EnterLocationRewardElementData> canFindList = new List<EnterLocationRewardElementData>();
		
		// The can-find block starts with the experience above the minimum, then the quest reward
		// items marked IsQuest, then the location's bonuses.
		EnterLocationRewardElementData levelExpData= GetLevelExp(_questId, _locationId);
		if(levelExpData != null) canFindList.Add(levelExpData);
		
		List<BonusItemData> bonusArtikulsList = player.PlayerQuest.Instance.GetRewardArtikulsList(_questId);
		for (int i = 0; i < bonusArtikulsList.Count; i++)
		{
			EnterLocationRewardElementData rewardData = new EnterLocationRewardElementData();
			rewardData.ItemData = bonusArtikulsList[i];
			rewardData.IsQuest = true;
			
			canFindList.Add(rewardData);
		}
		
		List<BonusItemData> bonusesList = EnterLocationScreenController.instance.GetBonusesForLocation(_locationId, true);
		for (int i = 0; i < bonusesList.Count; i++)
		{
			EnterLocationRewardElementData rewardData = new EnterLocationRewardElementData();
			rewardData.ItemData = bonusesList[i];
			
			canFindList.Add(rewardData);
		}
	 		
		// IsRewardEqual compares counts and item ids only; MinValue and MaxValue are not compared.
		if(!IsRewardEqual(rewardScroll.rewardsList, rewadList))
		{
			rewardScroll.itemCount = rewadList.Count;
			rewardScroll.rewardsList = rewadList;
			rewardScroll.Setup(rewadList.Count);
		}
		if(!IsRewardEqual(canFindScroll.rewardsList, canFindList))
		{
			canFindScroll.itemCount = canFindList.Count;
			canFindScroll.rewardsList = canFindList;
			canFindScroll.Setup(canFindList.Count);
		}
			
		// Blocks are added in the fixed order need-and-reward, can-find, tricks, so a block's
		// index depends on which blocks are present. An empty block is hidden here directly
		// because ShowScrollState only touches listed states.
		if(rewadList.Count > 0 || needList.Count > 0)
		{
			_scrollStates.Add(_needAndRewardScrollState);
		}
		else 
        {
			_needAndRewardScrollState.Show(false, false, false);
		}
			
		if(canFindList.Count > 0)
		{
			_scrollStates.Add(_canFindScrollState);
		}  
		else 
		{
			_canFindScrollState.Show(false, false, false);
		}
		
        if (tricksList.Count > 0)
        {
			_scrollStates.Add(_trickScrollState);
        }
		else 
        {
			_trickScrollState.Show(false, false, false);
		}
		
		
		if(needList.Count <= 0 && rewadList.Count <= 0 && tricksList.Count > 0)
		{
			needAndRewardPickerLabel.gameObject.transform.localPosition -= new Vector3(needAndRewardPickerLabel.width/2, 0, 0);
            canFindPickerLabel.gameObject.transform.localPosition -= new Vector3(needAndRewardPickerLabel.width/2, 0, 0);
            tricksPickerLabel.gameObject.transform.localPosition -= new Vector3(needAndRewardPickerLabel.width/2, 0, 0);
		}
		
		// Keeps the previously selected block index while the new state list still holds it.
		ShowScrollState(_currentStateIndex < _scrollStates.Count ? _currentStateIndex : 0, false);
		
        // The goal may be null, which leaves the description empty.
        QuestGoalData goalData = player.PlayerQuest.Instance.GetMainGoalFromQuest(_questId);
		
        string questCaptionText = LocalizationStorage.text("enter_location_window.quest");
        string questTextText = (goalData != null) ? LocalizationStorage.text(goalData.description) : string.Empty;
		
		// On mobile the caption and goal share one label, joined with colour tags that each close
		// with [-], and questText is not written; elsewhere they go to separate labels.
		if (evbenia.plugins.DeviceInfo.Get.IsMobile)
		{
			questCaption.text = string.Format("[ffa124]{0}[-] [f3ce8e]{1}[-]", questCaptionText, questTextText);
		} else {
			questCaption.text = questCaptionText;
			if (goalData==null) {
				questText.text = string.Empty;
			} else {
				questText.text = questTextText;
			}
		}
		
		// An empty block's button and picker label are switched off, and on again once a reload
		// fills the block.
		if(needAndRewardButton != null) {
			needAndRewardButton.isEnabled = needList.Count > 0 || rewadList.Count > 0;
		}
		RSNGUITools.SetActive(needAndRewardPickerLabel.gameObject, needList.Count > 0 || rewadList.Count > 0);
			
		if(canFindButton != null) {
			canFindButton.isEnabled = canFindList.Count > 0;
		}
		RSNGUITools.SetActive(canFindPickerLabel.gameObject, canFindList.Count > 0);
			
		if(tricksButton != null) {
			tricksButton.isEnabled = tricksList.Count > 0;
		}
		RSNGUITools.SetActive(tricksPickerLabel.gameObject, tricksList.Count > 0);
		
		//локализация
		needAndRewardPickerLabel.text = LocalizationStorage.text("enter_location_window.need_and_reward");
		tricksPickerLabel.text = LocalizationStorage.text("enter_location_window.tricks_on_level");
		canFindPickerLabel.text = LocalizationStorage.text("enter_location_window.can_find");
				
		needLabel.text = LocalizationStorage.text("enter_location_window.necessary_label");
		rewardLabel.text = LocalizationStorage.text("enter_location_window.prize_label");
		
		canFindLabel.text = LocalizationStorage.text("enter_location_window.can_find_label");
		tricksLabel.text = LocalizationStorage.text("enter_location_window.tricks_on_level_label");
        
        bool isNormal = player.PlayerQuest.Instance.IsQuestNormal(_questId);
        int countAvailableQuestInLocation = LocationLauncher.instance.GetCountAvailableQuestInLocation(_locationId);
        // The reroll button shows only for a normal quest in a location that has more than one
        // available quest.
        bool visibleButtonReroll = isNormal && countAvailableQuestInLocation > 1;
        RSNGUITools.SetActive(ButtonRerollQuest.gameObject, visibleButtonReroll);

        if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)	
        {
            // уменьшаем количество UI объектов 
            // Не показывать
            if (questButton != null)
            {
                RSNGUITools.SetActive(questButton, false);
            }

        }
	}
	#endregion
	
	#region Scroll Controller
	/// <summary>
	/// _scrollStates holds only the non-empty blocks, so each tab looks its own block up; the
	/// need-and-reward block, always listed (energy is), comes first.
	/// </summary>
	public void SwitchScreenStateBelonging()
	{
		ShowScrollState(0, true, true);
	}	
	/// <summary>
	/// IndexOf returns -1 if the can-find block was left out of _scrollStates; ShowScrollState then
	/// hides every listed block.
	/// </summary>
	public void SwitchScreenStateCanFind()
	{
		ShowScrollState(_scrollStates.IndexOf(_canFindScrollState), true, true);
	}
	public void SwitchScreenStateTricks()
	{
		ShowScrollState(_scrollStates.IndexOf(_trickScrollState), true, true);
	}
	
	/// <summary>
	/// Only fades the current block to alpha 0; the direction argument is not read.
	/// </summary>
	public void HideScroll(bool forward)
	{
		_scrollStates[_currentStateIndex].scroll.alpha = 0;
	}
	
	/// <summary>
	/// Steps the current index and wraps both ways: with three blocks, forward from 2 gives 0 and
	/// back from 0 gives 2. Moving forward focuses the new block's first element, moving back its
	/// last.
	/// </summary>
	public void SwitchScroll(bool forward)
	{
		if(forward) _currentStateIndex++;
		else _currentStateIndex--;
		
		if(_currentStateIndex >= _scrollStates.Count) _currentStateIndex = 0;
		if(_currentStateIndex < 0) _currentStateIndex = _scrollStates.Count - 1;
		
		ShowScrollState(_currentStateIndex, true, forward);
	}
	
	#endregion
	
	#region Data
	
	/// <summary>
	/// Rebuilds the panel only when the changed item is the artikul that the location's current
	/// master level requires; any other inventory change is ignored.
	/// </summary>
	public void ChangeItemInInventory(int artikulIdModified)
	{
		int currentLevel = EnterLocationScreenController.instance.GetLevelMasterLocation(_locationId);
		int artikulId = player.PlayerLocation.instance.GetArtikulForMasterLevel(_locationId, currentLevel);
		
		if(artikulId != artikulIdModified)
		{
			return;
		}
			
		UpdateLocationOpened(_questId, _locationId);
	}
	
	/// <summary>
	/// Walks the abilities in order and returns the first trick artikul the player does not own but
	/// can afford. Returns null if none qualifies or if the last rebuild found every trick owned.
	/// </summary>
	public ArtikulData GetLockedTrick()
	{
		if(!_haveLockedTricks || _abilities == null)
		{
			return null;
		}
		
		for (int i = 0; i < _abilities.Count; i++)
		{
			ArtikulData artikulData = GetArtikulByAbilityId(_abilities[i]);
			UserArtikulData userArtikulData = (artikulData != null) ? UserArtikulsStorage.Get.GetArtikul(artikulData.id) : null;
			
			if( userArtikulData == null && artikulData != null && artikulData.IsHaveEnoughMoney() )
			{
				return artikulData;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Refreshes only the need picker with the stored ids and returns whether the list has any
	/// entry.
	/// </summary>
	public bool UpdateNeeds() 
	{
		List<EnterLocationScrollPicker.NeedData> needList = GetNeedList(_locationId, _questId);
		if(!IsNeedEqual(needScroll.needList, needList))
		{
			needScroll.itemCount = needList.Count;
			needScroll.needList = needList;
			needScroll.Setup(needList.Count);
		}
		
		return needList.Count > 0;
	}
	
	/// <summary>
	/// Builds the entries in a fixed order: energy always, then mana when the quest needs some,
	/// then the master-level artikul when the level has one, then stars when the quest needs any.
	/// haveCount is the player's current amount and needCount the amount required.
	/// </summary>
	private List<EnterLocationScrollPicker.NeedData> GetNeedList(int locationId, int questId)
    {
        List<EnterLocationScrollPicker.NeedData> needList = new List<EnterLocationScrollPicker.NeedData>();
		
		EnterLocationScrollPicker.NeedData nData;
		
		// Energy		
		nData = new EnterLocationScrollPicker.NeedData();
		nData.icon = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.ENERGY_ICON).GetTexture();
		nData.artikulId = 11;
		nData.skill = "ENERGY";
		nData.haveCount = player.PlayerSkills.Get.Energy;
		
		nData.needCount = EnergyHelper.Get.GetValueForEnterLocation(locationId);

        needList.Add(nData);
		
		// Mana		
		nData = new EnterLocationScrollPicker.NeedData();
		nData.icon = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.MANA_ICON).GetTexture();
		nData.artikulId = 527;
		nData.skill = "MANA";
		nData.haveCount = (int)player.PlayerSkills.Get.getSkill("MANA_CURRENT");
		
		nData.needCount = player.PlayerQuest.Instance.GetNeedMana(_questId, _locationId);
		
		// A mana need of zero or less leaves mana out.
		if(nData.needCount > 0)
		{
			needList.Add(nData);
		}

        int level = EnterLocationScreenController.instance.GetLevelMasterLocation(locationId);
        int masterId = player.PlayerLocation.instance.GetArtikulForMasterLevel(locationId, level);
		
		// A zero master id means this level requires no artikul.
		if (masterId != 0)
        {
            ArtikulData artikulData = ArtikulsStorage.Get.artikul(masterId);
			UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(masterId);
            LocationMLData masterLevelData = player.PlayerLocation.instance.GetMasterLevelForLocation(locationId, level);
			
			// An artikul the player does not hold counts as zero owned.
			int haveCount = (userArtikulData == null) ? 0 : userArtikulData.cnt;
			
			nData = new EnterLocationScrollPicker.NeedData();
			nData.icon = artikulData.GetTexture();
			nData.artikulId = artikulData.id;
			nData.haveCount = haveCount;
			nData.needCount = masterLevelData.needArtikulCnt;

            needList.Add(nData);
        }
		
		// NeedData is a struct, so the list holds copies: the stars entry refills nData in full
		// without touching the entries added before it.
		NeedStarsForEnter = player.PlayerQuest.Instance.GetNeedStarsForStart(questId);
		if(NeedStarsForEnter > 0)
		{
			nData.icon = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.STARS).GetTexture();
			nData.artikulId = -1;
			nData.skill = "CURRENT_STAR";
			nData.haveCount = player.PlayerSkills.Get.CurrentStars;
			nData.needCount = NeedStarsForEnter;
			needList.Add(nData);
		}


        return needList;
    }
	
	#endregion
	
    #region View
	
	#region ScrollState
	/// <summary>
	/// Holds only the non-empty blocks, in the order need-and-reward, can-find, tricks; it is
	/// rebuilt by each UpdateLocationOpened.
	/// </summary>
	private List<ScrollStateView> _scrollStates;
	
	/// <summary>
	/// Index into _scrollStates of the shown block; kept across rebuilds while it is still in
	/// range.
	/// </summary>
	private int _currentStateIndex;
	
	private ScrollStateView _needAndRewardScrollState;
	private ScrollStateView _canFindScrollState; 
	private ScrollStateView _trickScrollState; 
	
	
	/// <summary>
	/// Makes activeIndex the current block, shows it with its label in the active colour and the
	/// indicator under that label, and hides all others. scrolled and forward only decide whether
	/// an element gets focus, and which one.
	/// </summary>
	private void ShowScrollState(int activeIndex, bool scrolled, bool forward = false)
	{
		_currentStateIndex = activeIndex;
		
		for (int i = 0; i < _scrollStates.Count; i++)
		{
			if(i == activeIndex)
			{
				_scrollStates[i].Show(true, scrolled, forward);
				SetIndicator(_scrollStates[i].label);
			}
			else
			{
				_scrollStates[i].Show(false);
			}
		}
		
		UpdateArrows();
	}
	
	/// <summary>
	/// With one block or none both arrows are hidden. Otherwise arrows[0] is hidden on the first
	/// block and arrows[1] on the last; for example, with three blocks, index 1 shows both.
	/// </summary>
	private void UpdateArrows()
	{
		if(_scrollStates.Count <= 1)
		{
			RSNGUITools.SetActive(arrows[0].gameObject, false);
			RSNGUITools.SetActive(arrows[1].gameObject, false);
			return;
		}
	
		if(_currentStateIndex == 0)
		{
			RSNGUITools.SetActive(arrows[0].gameObject, false);
			RSNGUITools.SetActive(arrows[1].gameObject, true);
			return;
		}
		
		if(_currentStateIndex == _scrollStates.Count-1)
		{
			RSNGUITools.SetActive(arrows[0].gameObject, true);
			RSNGUITools.SetActive(arrows[1].gameObject, false);
			return;
		}
		
		RSNGUITools.SetActive(arrows[0].gameObject, true);
		RSNGUITools.SetActive(arrows[1].gameObject, true);
	}
				
    #endregion
	
	#region Indicator
	/// <summary>
	/// Centres the indicator on the label's local x by anchoring its edges half its width to either
	/// side, truncated to int. Example: width 41 gives half 20, so the edges sit at x-20 and x+20.
	/// </summary>
	private void SetIndicator(UIWidget target)
	{
		int halfSpriteWidth = (int)(indicatorSprite.width * 0.5f);

		indicatorSprite.leftAnchor.absolute = (int)target.transform.localPosition.x - halfSpriteWidth;
		indicatorSprite.rightAnchor.absolute = (int)target.transform.localPosition.x + halfSpriteWidth;
	}
	#endregion
	
	#endregion

	#region Button handlers
	public void OnQuestButtonClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		enterLocationHUD.OnQuestButtonClick();
	}
	#endregion
	
	#region Data methods
	private EnterLocationRewardElementData GetRewardGold(int questId, int locationId)
	{
		EnterLocationRewardElementData rewardData = new EnterLocationRewardElementData();
		
		BonusItemData itemData = new BonusItemData();
		itemData.type = "MONEY";
		itemData.iconId = QuestIconStorage.GOLD_ICON;
		
		Pair<int,int> goldLimits = GoldDropManager.GetGoldLimits(questId, locationId);
			
		rewardData.ItemData = itemData;
		rewardData.MinValue = Mathf.Max(goldLimits.First, 0);
		
		return (rewardData.MinValue > 0) ? rewardData : null;
	}
	
	/// <summary>
	/// Gold entry carrying the drop limits as its range; it is dropped when the maximum is zero or
	/// less, even if a minimum is set.
	/// </summary>
	private EnterLocationRewardElementData GetLevelGold(int questId, int locationId)
	{
		EnterLocationRewardElementData rewardData = new EnterLocationRewardElementData();
		
		BonusItemData itemData = new BonusItemData();
		itemData.type = "MONEY";
		itemData.iconId = QuestIconStorage.GOLD_ICON;
		
		Pair<int,int> goldLimits = GoldDropManager.GetGoldLimits(questId, locationId);
		
		rewardData.ItemData = itemData;
		rewardData.MinValue = goldLimits.First;
		rewardData.MaxValue = goldLimits.Second;
		
		return (rewardData.MaxValue > 0) ? rewardData : null;
	}
	
	/// <summary>
	/// Minimum experience, clamped at zero; null when that minimum is zero, so no experience entry
	/// joins the reward block.
	/// </summary>
	private EnterLocationRewardElementData GetRewardExp(int questId, int locationId)
	{
		EnterLocationRewardElementData rewardData = new EnterLocationRewardElementData();
		
		BonusItemData itemData = new BonusItemData();
		itemData.type = "SKILL";
		itemData.iconId = QuestIconStorage.EXPERIENCE_ICON;
		
		Pair<int,int> expLimits = ExperienceDropController.GetExperienceLimits(questId, locationId);
		
		rewardData.ItemData = itemData;
		rewardData.MinValue = Mathf.Max(expLimits.First, 0);
		
		return (rewardData.MinValue > 0) ? rewardData : null;
	}
	
	/// <summary>
	/// Experience above the minimum, shown as a range from zero: limits 10 to 25 give 0 to 15.
	/// Equal or inverted limits give 0, and the entry is dropped.
	/// </summary>
	private EnterLocationRewardElementData GetLevelExp(int questId, int locationId)
	{
		EnterLocationRewardElementData rewardData = new EnterLocationRewardElementData();
		
		BonusItemData itemData = new BonusItemData();
		itemData.type = "SKILL";
		itemData.iconId = QuestIconStorage.EXPERIENCE_ICON;
		
		Pair<int,int> expLimits = ExperienceDropController.GetExperienceLimits(questId, locationId);
		
		rewardData.ItemData = itemData;
		rewardData.MinValue = 0;
		rewardData.MaxValue = Mathf.Max(expLimits.Second - expLimits.First, 0);
		
		return (rewardData.MaxValue > 0) ? rewardData : null;
	}
	
	/// <summary>
	/// Lists match when both are non-null, have equal counts, and each l1 entry finds an l2 entry
	/// with the same artikul id and have count. Only the first l2 entry per id is checked, and
	/// needCount is not compared.
	/// </summary>
	private bool IsNeedEqual(List<EnterLocationScrollPicker.NeedData> l1, List<EnterLocationScrollPicker.NeedData> l2)
	{
		if(!IsListEqual(l1, l2)) return false;
		
		for (int i = 0; i < l1.Count; i++)
		{
			int artikulID = l1[i].artikulId;
			int haveCount = l1[i].haveCount;
			
			bool isFind = false;
			for (int j = 0; j < l2.Count; j++)
			{
				if(l2[j].artikulId == artikulID)
				{
					if(l2[j].haveCount == haveCount)
					{
						isFind = true;
					}
					
					break;
				}
			}
			
			if(!isFind) return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Matches by count and by each l1 trick id appearing somewhere in l2; order is ignored.
	/// </summary>
	private bool IsTrickEqual(List<TricksData> l1, List<TricksData> l2)
	{
		if(!IsListEqual(l1, l2)) return false;
		
		for (int i = 0; i < l1.Count; i++)
		{
			int artikulID = l1[i].id;
			
			bool isFind = false;
			for (int j = 0; j < l2.Count; j++)
			{
				if(l2[j].id == artikulID)
				{
					isFind = true;
					break;
				}
			}
			
			if(!isFind) return false;
		}
		
		return true;
	}
	
	private bool IsRewardEqual(List<EnterLocationRewardElementData> l1, List<EnterLocationRewardElementData> l2)
	{
		if(!IsListEqual(l1, l2)) return false;
		
		for (int i = 0; i < l1.Count; i++)
		{
			BonusItemData itemData = l1[i].ItemData;
			
			bool isFind = false;
			for (int j = 0; j < l2.Count; j++)
			{
				if(l2[j].ItemData.id == itemData.id)
				{
					isFind = true;
					break;
				}
			}
			
			if(!isFind) return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Only a precheck: a null list on either side counts as unequal, so a picker with no list yet
	/// is always set up on its first fill.
	/// </summary>
	private bool IsListEqual<T>(List<T> l1, List<T> l2)
	{
		if(l1 == null || l2 == null) return false;
		if(l1.Count != l2.Count) return false;
		
		return true;
	}
	
	/// <summary>
	/// True when every ability that maps to a trick artikul has that artikul in the player's
	/// storage. Abilities with no matching artikul are skipped, and an empty list counts as all
	/// owned.
	/// </summary>
	bool IsHaveAllTricks(List<int> abilityList)
	{
		for (int i = 0; i < abilityList.Count; i++) 
		{
			ArtikulData artikulData = GetArtikulByAbilityId(abilityList[i]);
			if(artikulData != null)
			{
				UserArtikulData userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
				if(userArtikulData == null)
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Searches the artikuls fetched by type 30 for one whose skills include ABILITY with this
	/// value; returns the first match, or null.
	/// </summary>
	ArtikulData GetArtikulByAbilityId(int abilityId)
	{
		List<ArtikulData> tricks = ArtikulsStorage.Get.artikulsByType(30);
		for (int i = 0; i < tricks.Count; i++)
		{
			foreach (ArtikulSkill skill in tricks[i].skills)
			{
				if(skill.skillId == "ABILITY" && abilityId == skill.value)
				{
					return tricks[i];
				}
			}
		}
		
		return null;
	}
	#endregion
    /// <summary>
    /// Opens a purchase window priced from the settings, with OnRerollQuest as the BuyCommand
    /// callback.
    /// </summary>
    public void OnClickQuestReroll()
    {
        int priceForReroll = player.PlayerSettings.GetIntParamByName(SETTING.PRICE_FOR_REROLL_QUEST);
        int currencyType = 2;
        BuyCommand buyCommand = new BuyCommand(currencyType, priceForReroll, BuyPolicy.NeedPolicy(), OnRerollQuest);
        InfoWindowParameters.BuyRerollQuestInLocation.buyCommand = buyCommand;
        InfoWindow.Show(InfoWindowParameters.BuyRerollQuestInLocation);
    }

    /// <summary>
    /// Rolls a new quest for the stored location, then asks the HUD to reload its window.
    /// </summary>
    void OnRerollQuest(BuyCommand command)
    {
        player.PlayerQuest.Instance.RollLocationQuest(_locationId, false);
        enterLocationHUD.ReloadWindow();
    }
}


/// <summary>
/// Pairs one block's widget with its picker label. Show sets the widget's alpha and active state
/// and recolours the label. On a scrolled show it also gives UI focus to an element at one end of
/// the block's grid.
/// </summary>
public class ScrollStateView
{
	public UIWidget scroll;
	public UILabel label;
	private Color _activeColor;
	private Color _disableColor;
	public UIGrid grid;
	
	public ScrollStateView(UIWidget scrollWidget, UILabel scrollLabel, Color activeColor, Color disableColor)
	{
		scroll = scrollWidget;
		
		grid = scroll.transform.GetComponentInChildren<UIGrid>();
		
		label = scrollLabel;
		
		_activeColor = activeColor;
		_disableColor = disableColor;
	}
	
	public void Show(bool visible, bool _scroll = false, bool _isScrollForward = false)
	{
		scroll.alpha = visible ? 1 : 0;
		RSNGUITools.SetActive(scroll.gameObject, visible);
		 
		// Looked up again on every call, so grid reflects the widget's children at the moment of
		// showing.
		grid = scroll.transform.GetComponentInChildren<UIGrid>();
		// Focus moves only on a visible, scrolled show into a grid that has a first child; moving
		// forward selects the first element, backward the last.
		if(visible && _scroll && grid != null && grid.GetChild(0) != null)
		{
			int count = grid.GetChildList().size;
			EnterLocationScrollElement scroll;
			if(_isScrollForward)
			{
				scroll = grid.GetChild(0).GetComponent<EnterLocationScrollElement>(); 
			}
			else
			{
				scroll = grid.GetChild(count-1).GetComponent<EnterLocationScrollElement>(); 
			}
			
			// The element's slotGood receives focus when it is active, otherwise btnWrong.
			if(scroll.slotGood.gameObject.activeSelf)
			{
				UICamera.selectedObject = scroll.slotGood.gameObject;
			}
			else
			{
				UICamera.selectedObject = scroll.btnWrong.gameObject;
			}
		}
		
		label.color = visible ? _activeColor : _disableColor;		
	}
}
