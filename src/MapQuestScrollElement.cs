/*
 * Fills one row of the map quest list, either from a MetaQuestData (META mode) or from a QuestData
 * plus a location id (NORMAL mode), choosing icon, sprites and texts, and handles clicks on it.
 * For meta quests the state comes from PlayerMetaQuest. A click activates a not-active quest,
 * claims a completed quest's reward through DropManager, opens the collection window for type 2,
 * or moves the map to the quest's location. PvP meta quests may first start one of several
 * tutorials in a fixed order, with separate Android TV variants, or open a related window.
 */
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using player;

public class MapQuestScrollElement : MonoBehaviour
{
	/// <summary>
	/// META is 0, which the _mode != 0 checks rely on.
	/// </summary>
	private enum MODE
	{
		META,
		NORMAL
	}

	public UISprite background;

	public UITexture npcIcon;

	public UISprite difficultyIcon;

	public UILabel questTitle;

	public UILabel questDescription;

	public UISprite complete;

	/// <summary>
	/// Returned by MapQuestPanel.GetMetaQuestRectAndMoveScroll as a tutorial target.
	/// </summary>
	public UISprite tutorTarget;

	public Animation SelectedAnimation;

	private UIPlayTween playTween;

	private QuestData _questData;

	/// <summary>
	/// 0 or less means no location, in which case OnClick shows a not-found window unless the quest
	/// is PvP.
	/// </summary>
	private int _locationId;

	private MODE _mode;

	private evbenia.network.CommandResult _result;

	private bool _isSelected;

	public MetaQuestData MetaQuest { get; private set; }

	/// <summary>
	/// Types 1 and 2 use an item icon and a search location, types 3, 5 and 6 use fixed icons, and
	/// any other type uses character 22's icon. A non-zero iconId found in storage overrides all of
	/// these.
	/// </summary>
	public void SetMetaQuestData(MetaQuestData MetaQuestData)
	{
		playTween = GetComponent<UIPlayTween>();
		if (MetaQuestData == null)
		{
			return;
		}
		_mode = MODE.META;
		MetaQuest = MetaQuestData;
		_questData = null;
		if (MetaQuestData.type == 1 || MetaQuestData.type == 2)
		{
			// Type 1 uses value as the artikul id; type 2 uses value as a set id and takes that
			// set's artikulId.
			int artikulId = -1;
			if (MetaQuestData.type == 1)
			{
				artikulId = MetaQuestData.value;
			}
			else if (MetaQuestData.type == 2)
			{
				artikulId = SetStorage.Get.getSet(MetaQuestData.value).artikulId;
			}
			// A non-positive id is only logged, and the texture lookup below still uses it.
			if (artikulId <= 0)
			{
				Debug.LogError(" MetaQuest.id=" + MetaQuestData.id + ": Not assigned artikul or collection!!!");
			}
			// Only these types set _locationId here; OnClick recomputes it for META rows before
			// using it.
			_locationId = PlayerMetaQuest.Get.GetLocationForSearchItem(MetaQuestData.id);
			npcIcon.mainTexture = ArtikulsStorage.Get.artikul(artikulId).GetTexture();
		}
		else if (MetaQuestData.type == 3)
		{
			npcIcon.mainTexture = QuestIconStorage.Get.getIconByCode(QuestIconStorage.PVP_GOLD).GetTexture();
		}
		else if (MetaQuestData.type == 5)
		{
			npcIcon.mainTexture = QuestIconStorage.Get.getIconByCode(QuestIconStorage.PVP_HOME).GetTexture();
		}
		else if (MetaQuestData.type == 6)
		{
			npcIcon.mainTexture = QuestIconStorage.Get.getIconByCode(QuestIconStorage.PVP_GUARD).GetTexture();
		}
		else
		{
			npcIcon.mainTexture = QuestCharacterStorage.Get.getCharacter(22).GetTexture(TypeNpcImage.QUEST_ICON);
		}
		background.spriteName = "quest_panel_bg_green";
		questDescription.text = LocalizationStorage.text(MetaQuestData.description);
		questTitle.text = LocalizationStorage.text(MetaQuestData.title);
		if (MetaQuest.iconId != 0)
		{
			QuestIconData generalIcon = QuestIconStorage.Get.getGeneralIcon(MetaQuest.iconId);
			if (generalIcon != null)
			{
				npcIcon.mainTexture = generalIcon.GetTexture();
			}
		}
		// Runs last because a completed state replaces the description set above.
		UpdateMetaQuestState();
	}

	/// <summary>
	/// NORMAL mode shows the difficulty icon and hides the complete mark. The title is the
	/// localized template with %room_name% replaced by the location's title.
	/// </summary>
	public void SetQuestData(QuestData questData, int locationId)
	{
		playTween = GetComponent<UIPlayTween>();
		if (questData == null)
		{
			return;
		}
		_mode = MODE.NORMAL;
		_locationId = locationId;
		_questData = questData;
		MetaQuest = null;
		RSNGUITools.SetActive(difficultyIcon.gameObject, true);
		RSNGUITools.SetActive(complete.gameObject, false);
		if (player.PlayerQuest.Instance.IsQuestHeroic(_questData.id))
		{
			difficultyIcon.spriteName = "quest_panel_icon_scull";
		}
		else
		{
			difficultyIcon.spriteName = "quest_panel_icon_coin";
		}
		if (player.PlayerQuest.Instance.IsQuestHistory(_questData.id))
		{
			background.spriteName = "quest_panel_bg_red";
		}
		else
		{
			background.spriteName = "hero_icon_bg";
		}
		List<Pair<string, string>> tokens = new List<Pair<string, string>>();
		tokens.Add(new Pair<string, string>("%room_name%", LocationsStorage.Get.getLocation(_locationId).title));
		QuestGoalData mainGoalFromQuest = player.PlayerQuest.Instance.GetMainGoalFromQuest(questData.id);
		questDescription.text = LocalizationStorage.text(mainGoalFromQuest.description);
		questTitle.text = LocalizationStorage.tokenText(LocalizationStorage.text("mapHUD.new_contract_in_location"), tokens);
		npcIcon.mainTexture = QuestCharacterStorage.Get.getCharacter(_questData.npcId).GetTexture(TypeNpcImage.QUEST_ICON);
	}

	/// <summary>
	/// A Complete state replaces the description with the claim-reward text, and the complete mark
	/// shows exactly when the state is Complete. The difficulty icon is always hidden for meta
	/// rows.
	/// </summary>
	private void UpdateMetaQuestState()
	{
		MetaQuestState metaQuestState = PlayerMetaQuest.Get.GetMetaQuestState(MetaQuest.id);
		bool isCompleted = metaQuestState == MetaQuestState.Complete;
		bool isClosed = metaQuestState == MetaQuestState.Closed;
		if (isCompleted)
		{
			questDescription.text = LocalizationStorage.text("mapHUD.quest_complete_get_reward");
		}
		RSNGUITools.SetActive(difficultyIcon.gameObject, false);
		RSNGUITools.SetActive(complete.gameObject, isCompleted && !isClosed);
	}

	/// <summary>
	/// Tries the robbery, house and buy-cards TV tutorials in order and stops at the first that
	/// starts. Robbery opens the name window if the PvP name is unchanged, or the PvP window
	/// otherwise.
	/// </summary>
	private bool CheckStartTutorialPvP_TV()
	{
		if (_mode != 0 || !PlayerMetaQuest.Get.IsMetaQuestActive(MetaQuest.id))
		{
			return false;
		}
		if (!MetaQuest.isPvp())
		{
			return false;
		}
		bool started = player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_robbery_tv", true);
		if (started)
		{
			if (!player.Player.Get.IsNamePlayerChangeForPvP())
			{
				EnterPvPNameWindow.ShowWindow();
			}
			else
			{
				EnterPVPWindow.ShowWindow(0);
			}
			return true;
		}
		started = player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_house_tv", true);
		if (started)
		{
			return true;
		}
		started = player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_buy_cards_tv", true);
		if (started)
		{
			player.PlayerHouse.StartShowHomeWindow(10, false);
		}
		return started;
	}

	/// <summary>
	/// Same order as the TV variant, but without opening any windows.
	/// </summary>
	private bool CheckStartTutorialPvP()
	{
		if (_mode != 0 || !PlayerMetaQuest.Get.IsMetaQuestActive(MetaQuest.id))
		{
			return false;
		}
		if (!MetaQuest.isPvp())
		{
			return false;
		}
		bool started = player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_robbery", true);
		if (started)
		{
			return true;
		}
		started = player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_house", true);
		if (started)
		{
			return true;
		}
		started = player.PlayerTutorials.Instance.CheckStartTutorialMetaGame("pvp_buy_cards", true);
		return started;
	}

	/// <summary>
	/// Only for PvP meta quests: BuyCard opens the home window with the quest value, PvpWin opens
	/// the top PvP window, and other types do nothing.
	/// </summary>
	private void CheckShowSmhForPvPMetaQuest()
	{
		if (_mode != 0 || !MetaQuest.isPvp())
		{
			return;
		}
		switch ((MetaQuestType)MetaQuest.type)
		{
		case MetaQuestType.BuyCard:
			player.PlayerHouse.StartShowHomeWindow(MetaQuest.value, true);
			break;
		case MetaQuestType.PvpWin:
			TopPVP.StartShowTopPVPWindow(true);
			break;
		}
	}

	private void OnClick()
	{
		// On Android TV, focus returns to the map before anything else.
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			OnSelect(false);
			Input.ResetInputAxes();
			MapHUD.Get.EnableMapSelection();
		}
		if (_mode == MODE.META)
		{
			player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_meta_quest_plane");
		}
		// The tutorial result only suppresses CheckShowSmhForPvPMetaQuest later on.
		bool tutorialStarted = false;
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			tutorialStarted = CheckStartTutorialPvP_TV();
		}
		else
		{
			tutorialStarted = CheckStartTutorialPvP();
		}
		// An active type 2 quest opens its collection and returns, with no map move and no tween.
		if (_mode == MODE.META && MetaQuest.type == 2 && PlayerMetaQuest.Get.IsMetaQuestActive(MetaQuest.id))
		{
			int setId = MetaQuest.value;
			CollectionWindow.Show(setId, true, MetaQuest.id);
			PlayerMetaQuest.Get.SetActualStateForQuest(MetaQuest.id);
			UpdateMetaQuestState();
			return;
		}
		if (_mode == MODE.META)
		{
			MetaQuestState metaQuestState = PlayerMetaQuest.Get.GetMetaQuestState(MetaQuest.id);
			if (metaQuestState == MetaQuestState.NotActive)
			{
				PlayerMetaQuest.Get.SetActualStateForQuest(MetaQuest.id);
				UpdateMetaQuestState();
			}
			else if (metaQuestState == MetaQuestState.Complete)
			{
				// Nothing is claimed while a drop is still playing, so a click during drops does
				// nothing.
				if (DropManager.Get.isPlaying)
				{
					return;
				}
				_result = PlayerMetaQuest.Get.GetRewardForCompleteQuest(MetaQuest.id);
				if (_result != null)
				{
					DropManager.Get.addCommandResult(_result);
					// Drops start from the title's position, then the quest panel and this row
					// refresh.
					DropManager.DropParams metaQuestDropParams = DropManager.Get.getMetaQuestDropParams(questTitle.transform.position);
					DropManager.Get.startDropItems(metaQuestDropParams, _result);
					MapHUD.Get.UpdateQuestPanel();
					UpdateMetaQuestState();
				}
				else
				{
					Debug.LogError("MetaQuest have no bonus! MetaQuestId=" + MetaQuest.id);
				}
				// The Complete branch always ends here.
				return;
			}
			_locationId = PlayerMetaQuest.Get.GetLocationForSearchItem(MetaQuest.id);
		}
		// NORMAL rows have a null MetaQuest, so they count as non-PvP.
		bool isPvp = MetaQuest != null && MetaQuest.isPvp();
		if (_locationId <= 0 && !isPvp)
		{
			InfoWindow.Show(LocalizationStorage.text("info_not_found_item_in_location.title"), LocalizationStorage.text("info_not_found_item_in_location.text"));
			return;
		}
		if (!isPvp)
		{
			// PvP quests never move the map.
			GlobalMap.Get.MoveToLocation(_locationId, true, false, null);
		}
		if (!tutorialStarted)
		{
			CheckShowSmhForPvPMetaQuest();
		}
		playTween.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
		playTween.resetOnPlay = true;
		// Plays tween group 0; OnTweenComplete then plays group 1.
		playTween.tweenGroup = 0;
		playTween.Play(true);
	}

	public void OnTweenComplete()
	{
		playTween.disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;
		playTween.tweenGroup = 1;
		playTween.Play(true);
	}

	public void OnSelect(bool isSelected)
	{
		// Has an effect only on Android TV and toggles the focus animation there.
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			_isSelected = isSelected;
			SelectedAnimation.gameObject.SetActive(_isSelected);
			if (_isSelected)
			{
				ActiveAnimation.Play(SelectedAnimation, "QuestItemAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
			}
		}
	}

	/// <summary>
	/// Runs the click, then on Android TV clears focus and hands selection to the map.
	/// </summary>
	public void OnJoystickClick()
	{
		OnClick();
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			OnSelect(false);
			Input.ResetInputAxes();
			MapHUD.Get.EnableMapSelection();
		}
	}
}
