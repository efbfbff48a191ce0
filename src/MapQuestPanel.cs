/*
 * Builds a vertical scroll list of active meta quests from PlayerMetaQuest, one cloned
 * MapQuestScrollElement per quest, at Start and on each TUTORIAL_SMH_UPDATE event. Start records
 * the scroll view's position and clip offset, and ResetScroll restores them after each rebuild.
 * For joystick navigation, OnStartSelection selects the first child and enables Update, which
 * steps up or down at most once per 0.3 seconds of real time. Moving up past the first item, or
 * pressing the stop button, returns focus to MapHUD. isEnabled tells other widgets whether the
 * list has items.
 */
using System.Collections.Generic;
using UnityEngine;
using player;

public class MapQuestPanel : MonoBehaviour
{
	private const float deltaTime = 0.3f;
	public UIWidget scrollElement;
	public UIGrid grid;
	public UIScrollView scrollView;
	public UISprite upScroll;
	public UISprite downScroll;
	private bool _isEnabled;
	private Vector3 _scrollViewDefaultPosition;
	private Vector2 _scrollPanelDefaultOffset;
	/// <summary>
	/// Same order as the grid children, so a list index matches the child index.
	/// </summary>
	private List<MapQuestScrollElement> _activeMetaQuestElements = new List<MapQuestScrollElement>();

	private float axisValue;

	private float time;

	private float nextTime;

	private bool isJoystickEnable;

	[HideInInspector]
	public bool isEnabled
	{
		get
		{
			return _isEnabled;
		}
	}

	private MapQuestScrollElement _selectedItem { get; set; }

	private int _indexSelected { get; set; }

	private void Start()
	{
		evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.TUTORIAL_SMH_UPDATE, OnEvent);
		// scrollElement is the template for the clones and stays hidden itself.
		RSNGUITools.SetActive(scrollElement.gameObject, false);
		// Captured before the first rebuild because ResetScroll restores these values.
		_scrollPanelDefaultOffset = scrollView.panel.clipOffset;
		_scrollViewDefaultPosition = scrollView.transform.localPosition;
		UpdateScrollElements();
	}

	private void OnDestroy()
	{
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.TUTORIAL_SMH_UPDATE, OnEvent);
	}

	public void OnEvent(evbenia.EngineEvent gameEvent, evbenia.EventData data)
	{
		if (gameEvent == evbenia.EngineEvent.TUTORIAL_SMH_UPDATE)
		{
			UpdateScrollElements();
		}
	}

	public void UpdateScrollElements()
	{
		while (grid.transform.childCount > 0)
		{
			Transform child = grid.transform.GetChild(0);
			// Destroy is deferred to the end of the frame, so the child is detached first.
			// Otherwise childCount would not drop and this loop would not end.
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
		_activeMetaQuestElements.Clear();
		List<MetaQuestData> activeQuestsSorted = PlayerMetaQuest.Get.GetActiveQuestsSorted();
		// Hidden while being filled and shown again after the scroll reset.
		RSNGUITools.SetActive(scrollView.gameObject, false);
		for (int i = 0; i < activeQuestsSorted.Count; i++)
		{
			GameObject item = NGUITools.AddChild(grid.gameObject, scrollElement.gameObject);
			MapQuestScrollElement element = item.GetComponent<MapQuestScrollElement>();
			item.name = i.ToString();
			element.SetMetaQuestData(activeQuestsSorted[i]);
			RSNGUITools.SetActive(item, true);
			_activeMetaQuestElements.Add(element);
		}
		int minCountForScroll = 2;
		// With fewer than 2 quests, the arrows are hidden and dragging is off.
		bool canScroll = activeQuestsSorted.Count >= minCountForScroll;
		RSNGUITools.SetActive(upScroll.gameObject, canScroll);
		RSNGUITools.SetActive(downScroll.gameObject, canScroll);
		scrollView.dragEnabled = canScroll;
		ResetScroll();
		RSNGUITools.SetActive(scrollView.gameObject, true);
		player.PlayerTutorials.Instance.CheckStartTutorialMetaGame(player.TutorialNumber.TAKE_PLAYER_SHIELD, false);
		// The REDUCE_CHANCE_DROP_ITEM tutorial is not checked on Android TV.
		if (!evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			player.PlayerTutorials.Instance.CheckStartTutorialMetaGame(player.TutorialNumber.REDUCE_CHANCE_DROP_ITEM, false);
		}
		_isEnabled = grid.transform.childCount > 0;
	}

	private void ResetScroll()
	{
		if (scrollView.panel == null)
		{
			return;
		}
		scrollView.transform.localPosition = _scrollViewDefaultPosition;
		scrollView.panel.clipOffset = _scrollPanelDefaultOffset;
		grid.Reposition();
	}

	/// <summary>
	/// Finds the element for metaQuestId, scrolls by 0.9 cell heights per index and returns its
	/// tutorTarget, or null if there is no match. Example: cellHeight 100 at index 3 moves 270. The
	/// move is relative, so repeated calls add up.
	/// </summary>
	public UIRect GetMetaQuestRectAndMoveScroll(int metaQuestId)
	{
		if (_activeMetaQuestElements == null)
		{
			return null;
		}
		for (int i = 0; i < _activeMetaQuestElements.Count; i++)
		{
			MapQuestScrollElement mapQuestScrollElement = _activeMetaQuestElements[i];
			if (mapQuestScrollElement.MetaQuest.id == metaQuestId)
			{
				float offset = grid.cellHeight * 0.9f * (float)i;
				scrollView.MoveRelative(new Vector3(0f, offset, 0f));
				return mapQuestScrollElement.tutorTarget;
			}
		}
		return null;
	}

	public void OnSelect(bool selected)
	{
		if (selected)
		{
			OnStartSelection();
		}
	}

	public void OnStartSelection()
	{
		if (grid.transform.childCount <= 0)
		{
			return;
		}
		// Delays the first navigation step by 0.3 seconds.
		nextTime = RealTime.time + 0.3f;
		SelectItem(0);
		isJoystickEnable = true;
	}

	/// <summary>
	/// Expects an item to have been selected by an earlier SelectItem.
	/// </summary>
	public void OnStopSelection()
	{
		_selectedItem.OnSelect(false);
		isJoystickEnable = false;
		MapHUD.Get.EnableQuestSelection();
	}

	private void Update()
	{
		if (!isJoystickEnable)
		{
			return;
		}
		axisValue = Input.GetAxis("Vertical");
		if (Input.GetKey(KeyCode.Joystick1Button1))
		{
			OnStopSelection();
		}
		time = RealTime.time;
		// Throttles steps to one per 0.3 seconds while the axis is held.
		if (nextTime > time)
		{
			return;
		}
		nextTime = time + 0.3f;
		// A positive axis value moves up and a negative one moves down; values within ±0.5 do
		// nothing.
		if ((double)axisValue > 0.5)
		{
			NavigateUp();
		}
		else if ((double)axisValue < -0.5)
		{
			NavigateDown();
		}
	}

	private void NavigateDown()
	{
		// Stops at the last child instead of wrapping.
		if (_indexSelected >= grid.transform.childCount - 1)
		{
			return;
		}
		SelectItem(_indexSelected + 1);
		ScrollDown();
	}

	private void ScrollDown()
	{
		// Scrolls only when RestrictWithinBounds made no correction. The step is the background
		// height scaled by 0.001, negated for downward movement.
		if (!scrollView.RestrictWithinBounds(true))
		{
			scrollView.Scroll((0f - _selectedItem.background.height) * 0.001f);
		}
	}

	private void NavigateUp()
	{
		// Moving up from the first item leaves the list.
		if (_indexSelected <= 0)
		{
			OnStopSelection();
			return;
		}
		SelectItem(_indexSelected - 1);
		ScrollUp();
	}

	private void ScrollUp()
	{
		if (!scrollView.RestrictWithinBounds(true))
		{
			scrollView.Scroll(_selectedItem.background.height * 0.001f);
		}
	}

	private void SelectItem(int index)
	{
		_indexSelected = index;
		// The index is stored even when it is out of range; in that case the previous item stays
		// selected.
		if (grid.transform.childCount - 1 < _indexSelected)
		{
			return;
		}
		if (_selectedItem != null)
		{
			_selectedItem.OnSelect(false);
		}
		_selectedItem = grid.transform.GetChild(_indexSelected).GetComponent<MapQuestScrollElement>();
		// Setting NGUI's selected object sends OnSelect to the new item.
		UICamera.selectedObject = _selectedItem.gameObject;
	}
}
