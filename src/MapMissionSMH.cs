/*
 * Drives a map HUD widget for the current story quest, switching between a story panel and a farm
 * panel. Two engine events both lead to UpdateQuestForSMH, which reads PlayerQuest data, fills the
 * labels and sets _isLockedByContracts when the quest has an unmet contract condition.
 * ShowLocationClick and ShowHelperArrow read that state later, so they reflect the last update.
 * Labels are widened only when the update switched to a different quest. OnSelect, Update and
 * StopJoystickSelection handle joystick focus on Android TV and hand focus back to MapHUD.
 */
using UnityEngine;

public class MapMissionSMH : MonoBehaviour
{
	public UIWidget container;
	public UIWidget farmForStoryContainer;
	public UISprite isComplete;
	public UILabel countLabel;
	public UILabel farmForStoryTitle;
	public UILabel farmForStoryDescription;
	public UIWidget storyContainer;
	public UILabel storyQuestTitle;
	public UILabel storyQuestDescription;
	public UITexture storyNpcIcon;
	public UISprite isNew;
	public Animation SelectedAnimation;
	public UIButton storyButton;
	public UIButton farmButton;
	public int minWidth = 270;
	/// <summary>
	/// Quest from the last UpdateQuestForSMH; null hides the container.
	/// </summary>
	private QuestData _currentQuest;
	/// <summary>
	/// True when the quest has a conditionType 7 condition that PlayerQuest reports as not
	/// complete; it picks the visible panel, the navigation target and the arrow target.
	/// </summary>
	private bool _isLockedByContracts;
	/// <summary>
	/// Set when the last update returned a different quest reference, so RecalculateSize runs only
	/// for a new quest.
	/// </summary>
	private bool _isNeedToRecalc;
	private bool _isSelected;

	private void Awake()
	{
		// Both events reach OnEvent and cause a full refresh; OnDestroy removes them so the
		// manager keeps no reference to a destroyed widget.
		evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.TUTORIAL_SMH_UPDATE, OnEvent);
		evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.TRIGGER_COUNT_CHANGE, OnEvent);
	}

	private void OnDestroy()
	{
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.TUTORIAL_SMH_UPDATE, OnEvent);
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.TRIGGER_COUNT_CHANGE, OnEvent);
	}

	private void OnEvent(evbenia.EngineEvent eventType, evbenia.EventData parameters)
	{
		if (eventType == evbenia.EngineEvent.TUTORIAL_SMH_UPDATE)
		{
			UpdateQuestForSMH();
		}
		else if (eventType == evbenia.EngineEvent.TRIGGER_COUNT_CHANGE)
		{
			UpdateQuestForSMH();
		}
	}

	public void SetAlternativeSMH()
	{
	}

	public void UpdateQuestForSMH()
	{
		QuestData previousQuest = _currentQuest;
		_currentQuest = player.PlayerQuest.Instance.GetCurrentStoryQuest();
		// Reference comparison: the same quest object returned again leaves this false and skips
		// resizing.
		_isNeedToRecalc = (previousQuest != _currentQuest);
		// On Android TV the container stays hidden even with a quest, but the labels below are
		// still filled.
		RSNGUITools.SetActive(container.gameObject, _currentQuest != null && !evbenia.plugins.DeviceInfo.Get.IsAndroidTV);
		if (_currentQuest == null)
		{
			return;
		}
		QuestGoalData mainGoalFromQuest = player.PlayerQuest.Instance.GetMainGoalFromQuest(_currentQuest.id);
		storyQuestTitle.text = LocalizationStorage.text("mapHUD.new_mission");
		storyQuestDescription.text = LocalizationStorage.text(mainGoalFromQuest.description);
		farmForStoryTitle.text = LocalizationStorage.text("mapHUD.need_complete_missions");
		farmForStoryDescription.text = LocalizationStorage.text("mapHUD.mission_smh_compl_mission");
		QuestConditionData questConditionData = null;
		// Only the first condition with conditionType 7 counts as the contract condition; any
		// later ones are ignored.
		for (int i = 0; i < _currentQuest.conditionsList.Count; i++)
		{
			if (_currentQuest.conditionsList[i].conditionType == 7)
			{
				questConditionData = _currentQuest.conditionsList[i];
				break;
			}
		}
		_isLockedByContracts = false;
		// Without such a condition the quest is never locked.
		if (questConditionData != null && !player.PlayerQuest.Instance.IsContractCompleteForQuest(_currentQuest.id, questConditionData))
		{
			_isLockedByContracts = true;
		}
		// Exactly one of the two panels is shown.
		RSNGUITools.SetActive(storyContainer.gameObject, !_isLockedByContracts);
		RSNGUITools.SetActive(farmForStoryContainer.gameObject, _isLockedByContracts);
		if (questConditionData != null)
		{
			int countContractsCompletedForQuest = player.PlayerQuest.Instance.GetCountContractsCompletedForQuest(_currentQuest.id);
			// Example: 2 contracts done of value1 5 gives "2/5", and the complete mark stays
			// hidden until the count reaches 5. Without the condition, the label keeps its
			// previous text.
			countLabel.text = $"{countContractsCompletedForQuest}/{questConditionData.value1}";
			RSNGUITools.SetActive(isComplete.gameObject, countContractsCompletedForQuest >= questConditionData.value1);
		}
		storyNpcIcon.mainTexture = QuestCharacterStorage.Get.getCharacter(_currentQuest.npcId).GetTexture(TypeNpcImage.QUEST_ICON);
		// Runs last so that widths are measured against the texts just set.
		RecalculateSize();
	}

	/// <summary>
	/// The locked check comes before the null-quest check, so a locked widget still goes to a farm
	/// location.
	/// </summary>
	public void ShowLocationClick()
	{
		StopJoystickSelection();
		if (_isLockedByContracts)
		{
			ShowFarmLocation();
			return;
		}
		if (_currentQuest == null)
		{
			return;
		}
		int locationId = 0;
		locationId = player.PlayerLocation.instance.GetLocationIdQuest(_currentQuest.id);
		// An id of 0 or less means no location was found, and the map does not move.
		if (locationId <= 0)
		{
			return;
		}
		GlobalMap.Get.MoveToLocation(locationId, true, false, null);
	}

	public void ShowFarmLocation()
	{
		// Takes any location with a contract, with no search filter; non-positive ids are ignored.
		int locationIdWithContract = player.PlayerLocation.instance.GetLocationIdWithContract(player.PlayerLocation.SearchCondition.None);
		if (locationIdWithContract <= 0)
		{
			return;
		}
		GlobalMap.Get.MoveToLocation(locationIdWithContract, true, false, null);
	}

	/// <summary>
	/// Points at whichever panel UpdateQuestForSMH made visible.
	/// </summary>
	public void ShowHelperArrow()
	{
		if (_isLockedByContracts)
		{
			HelperArrow.AddArrow(farmForStoryContainer, HelperArrow.Direction.RIGHT, null, null);
		}
		else
		{
			HelperArrow.AddArrow(storyContainer, HelperArrow.Direction.RIGHT, null, null);
		}
	}

	private void RecalculateSize()
	{
		if (!_isNeedToRecalc)
		{
			return;
		}
		// The farm pair is sized first, then the story title; both grow their own containers.
		ModifyLabelPairSize(farmForStoryDescription, countLabel, farmForStoryContainer);
		ModifyLabelSize(storyQuestTitle, storyContainer);
	}

	/// <summary>
	/// Measures the label against 650 minus minWidth (380 with the default 270). It grows only when
	/// the label needs more than its width and its anchor span is also too small. Example: width
	/// 200, need 260 and span 200 gives a delta of 60, added to the right anchor and the container.
	/// </summary>
	private void ModifyLabelSize(UILabel label, UIWidget container)
	{
		int availableWidth = 650;
		availableWidth -= minWidth;
		int needWidth = NGUIHelper.CalculateNeedWidth(label, availableWidth);
		bool isAnchorTooNarrow = !(label.rightAnchor.absolute - label.leftAnchor.absolute >= needWidth);
		if (needWidth > label.width && isAnchorTooNarrow)
		{
			int delta = needWidth - label.width;
			label.rightAnchor.absolute += delta;
			container.width += delta;
		}
	}

	private void ModifyLabelPairSize(UILabel label1, UILabel label2, UIWidget container)
	{
		// The count label is measured with an effectively unlimited 10000 limit, so it is never
		// cut.
		int needWidth2 = NGUIHelper.CalculateNeedWidth(label2, 10000);
		bool isAnchorTooNarrow = !(label2.rightAnchor.absolute - label2.leftAnchor.absolute >= needWidth2);
		if (needWidth2 > label2.width && isAnchorTooNarrow)
		{
			int delta2 = needWidth2 - label2.width;
			label2.rightAnchor.absolute += delta2;
			container.width += delta2;
		}
		int availableWidth = 650;
		// The description gets what remains. Example: minWidth 270 and a count need of 40 leave
		// 340.
		availableWidth -= minWidth + needWidth2;
		int needWidth1 = NGUIHelper.CalculateNeedWidth(label1, availableWidth);
		isAnchorTooNarrow = !(label1.rightAnchor.absolute - label1.leftAnchor.absolute >= needWidth1);
		if (needWidth1 > label1.width && isAnchorTooNarrow)
		{
			int delta1 = needWidth1 - label1.width;
			label1.rightAnchor.absolute += delta1;
			container.width += delta1;
		}
	}

	/// <summary>
	/// True once the user level reaches the FARM_SMH_START_PLAYER_LEVEL setting.
	/// </summary>
	private bool CanShowFarmSMH()
	{
		int intParamByName = player.PlayerSettings.GetIntParamByName(SETTING.FARM_SMH_START_PLAYER_LEVEL);
		int userLevel = player.Player.Get.GetUserLevel();
		return userLevel >= intParamByName;
	}

	public void OnSelect(bool selected)
	{
		_isSelected = selected;
		Debug.Log("Selected! " + _isSelected + "  " + storyQuestTitle.text);
		// The focus animation and both buttons are active only while selected; each new selection
		// plays the animation forward again.
		SelectedAnimation.gameObject.SetActive(_isSelected);
		storyButton.enabled = _isSelected;
		farmButton.enabled = _isSelected;
		if (!_isSelected)
		{
			return;
		}
		ActiveAnimation.Play(SelectedAnimation, "QuestItemAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
	}

	private void Update()
	{
		if (!_isSelected)
		{
			return;
		}
		// An axis value below -0.5 moves focus down to the meta quest panel, but only when that
		// panel has entries.
		if (Input.GetAxis("Vertical") < -0.5f && MapHUD.Get.mapQuestPanel.isEnabled)
		{
			OnSelect(false);
			MapHUD.Get.EnableMetaQuestSelection();
		}
		if (Input.GetKey(KeyCode.JoystickButton1))
		{
			StopJoystickSelection();
		}
	}

	private void StopJoystickSelection()
	{
		// Has an effect only on Android TV. It clears the current input axes before MapHUD gives
		// focus to the map.
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			OnSelect(false);
			Input.ResetInputAxes();
			MapHUD.Get.EnableMapSelection();
		}
	}
}
