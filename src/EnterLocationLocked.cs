/*
 * Builds the panel that explains why a location can't be entered, showing just one kind of
 * requirement. A go-to-quest condition is preferred, then a contracts condition, otherwise every
 * condition is listed in the item scroller. Whichever branch runs stores a target location id.
 * GoToTargetQuest uses it later: it hides the HUD and moves the global map there a few frames
 * later. SetStateLockedByTime is a separate view for time-locked locations. The slot lookups
 * search the scroller that UpdateLocationLocked filled.
 */
using System.Collections;
using System.Collections.Generic;
using evbenia.plugins;
using player;
using UnityEngine;

public class EnterLocationLocked : MonoBehaviour {

	public EnterLocationHUD enterLocationHUD;
	public UIWidget locationLocked;
	public UILabel conditionsLabel;
	public UILabel locationLockedLabel;
	public UILabel missionLockedLabel;

	public UIWidget questCondition;
	public UILabel questConditionLabel;
	public UILabel btnGoToLabel;
	public UISprite btnGoTo;

	public UIWidget itemsCondition;
	public EnterLocationScrollPicker itemsScroller;

    public UIWidget questButton;
    public LocationLockerTime LocationLockedTime;
	private QuestConditionData _questCondition;
	
	private QuestConditionData _contractCondition;
	
	/// <summary>
	/// Target for the "move" button, set by UpdateLocationLocked or GoToNeedLocation; -1 means no
	/// move is made.
	/// </summary>
	private int _locationId;

	private bool _isVisible = true;

	public bool Visible
	{
		get 
		{
			return _isVisible;
		}
		set 
		{
			_isVisible = value;
			NGUITools.SetActive(locationLocked.gameObject, _isVisible);
		}
	}

	public void UpdateLocationLocked(List<QuestConditionData> locationConditions, int questId, bool isLocationLocked)
	{	
		// The panel is forced active while it is rebuilt, and its earlier visibility is put back
		// at the end. This keeps the caller's visibility choice.
		bool wasVisible = _isVisible;
		
		Visible = true;

		// All three condition views start hidden, so at most one branch below turns its view back
		// on.
		RSNGUITools.SetActive(itemsCondition.gameObject, false);
		RSNGUITools.SetActive(questCondition.gameObject, false);
		RSNGUITools.SetActive(LocationLockedTime.gameObject, false);
		
		conditionsLabel.text = LocalizationStorage.text("enter_location_window.you_need");
		locationLockedLabel.text = LocalizationStorage.text("enter_location_window.level_locked");
		missionLockedLabel.text = LocalizationStorage.text("enter_location_window.mission_locked");

		// Only one of the two locked labels stays active. The other one is hidden.
		if (isLocationLocked)
		{
			RSNGUITools.SetActive(locationLockedLabel.gameObject, true);
			RSNGUITools.SetActive(missionLockedLabel.gameObject, false);
		}
		else
		{
			RSNGUITools.SetActive(missionLockedLabel.gameObject, true);
			RSNGUITools.SetActive(locationLockedLabel.gameObject, false);
		}
		
		// Only the first condition of each type is used; later duplicates are ignored.
		_questCondition = null;
		
		for (int i = 0; i < locationConditions.Count; ++i)
		{
			if (locationConditions[i].conditionType == (int)QuestConditionData.QuestConditionType.GO_TO_QUEST)
			{
				_questCondition = locationConditions[i];
				break;
			}
		}
		
		_contractCondition = null;

		for (int i = 0; i < locationConditions.Count; ++i)
		{
			if (locationConditions[i].conditionType == (int)QuestConditionData.QuestConditionType.NEED_COMPLETE_CONTRACTS)
			{
				_contractCondition = locationConditions[i];
				break;
			}
		}

		if (_questCondition != null)
		{	
			_locationId = PlayerLocation.instance.GetLocationIdQuest(_questCondition.value1);
			
			UserQuestData userQuest = UserQuestStorage.Get.getUserQuest(_questCondition.value1);
			// With no user quest record the count shows 0, and the target is fixed at "1". The
			// NGUI colour tag [ff5e20]…[-] tints only the count, for example "0/1".
			int currentCount = (userQuest == null) ? 0 : userQuest.counter;
			
			QuestGoalData questGoal = PlayerQuest.Instance.GetMainGoalFromQuest(_questCondition.value1);
			string questGoalDescription = (questGoal == null) ? string.Empty : LocalizationStorage.text(questGoal.description);
			
			RSNGUITools.SetActive(questCondition.gameObject, true);			
		
			questConditionLabel.text = string.Format("{0} [ff5e20]{1}[-]/{2} {3}", LocalizationStorage.text("enter_location_window.complite_quest"),
			    currentCount,"1" , questGoalDescription);
			
			btnGoToLabel.text = LocalizationStorage.text("enter_location_window.move");

			HelperArrow.AddArrow(btnGoTo, HelperArrow.Direction.LEFT , "lockarrow");
		}
		else if (_contractCondition != null)
		{
			_locationId = PlayerLocation.instance.GetLocationIdWithContract(PlayerLocation.SearchCondition.None);
			
			UserQuestData userQuest = UserQuestStorage.Get.getUserQuest(questId);
			int oldCountComplete  = (userQuest == null) ? 0 : userQuest.contractsOnStart;
			// The count covers only contracts finished since the quest began. With 7 done in
			// total, 4 done at the start and a goal of 5, the label shows "3/5".
			int currentCountComplete = (PlayerQuest.Instance.GetCountContractsComplete() - oldCountComplete);
			int value  = _contractCondition.value1;
			
			RSNGUITools.SetActive(questCondition.gameObject, true);			
			questConditionLabel.text = string.Format("{0} [ff5e20]{1}[-]/{2} {3}", LocalizationStorage.text("enter_location_window.complite_quest"), 
			    currentCountComplete , value ,LocalizationStorage.text("enter_location_window.contracts"));
			btnGoToLabel.text = LocalizationStorage.text("enter_location_window.move");

			HelperArrow.AddArrow(btnGoTo, HelperArrow.Direction.LEFT , "lockarrow");
		}
		else
		{
			// With no quest or contract condition, every condition gets a scroller element, and
			// the helper arrow points at the first element's buy button.
			itemsScroller.itemCount = locationConditions.Count;
			itemsScroller.conditionsList = locationConditions;
			itemsScroller.Setup(locationConditions.Count);
			
			RSNGUITools.SetActive(itemsCondition.gameObject, true);
			HelperArrow.AddArrow(itemsScroller.items[0].GetComponent<EnterLocationScrollElement>().btnBuySprite, HelperArrow.Direction.LEFT , "lockarrow");
		}

		Visible = wasVisible;

        if (DeviceInfo.Get.IsAndroidTV && questButton != null)
        {
            RSNGUITools.SetActive(questButton.gameObject, false);
        }
	}

    /// <summary>
    /// Replaces the condition views with the time-lock widget for the HUD's current location. Both
    /// locked labels are hidden and the condition text is swapped.
    /// </summary>
    public void SetStateLockedByTime()
    {
        RSNGUITools.SetActive(itemsCondition.gameObject, false);
        RSNGUITools.SetActive(questCondition.gameObject, false);

        conditionsLabel.text = LocalizationStorage.text("locationLokedTimeWindow.conditionLabel");
        RSNGUITools.SetActive(locationLockedLabel.gameObject, false);
        RSNGUITools.SetActive(missionLockedLabel.gameObject, false);

        LocationLockedTime.LocationId = enterLocationHUD.GetLocationId();
        RSNGUITools.SetActive(LocationLockedTime.gameObject, true);
        HelperArrow.AddArrow(LocationLockedTime.ButtonBuy.GetComponent<UIWidget>(), HelperArrow.Direction.LEFT, "lockarrow");
    }

	/// <summary>
	/// The move is started on the GameManager rather than on this component, so it does not depend
	/// on this object staying active after Hide. The HUD is hidden even when no move happens.
	/// </summary>
	public void GoToTargetQuest()
	{
		GameManager gameManager = GameManager.Get;
		if (gameManager != null && _locationId != -1)
		{
			gameManager.StartCoroutine(GoToCorutine(_locationId));
		}
		enterLocationHUD.Hide();
	}
	
	public void GoToNeedLocation(int locationId)
	{	
		_locationId = locationId;
		GoToTargetQuest();
	}
	
	/// <summary>
	/// Waits three frames before asking the global map to move to the location.
	/// </summary>
	IEnumerator GoToCorutine(int locationId)
	{
		yield return null;
		yield return null;
		yield return null;
		GlobalMap.Get.MoveToLocation(locationId, true, false, null);
	}
	
	/// <summary>
	/// Checks the first itemCount scroller elements, skips empty ones, and returns the first whose
	/// condition type matches, or null.
	/// </summary>
	public EnterLocationScrollElement GetSlotByConditionType(QuestConditionData.QuestConditionType conditionType)
	{
		for (int i = 0; i < itemsScroller.itemCount; ++i)
		{
			EnterLocationScrollElement elem = itemsScroller.GetElement(i);
			if (elem == null)
			{
				continue;
			}
			
			if (elem.ConditionType != conditionType)
			{
				continue;
			}
			
			return elem;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the matching slot's btnWrong widget, or null when no slot has that condition type.
	/// </summary>
	public UIRect GetRectButtonSlotByType(QuestConditionData.QuestConditionType conditionType)
	{
		EnterLocationScrollElement slot = GetSlotByConditionType(conditionType);
		if (slot == null)
		{
			return null;
		}
		
		return slot.btnWrong;
	}

}
