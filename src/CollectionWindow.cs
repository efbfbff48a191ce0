/*
 * Full-screen collections window: lists sets in a scroll picker grouped into tab sections, tracks
 * one selected set and passes it to the bottom panel and the reward row. Show loads the UI and
 * passes a CollectionsWindowParams; OnShow stores it, registers for collection update and charge
 * events and calls init, which builds the CollectionsController, sets up tabs and selects the
 * starting set. The selected set and the open instance are static, so the bottom panel and slots
 * reach the window through Get; OnHide clears the instance and removes both listeners.
 */
using System.Collections.Generic;
using evbenia;
using player;
using UnityEngine;

public class CollectionWindow : BaseWindow2
{
	public CollectionBottomPanel	bottomPanel;
	public CollectionPicker		scrollPicker;
	public RewardPicker			rewardPicker;
	public CollectionRewardScrollItem	reward1;
	public CollectionRewardScrollItem	reward2;
	public CollectionRewardScrollItem	reward3;
	public CollectionRewardScrollItem	reward4;
	public CollectionTabs			collectionTabs;
	public UILabel				windowTitle;
	public UIButton				searchBtn;
	public UILabel				searchLabel;
	public UILabel				searchBtnLabel;
	public UIInput				searchInput;
	public ChargeAnimator		chargeAnimator;
	public UISprite				closeButton;
	
	private bool				_isNeedToShowArrow;
	private CollectionsController _controller;
	private Dictionary<int, SetTabData> _collectionTabs;
	private CollectionsWindowParams	_collectionWindowParams;

	/// <summary>
	/// Static, so the last selected set survives between openings; UpdateInterface replaces it
	/// unless a set id was passed.
	/// </summary>
	private static SetData		_currentSetData;
	private static CollectionWindow _instance;

	private int _lineLength;

	public static SetData currentSetData { get { return _currentSetData; } }

	public static CollectionWindow Get { get { return _instance; } }
	public int ReciveMetaQuestId { get; private set; }

	public static void Show(int setId = -1, bool withHelp = false, int metaQuestId = -1)
	{
		// Layer 2 and wholeScreen are set before Show so they apply when the window opens.
		CollectionWindow window = BaseWindow2.LoadUI("Collections") as CollectionWindow;
		window.windowParams.layer = 2;
		window.windowParams.wholeScreen = true;
		var cwp = new CollectionsWindowParams();
		cwp.setId = setId;
		cwp.withHelp = withHelp;
		cwp.metaQuestId = metaQuestId;
		window.Show(cwp);
		// The first-charge tutorial check is skipped on Android TV.
		if (!evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			player.PlayerTutorials.Instance.CheckStartTutorialMetaGame(TutorialNumber.FIRST_COLLECTION_CHARGE);
		}
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;
		
		if (userData != null)
		{
			// If userData is not a CollectionsWindowParams, the cast yields null and the next line
			// throws.
			_collectionWindowParams = userData as CollectionsWindowParams;
		}
		else
		{
			_collectionWindowParams = new CollectionsWindowParams();
		}

		_isNeedToShowArrow = _collectionWindowParams.withHelp;

		// Only positive ids select a set; the default -1 leaves the choice to UpdateInterface.
		if (_collectionWindowParams.setId > 0)
		{
			_currentSetData = SetStorage.Get.getSet(_collectionWindowParams.setId);
		}

		ReciveMetaQuestId = _collectionWindowParams.metaQuestId;
		
		EventManager.Get.AddListener(EngineEvent.COLLECTIONS_UPDATE, OnCollectionsUpdate);
		EventManager.Get.AddListener(EngineEvent.COLLECTION_CHARGED, OnCollectionCharged);
		init();
	}

	protected override void OnShowTV()
	{
		base.OnShowTV();
		
		// On TV, focus starts on the close button unless something else was already chosen.
		if (StartSelectedObject == null)
		{
			StartSelectedObject = closeButton.gameObject;
		}
	}
	
	public override void OnHide()
	{
		base.OnHide();
		_instance = null;
		// Listeners are removed after the instance is cleared, so events raised during hiding find
		// Get null.
		Release();
		EventManager.Get.RemoveListener(EngineEvent.COLLECTIONS_UPDATE, OnCollectionsUpdate);
		EventManager.Get.RemoveListener(EngineEvent.COLLECTION_CHARGED, OnCollectionCharged);
		
		if (GlobalMap.Get != null)
		{
			GlobalMap.Get.UpdateAnchorsButtons();
		}
	}
	
	public void OnSearchClick()
	{
		// An empty or null search result returns the picker to section 0 instead of showing an
		// empty list.
		List<List<SetData>> newList = _controller.GetSetSearchData(searchInput.label.text);
		if (newList != null && newList.Count > 0)
		{
			scrollPicker.SetData(newList);	
		}
		else
		{
			SelectSection(0);
		}
	}	

	public void OnCloseClick()
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_clothes");
		Hide();
	}
	
	private void init()
	{
		// Sets per scroll line: 1 on mobile, 2 elsewhere; the controller groups sections with this
		// length.
		_lineLength = evbenia.plugins.DeviceInfo.Get.IsMobile ? 1 : 2;
		_controller = new CollectionsController(_lineLength);
		windowTitle.text = LocalizationStorage.text("collections.collections");
		searchLabel.text = LocalizationStorage.text("collections.collections");
		searchBtnLabel.text = LocalizationStorage.text("collections.search");
		searchInput.label.text = LocalizationStorage.text("collections.search_default_text");
		InitTabs();
		scrollPicker.Init();
		
		// Android TV has no tab setup, so section 0 is loaded into the picker here.
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			SelectSection(0);
		}
		
		UpdateInterface();
		RSNGUITools.SetActive(chargeAnimator.gameObject, false);
		
		if (_isNeedToShowArrow)
		{
			// The help arrow points at the bottom panel's charge button.
			HelperArrow.AddArrow(bottomPanel.chargeButton.gameObject.GetComponent<UIWidget>(), null, null);
		}
	}

	private void InitTabs()
	{
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			return;
		}

		// The first three tab titles come from sections 0 to 2; every tab whose section has no
		// data lines is locked and shows the blocked-tab info instead.
		collectionTabs.tabs[0].tabName.text = _controller.GetSetSectionData(0).title;
		collectionTabs.tabs[1].tabName.text = _controller.GetSetSectionData(1).title;
		collectionTabs.tabs[2].tabName.text = _controller.GetSetSectionData(2).title;

		for (int i = 0; i < collectionTabs.tabs.Length; i++)
		{
			if (_controller.GetSetSectionData(i).dataList.Count <= 0)
			{
				collectionTabs.tabs[i].Lock();
			}
		}
	}

	private void UpdateInterface()
	{
		// A sectionId of 0 or more pushes that tab first, but a set id passed in pushes its own
		// section afterwards.
		if (_collectionWindowParams.sectionId >= 0)
		{
			collectionTabs.PushButton(_collectionWindowParams.sectionId);
		}
		
		int sectionId = 0;
		if (_collectionWindowParams.setId > 0)
		{
			int localSetId = 0;
			// GetSectionBySet returns the section and writes the set's position within it to
			// localSetId, which scrolls the picker there.
			sectionId = _controller.GetSectionBySet(_collectionWindowParams.setId, ref localSetId);
			collectionTabs.PushButton(sectionId);
			scrollPicker.SetPosition(localSetId);
		}
		else
		{
			// Without a set id the first set on the first line of section 0 is chosen, so that
			// section must contain at least one set.
			_currentSetData = _controller.GetSetSectionData(sectionId).dataList[0][0];
		}

		OnSelectCollection(_currentSetData);
	}
	
	private void UnselectItems()
	{
	}

	#region ListenersAction
	
	private void OnCollectionsUpdate(EngineEvent eventsType, EventData parametrs)
	{
		int setId = -1;
		if (parametrs != null)
		{
			// Event data is expected to hold the set id as an int; without data -1 is used and no
			// scroll item is refreshed.
			setId = (int) parametrs.Data;
		}

		UpdateSetView(setId);
	}
	
	private void OnCollectionCharged(EngineEvent eventsType, EventData parametrs)
	{
		int setId = -1;
		if (parametrs != null)
		{
			setId = (int) parametrs.Data;
		}

		// The charge animation plays only for the displayed set, but the notify panel is shown for
		// the displayed set's id in every case.
		if (setId == _currentSetData.id)
		{
			RSNGUITools.SetActive(chargeAnimator.gameObject, true);
			chargeAnimator.Play();	
		}

		CollectionNotifyPanel.Show(_currentSetData.id, true);
	}
	#endregion
	
	/// <summary>
	/// Also called by UpdateInterface at start-up, so opening the window plays the click sound.
	/// </summary>
	public void OnSelectCollection(SetData setData)
	{
		AudioManager.Play("InterfaceAudioButtonClick");
		scrollPicker.SetSelection(setData);
		_currentSetData = setData;
		UpdateAwardList();
		bottomPanel.UpdateData(_currentSetData);
	}
	
	/// <summary>
	/// Refreshes the scroll item for setId when it is positive, then always rebinds the currently
	/// selected set, whatever setId was.
	/// </summary>
	public void UpdateSetView(int setId = -1)
	{
		UpdateScrollItem(setId);
		UpdateAwardList();
		bottomPanel.UpdateData(_currentSetData);
	}
	
	private void UpdateScrollItem(int setId)
	{
		if (setId > 0)
		{
			scrollPicker.UpdateItem(setId);
		}
	}

	private void UpdateAwardList()
	{
		// Slots are shown per bonus item by index; reward2 to reward4 are hidden first, so a bonus
		// with two items leaves reward3 and reward4 hidden. When the bonus lookup returns null the
		// slots keep what they showed before.
		BonusData bd = BonusesStorage.Get.getBonus(_currentSetData.bonusId);
		if (bd != null)
		{
			RSNGUITools.SetActive(reward2.gameObject, false);
			RSNGUITools.SetActive(reward2.gameObject, false);
			RSNGUITools.SetActive(reward3.gameObject, false);
			RSNGUITools.SetActive(reward4.gameObject, false);
			
			if (bd.items.Count == 1)
			{
				RSNGUITools.SetActive(reward2.gameObject, false);
				RSNGUITools.SetActive(reward3.gameObject, false);
				RSNGUITools.SetActive(reward4.gameObject, false);
			}
			if (bd.items.Count == 2)
			{
				RSNGUITools.SetActive(reward3.gameObject, false);
				RSNGUITools.SetActive(reward4.gameObject, false);
			}

			if (bd.items.Count > 0)
			{
				if (bd.items[0] != null)
				{
					RSNGUITools.SetActive(reward1.gameObject, true);
					reward1.UpdateData(bd.items[0]);
				}
				else
				{
					RSNGUITools.SetActive(reward1.gameObject, false);
				}
			}
			
			if (bd.items.Count > 1)
			{
				if (bd.items[1] != null)
				{
					RSNGUITools.SetActive(reward2.gameObject, true);
					reward2.UpdateData(bd.items[1]);
				}
				else
				{
					RSNGUITools.SetActive(reward2.gameObject, false);
				}
			}

			if (bd.items.Count > 2)
			{
				if (bd.items[2] != null)
				{
					RSNGUITools.SetActive(reward3.gameObject, true);
					reward3.UpdateData(bd.items[2]);
				}
				else
				{
					RSNGUITools.SetActive(reward4.gameObject, false);
				}
			}
			
			if (bd.items.Count > 3)
			{
				if (bd.items[3] != null)
				{
					RSNGUITools.SetActive(reward4.gameObject, true);
					reward4.UpdateData(bd.items[3]);
				}
				else
				{
					RSNGUITools.SetActive(reward4.gameObject, false);
				}
			}
		}
	}

	#region Table Button Actions
	private void SelectSection(int section)
	{
		AudioManager.Play("InterfaceAudioTabClick");
		SetTabData localData = _controller.GetSetSectionData(section);
		if (localData != null)
		{
			scrollPicker.SetData(localData.dataList);
		}
	}

	/// <summary>
	/// Splits all sets into lines of _lineLength; for example 5 sets with length 2 give ceil(2.5)=3
	/// lines covering indices 0–1, 2–3 and 4.
	/// </summary>
	private List<List<SetData>> getScrollerData()
	{
		_lineLength = evbenia.plugins.DeviceInfo.Get.IsMobile ? 1 : 2;
		List<List<SetData>> data = new List<List<SetData>>();
		List<SetData> list = SetStorage.Get.getSetsList();

		int totalLines = Mathf.CeilToInt(list.Count/(float)_lineLength);
		int prev = 0;
		for (int i = 0; i < totalLines; i++)
		{
			int end = (prev + _lineLength < list.Count) ? prev + _lineLength : list.Count;
			List<SetData> l = list.GetRange(prev, end - prev);
			data.Add(l);
			prev = end;
		}

		return data;
	}

	public UIRect GetRectForCloseButton()
	{
		// Looks up the fixed hierarchy Window/CloseButton under this object and returns its sprite
		// as a UIRect.
		GameObject window = this.gameObject.transform.FindChild("Window").gameObject;
		GameObject closeButton = window.transform.FindChild("CloseButton").gameObject;
		UISprite sprite = closeButton.GetComponent<UISprite>();
		return sprite;
	}
	#endregion	

	public int GetCurrentSetId()
	{
		// Returns -1 when no set has been selected yet.
		if (_currentSetData == null)
			return -1;
		return _currentSetData.id;
	}

	/// <summary>
	/// The three tab handlers map tabs one to three onto sections 0 to 2.
	/// </summary>
	public void tabAction1()
	{
		SelectSection(0);
	}
	
	public void tabAction2()
	{
		SelectSection(1);
	}
	
	public void tabAction3()
	{
		SelectSection(2);
	}

	public void ShowBlockedTabInfo()
	{
		InfoWindow.Show(new InfoWindowParameters("locked_tab"));
	}

	public override void ActivateGamePad(bool activate)
	{
		base.ActivateGamePad(activate);
	}
}
