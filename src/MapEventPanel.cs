/*
 * Rebuilds a scrollable list of the player's available discounts at start and on each
 * DISCOUNT_UPDATE event. Each rebuild destroys the grid's old children, clones the hidden template
 * element once per discount, fills it in, and then shows the scroll arrows and enables dragging
 * only when the count exceeds a limit of 2, or 1 on mobile. The panel and scroll view stay hidden
 * during the rebuild and are shown again after the scroll is reset.
 */
using evbenia;
using evbenia.plugins;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapEventPanel : MonoBehaviour
{
	public UIWidget scrollElement;

	public UIGrid eventsGrid;

	public UIScrollView scrollView;

	public UISprite upScroll;

	public UISprite downScroll;

	private Vector3 _scrollViewDefaultPosition;

	private Vector2 _scrollPanelDefaultOffset;

	private int maxScrollCnt = 2;

	private void Start()
	{
		EventManager.Get.AddListener(EngineEvent.DISCOUNT_UPDATE, OnEvent);
		// The template stays inactive, and only its clones are switched on one by one.
		RSNGUITools.SetActive(scrollElement.gameObject, false);
		if (DeviceInfo.Get.IsMobile)
		{
			maxScrollCnt = 1;
		}
		UpdateScrollElements();
	}

	private void OnDestroy()
	{
		EventManager.Get.RemoveListener(EngineEvent.DISCOUNT_UPDATE, OnEvent);
	}

	public void OnEvent(EngineEvent gameEvent, EventData data)
	{
		switch (gameEvent)
		{
		case EngineEvent.DISCOUNT_UPDATE:
			UpdateScrollElements();
			break;
		}
	}

	private void UpdateScrollElements()
	{
		// Destroy is deferred to the end of the frame, so each child is unparented first;
		// otherwise childCount would never drop and the loop would not end.
		while (eventsGrid.transform.childCount > 0)
		{
			Transform child = eventsGrid.transform.GetChild(0);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
		List<UserDiscountData> allAvailibleDiscounts = PlayerDiscounts.GetAllAvailibleDiscounts();
		RSNGUITools.SetActive(base.gameObject, false);
		RSNGUITools.SetActive(scrollView.gameObject, false);
		for (int i = 0; i < allAvailibleDiscounts.Count; i++)
		{
			UserDiscountData userDiscountData = allAvailibleDiscounts[i];
			DiscountData discountById = DiscountStorage.Get.GetDiscountById(userDiscountData.DiscountId);
			// Icon and timer data are set on the clone before its Start runs, which is where the
			// element reads them.
			GameObject gameObject = NGUITools.AddChild(eventsGrid.gameObject, scrollElement.gameObject);
			MapEventScrollElement component = gameObject.GetComponent<MapEventScrollElement>();
			component.endTime = userDiscountData.GetTimeEnd();
			component.discount = userDiscountData;
			component.Setup();
			if (discountById != null)
			{
				component.icon = discountById.IconWithPath;
			}
			// Zero-padded names such as index 7 giving "007" keep alphabetical order equal to list
			// order for up to 1000 entries.
			gameObject.name = $"{i:000}";
			RSNGUITools.SetActive(gameObject, true);
		}
		// For example, 2 discounts on desktop is not more than 2, so the arrows are hidden; on
		// mobile the limit is 1, so they are shown.
		bool flag = allAvailibleDiscounts.Count > maxScrollCnt;
		RSNGUITools.SetActive(upScroll.gameObject, flag);
		RSNGUITools.SetActive(downScroll.gameObject, flag);
		scrollView.dragEnabled = flag;
		ResetScroll();
		RSNGUITools.SetActive(scrollView.gameObject, true);
		RSNGUITools.SetActive(base.gameObject, true);
	}

	/// <summary>
	/// Puts the view and clip offset back to the stored fields, then lays out the new children.
	/// </summary>
	private void ResetScroll()
	{
		scrollView.transform.localPosition = _scrollViewDefaultPosition;
		scrollView.panel.clipOffset = _scrollPanelDefaultOffset;
		eventsGrid.Reposition();
	}
}
