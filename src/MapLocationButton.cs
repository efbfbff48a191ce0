/*
 * Drives one location's button on the global map. Setup reads whether the location is open and
 * which quest it forces, shows the minimum level and either a plain or a paid enter label, and
 * enables the button; UpdateState simply reruns Setup. Clicking an opened location opens an entry
 * window for its quest, while clicking a locked one offers a real-currency purchase whose callback
 * refreshes the button and clicks again. _isEnabled, _isBtnEnterEnabled and _isVisible together
 * decide whether clicks act and whether the button is interactive.
 */
using System;
using System.Collections;
using evbenia;
using player;
using System.Collections.Generic;
using UnityEngine;

public class MapLocationButton : MonoBehaviour
{
	public UIWidget container;
	public UILabel locationTitleLabel;

	public UIWidget locationMinLevel;
	public UILabel locationMinLevelLabel;

	public UIButton btnEnter;
	public UILabel btnEnterLabel;
	public UILabel btnEnterPayLabel;
	public UILabel btnEnterPayPrice;

	public UIWidget selection;

	private LocationData _locationData;
	private QuestData _questData;
	private int _locationLevel;

	/// <summary>
	/// Set through SetEnabled; blocks clicks without changing how the button looks.
	/// </summary>
	private bool _isEnabled = true;
	/// <summary>
	/// Last enabled value chosen by Setup, kept so SetVisible can restore it.
	/// </summary>
	private bool _isBtnEnterEnabled;
	private bool _isVisible = true;
	private State _state;

	private enum State
	{
		Opened,
		Locked
	}

	private enum BtnEnterState
	{
		Enter,
		PayEnter
	}

	public bool Locked
	{
		get { return _state == State.Locked; }
	}

	public bool CantUnlock
	{
		get 
		{
			// With no location data the location counts as impossible to unlock.
			if (_locationData == null)
			{
				return true;
			}
			return !_locationData.IsOpened() && !_locationData.IsCanUnlockByReal();
		}
	}
	
	public LocationData LocationData
	{
		get { return _locationData; }
	}

	public QuestData QuestData
	{
		get { return _questData; }
	}

	public bool IsStory
	{
		get { return _questData != null? _questData.type == (int)QuestType.Story : false; }
	}

	public bool IsVisible
	{
		get { return _isVisible; }
	}

	private void Awake()
	{
		btnEnterLabel.text = LocalizationStorage.text("global_map.btn_enter.label");
		btnEnterPayLabel.text = LocalizationStorage.text("global_map.btn_pay_enter.label");
	}

	public void Setup(LocationData location)
	{
		_locationData = location;

		bool locked = !_locationData.IsOpened();
		// First becomes the level id passed to the entry windows; Second is the quest id looked up
		// in QuestsStorage.
		Pair<int, int> locationQuestPair = player.PlayerQuest.Instance.GetForcingQuestData(_locationData.id);
		_locationLevel = locationQuestPair.First;
		_questData = QuestsStorage.Get.getQuest(locationQuestPair.Second);

		locationTitleLabel.text = _locationData.title;

		// A locked location that can be bought shows the pay label with an enabled button;
		// otherwise the plain label is shown with the button disabled.
		if (locked)
		{
			locationMinLevel.alpha = 1f; 
			locationMinLevelLabel.text = _locationData.levelMin.ToString();
			
			if (_locationData.IsCanUnlockByReal())
			{
				SetBtnEnterState(BtnEnterState.PayEnter, true);
			}
			else
			{
				SetBtnEnterState(BtnEnterState.Enter, false);
			}

			_state = State.Locked;
		}
		else
		{ 
			locationMinLevel.alpha = 0f;
			SetBtnEnterState(BtnEnterState.Enter, true);
			_state = State.Opened;
		}
	}

	public void UpdateState()
	{
		Setup(_locationData);
	}

	/// <summary>
	/// Swaps the two label alphas; only PayEnter writes the price text.
	/// </summary>
	private void SetBtnEnterState(BtnEnterState state, bool enabled)
	{
		if (state == BtnEnterState.Enter)
		{
			btnEnterLabel.alpha = 1f;
			btnEnterPayLabel.alpha = 0f;
		}
		else
		{
			btnEnterLabel.alpha = 0f;
			btnEnterPayLabel.alpha = 1f;
			btnEnterPayPrice.text = _locationData.openPrice.ToString();
		}
		_isBtnEnterEnabled = enabled;
		btnEnter.isEnabled = enabled;
	}

	public void SetTitleBtnEnterPosition(Vector2 titleGlobalPos, Vector2 btnEnterGlobalPos)
	{
		locationTitleLabel.transform.position = new Vector3(titleGlobalPos.x, titleGlobalPos.y, locationTitleLabel.transform.position.z);
		btnEnter.transform.position = new Vector3(btnEnterGlobalPos.x, btnEnterGlobalPos.y, btnEnter.transform.position.z);
	}

	private void ShowEnterLocationWindow()
	{
		// Quest 659 goes straight to LoadLevelWindow with room abilities for the player's level
		// and no pvp info; any other quest opens EnterLocationHUD with the location's open
		// conditions.
		if(_questData.id == 659)
		{
			LoadLevelWindowInfo questInfo = new LoadLevelWindowInfo();
			questInfo.levelId = _locationLevel;
			questInfo.questId = _questData.id;
			questInfo.locationId = _locationData.id;
			questInfo.roomAbilities = RoomAbilitiesStorage.Get.GetRoomAbilities(_locationData.id, Player.Get.GetUserLevel());
			questInfo.pvpInfo = null;

			LoadLevelWindow.ShowWindow(questInfo);

		}
		else
		{
			var conditions = player.PlayerLocation.instance.GetConditionForOpenLocation(_locationData.id);
			EnterLocationHUD.Show(_questData.id, _locationData.id, _locationLevel, conditions);
		}
	}

	public void OnBtnEnterClick()
	{
		// The tutorial block is checked before the enable flags, so it silences clicks even on
		// enabled buttons.
		if (ScreenManager.Get.tutorial.BlockLocationEnter() == true)
			return;

		if (!_isEnabled || !_isBtnEnterEnabled)
		{
			return;
		}

		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_room");

		AudioManager.Play("InterfaceAudioLocationClick");

		if (_state == State.Locked)
		{
			int artikulId = GetNeedArtikulForLocation(_locationData);
			// 0 means no usable requirement was found, so no purchase is offered.
			if (artikulId != 0)
			{
				// OnLocationUnlocked is passed as the purchase callback.
				BuyCommand buyCommand = new BuyCommand(TypeCostResource.Real, _locationData.openPrice, BuyPolicy.NeedPolicy(), OnLocationUnlocked);
				InfoWindowParameters.unlockLocationForRealParameters.buyCommand = buyCommand;
				InfoWindowParameters.unlockLocationForRealParameters.value1 = _locationData.id;
				InfoWindowParameters.unlockLocationForRealParameters.value2 = artikulId;
				
				InfoWindow.Show(InfoWindowParameters.unlockLocationForRealParameters);
			}
			else
			{
				Debug.LogError("need artikul is 0 for unlock location " + _locationData.id);
			}
		}
		else
		{
			if (_questData != null)
			{
				ShowEnterLocationWindow();
			}
			else
			{
				Debug.LogError("_questData is null for location " + _locationData.id);
			}
		}
	}

	private int GetNeedArtikulForLocation(LocationData locationData)
	{
		SubStorage<LocationNeedsData> locationNeeds = locationData.locationNeedsData;
		// Exactly one need entry is accepted; zero or several log a warning and yield 0.
		if (locationNeeds.Count != 1)
		{
			Debug.LogWarning("locationNeeds.Count = " + locationNeeds.Count);
			return 0;
		}

		return Convert.ToInt32(locationNeeds[0].value1);
	}

	private void OnLocationUnlocked(BuyCommand command)
	{
		StartCoroutine(OnLocationUnlockedCoroutine());
	}

	/// <summary>
	/// Waits a frame, refreshes from location data, waits two more frames, then repeats the click,
	/// which takes the opened branch if the location now reports opened.
	/// </summary>
	private IEnumerator OnLocationUnlockedCoroutine()
	{
		yield return null;
		UpdateState();
		yield return null;
		yield return null;
		OnBtnEnterClick();
	 }

	public void SetEnabled(bool enabled)
	{
		_isEnabled = enabled;
	}

	public void SetVisible(bool visible)
	{
		container.alpha = visible? 1f : 0f;
		// A hidden button is always disabled; showing it restores Setup's enabled value.
		btnEnter.isEnabled = visible && _isBtnEnterEnabled;
		_isVisible = visible;
	}
}
