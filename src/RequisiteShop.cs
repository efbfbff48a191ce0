/*
 * Shows a purchase window for the missing artikuls of one set (collection). The set id passed to
 * Show becomes dataValue, and the set's need list becomes a parallel list of artikuls. One store
 * item per need is laid out, centred among placeholder cells in a grid. The total price of all
 * shortfalls decides which bottom button appears: buy all (with or without charging the
 * collection) or charge only. Buying all runs one multi-artikul buy command for the missing
 * counts, then charges the collection and closes the window; between OnShow and OnHide the window
 * is reachable through the static Get and listens for inventory changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using evbenia;
using evbenia.plugins;
using player;

public class RequisiteShop : BaseWindow2
{
	public UILabel header;
	public UILabel feedLabel;
	public UILabel collectionTitle;
	public UITexture colletionTexture;
	public UIGrid itemsGrid;
	public UIScrollView itemsScroller;
	public UIWidget buyAllAndChangeButtonObject;
	public UILabel buyAll;
	public UIWidget changeButtonObject;
	public UILabel changeButtonLabel;

	/// <summary>
	/// Invoked from onBuyUpdate; after a buy-all, OnBuyAllOk passes null. Assigned by Show.
	/// </summary>
	[HideInInspector] public Action<ArtikulData> onBuySuccess;

	public GameObject storeItem;
	public GameObject fakeItem;

	/// <summary>
	/// Id of the shown set, taken from the userData given to OnShow and also used to charge the
	/// collection.
	/// </summary>
	private int dataValue;
	private ArtikulBuyCommand _buyCommand;
	/// <summary>
	/// Artikuls in the same order as _needs, so index i of both lists describes the same
	/// requirement.
	/// </summary>
	private List<ArtikulData> list;
	private List<GameObject> placeHoldersList;
	private List<SetNeedData> _needs;
	/// <summary>
	/// Holds StoreItem components on desktop or StoreItemMobile on mobile, in need order.
	/// </summary>
	private List<UnityEngine.Object> itemsList;

	/// <summary>
	/// Price of everything still missing, as computed by updateSumm; zero or below means nothing
	/// needs buying.
	/// </summary>
	private int sumPriceOfArtikuls;
	private bool _scrollViewOffsetUpdated;
	private int _itemCount;

	/// <summary>
	/// Set in OnShow and cleared in OnHide, so Get returns null while no window is shown.
	/// </summary>
	private static RequisiteShop _instance;
	private SetData _setData;

	#region MONOBEH
	public static RequisiteShop Get
	{
		get { return _instance; }
	}

	public override void OnShow (object userData)
	{
		_instance = this;

		// userData must be a boxed int set id; Show passes set_id.
		dataValue = (int)userData;

		header.text = LocalizationStorage.text ("collection.buy_requisits");
		feedLabel.text = LocalizationStorage.text ("collection.requisits_text");

		_setData = SetStorage.Get.getSet (dataValue);

		colletionTexture.mainTexture = _setData.IconTexture;
		// The bracketed colour tags tint the collection label with its opening quote, and the
		// closing quote, leaving the set title itself untinted.
		collectionTitle.text = string.Format ("[9bc33c]{0}\"[-] {1} [9bc33c]\"[-] ", LocalizationStorage.text ("collections.collection"), _setData.title);

		// Order matters: fillLists builds list and _needs, which initSroller and updateSumm both
		// index.
		fillLists (_setData);

		initSroller ();

		updateSumm ();

		PlayerShop.ShopSessionFirstBuing = true;

		base.OnShow (userData);

		EventManager.Get.AddListener (EngineEvent.PLAYER_INVENTORY_CHANGED, OnInventoryUpdate); 
	}

	protected override void OnShowTV ()
	{
		base.OnShowTV ();

		// Both checks run, so if both buttons were active the buy-all button would win;
		// updateButtons never leaves both active.
		if (changeButtonObject.gameObject.activeInHierarchy) {
			UICamera.selectedObject = changeButtonObject.GetComponentInChildren<UIButton> ().gameObject;
		}

		if (buyAllAndChangeButtonObject.gameObject.activeInHierarchy) {
			UICamera.selectedObject = buyAllAndChangeButtonObject.GetComponentInChildren<UIButton> ().gameObject;
		}
	}

	public static void Show (int set_id, Action<ArtikulData> buyOk = null, WindowLayer2 layer = WindowLayer2.Top)
	{
		// A call while a window is already shown is ignored, including its buyOk callback.
		if (_instance == null || !_instance.isShown) {
			RequisiteShop requisiteShop = LoadUI ("RequisiteShop") as RequisiteShop;

			requisiteShop.onBuySuccess = buyOk;

			requisiteShop.windowParams.layer = (int)layer;
			((BaseWindow2)requisiteShop).Show (set_id);
		}
	}
	#endregion

	#region ACTIONS
	public void ChangeCollectionNow ()
	{
		PlayerCollections.Get.ChargeCollection (dataValue);
		StartCoroutine (hideWindow ());
	}

	public void BuyAllAndCharge ()
	{
		// For a set that is not collected, CheckSetCollected shows an info window and the method
		// stops here; the purchase starts only when the confirmation window calls onBuyConfirmed.
		if (!CheckSetCollected ()) {
			return;
		}

		// The callback is stored on a shared parameters object, so each call overwrites it.
		InfoWindowParameters.buyingPackOfItemsWindowParameters.callBack = onBuyConfirmed;
		InfoWindow.Show (InfoWindowParameters.buyingPackOfItemsWindowParameters);
	}
	#endregion

	#region INFORMATION & CALLBACKS
	public override void OnHide ()
	{
		EventManager.Get.RemoveListener (EngineEvent.PLAYER_INVENTORY_CHANGED, OnInventoryUpdate);

		base.OnHide ();

		_instance = null;

		Release ();
	}

	/// <summary>
	/// Returns false without showing any window when no set is loaded.
	/// </summary>
	private bool CheckSetCollected ()
	{
		bool isCollection = false;

		if (_setData != null) {
			isCollection = PlayerCollections.Get.IsCollected (_setData.id);

			if (!isCollection) {
				InfoWindowParameters.setNeedCollectParameters.value1 = _setData.id;
				InfoWindow.Show (InfoWindowParameters.setNeedCollectParameters);
			}
		}

		return isCollection;
	}

	/// <summary>
	/// Buys only the shortfall of each need: a need of 3 with 1 owned adds 2, an artikul not in the
	/// inventory adds its full need, and a fully owned one adds 0. OnBuyAllOk runs as the command's
	/// callback.
	/// </summary>
	private void onBuyConfirmed (object obj)
	{
		_buyCommand = new ArtikulBuyCommand (BuyPolicy.MiniStoreMultiPolicy (), OnBuyAllOk);

		for (int i = 0; i < list.Count; i++) {
			int buyCount = 0;
			UserArtikulData item = PlayerInventory.Get.Artikul (list [i].id);

			if (item == null){
				buyCount = _needs [i].value2;
			}else {
				if (item.cnt < _needs [i].value2) {
					buyCount = _needs [i].value2 - item.cnt;
				}
			}

			_buyCommand.AddArtikul (list [i].id, buyCount);
		}

		_buyCommand.Run ();
	}

	private void OnBuyAllOk (BuyCommand buyCommand)
	{
		// Refreshes the item views; then onBuyUpdate recomputes the total and calls onBuySuccess
		// with null before the collection is charged.
		for (int i = 0; i < itemsList.Count - 1; i++) {
			if (DeviceInfo.Get.IsMobile) {
				(itemsList [i] as StoreItemMobile).UpdateItem ();
			} else {
				(itemsList [i] as StoreItem).UpdateItem ();
			}
		}

		onBuyUpdate (null);

		PlayerCollections.Get.ChargeCollection (dataValue);
		StartCoroutine (hideWindow ());
	}

	/// <summary>
	/// Defers Hide by one frame.
	/// </summary>
	private IEnumerator hideWindow ()
	{
		yield return null;

		Hide ();
	}
	#endregion

	#region SCROLLVIEW
	/// <summary>
	/// value1 of each need is read as the artikul id and value2 as its required count.
	/// </summary>
	private void fillLists (SetData set)
	{
		_needs = set.setNeedDataList;
		list = new List<ArtikulData> ();
		placeHoldersList = new List<GameObject> ();

		for (int i = 0; i < _needs.Count; i++) {
			ArtikulData artikul = ArtikulsStorage.Get.artikul (_needs [i].value1);
			list.Add (artikul);
		}

		itemsList = new List<UnityEngine.Object>();
	}

	private void initSroller ()
	{
		GameObject ip = null;

		// Placeholder count matches the parity of the item count so the offset below is a whole
		// number. With more than 5 items, there is one placeholder per item.
		int dividentItemCount = Math.Max (list.Count, list.Count % 2 == 0 ? 4 : 5);
		int i = 0;

		for (i = 0; i < dividentItemCount; i++) {
			ip = NGUITools.AddChild (itemsGrid.gameObject, fakeItem);
			ip.name = string.Format ("{0:000}", i);

			placeHoldersList.Add (ip);
			RSNGUITools.SetActive (ip, true);
		}

		// Items start after half of the spare placeholders, which centres them: 3 items use 5
		// placeholders and fill 1 to 3, 2 items use 4 and fill 1 and 2, and 6 items use 6 and
		// start at 0.
		float addCnt = (((dividentItemCount - list.Count)) * 0.5f);
		int ic = Convert.ToInt32 (addCnt);

		for (i = 0; i < list.Count; i++) {
			// Each store item is parented under a placeholder, so the grid lays out the
			// placeholders and the items follow them.
			ip = NGUITools.AddChild (placeHoldersList [ic], storeItem);

			if (DeviceInfo.Get.IsMobile) {
				StoreItemMobile item = ip.GetComponent<StoreItemMobile> ();

				item.needData = _needs [i];
				item.setData = _setData;
				item.Setup (list [i], true, onBuyUpdate, null);

				itemsList.Add (item);
			} else {
				StoreItem item = ip.GetComponent<StoreItem> ();

				item.needData = _needs [i];
				item.setData = _setData;
				item.Setup (list [i], true, onBuyUpdate, null);

				itemsList.Add (item);
			}
				
			ip.name = string.Format ("{0:000}", i);
			RSNGUITools.SetActive (ip, true);

			ic = ic + 1;
		}

		// Passes the placeholder count, not the item count, because the placeholders set the
		// grid's width.
		UpdateScrollViewOffset (dividentItemCount, itemsScroller, itemsGrid);
	}
	#endregion

	#region BUTTONS_CALC
	private void onBuyUpdate (ArtikulData ad)
	{
		updateSumm ();

		if (onBuySuccess != null) {
			onBuySuccess (ad);
		}
	}

	/// <summary>
	/// Adds price times shortfall for each need: a need of 4 with 1 owned at price 10 adds 30, and
	/// owning enough adds nothing.
	/// </summary>
	private void updateSumm ()
	{
		sumPriceOfArtikuls = 0;

		for (int i = 0; i < list.Count; i++) {
			int artCount = PlayerInventory.Get.ItemCount (list [i].id);
			int needCount = _needs [i].value2;

			if (artCount < needCount) {
				sumPriceOfArtikuls = sumPriceOfArtikuls + (needCount - artCount) * list [i].price;
			}
		}

		updateButtons ();
	}

	/// <summary>
	/// Four outcomes: chargeable with nothing to pay shows only the collect button; chargeable with
	/// a shortfall shows buy-all-and-change with the total; not chargeable with a shortfall shows
	/// buy all; otherwise both buttons are hidden.
	/// </summary>
	private void updateButtons ()
	{
		if (PlayerCollections.Get.IsChargable (dataValue)) {
			if (sumPriceOfArtikuls <= 0) {
				RSNGUITools.SetActive (buyAllAndChangeButtonObject.gameObject, false);
				RSNGUITools.SetActive (changeButtonObject.gameObject, true);
				changeButtonLabel.text = LocalizationStorage.text ("collections.collect");

				SetBottomButtonSelectable (changeButtonObject.gameObject);
			} else {
				buyAll.text = string.Format ("{0} {1} ", LocalizationStorage.text ("button.buy.allandchange"), sumPriceOfArtikuls);
				RSNGUITools.SetActive (buyAllAndChangeButtonObject.gameObject, true);
				RSNGUITools.SetActive (changeButtonObject.gameObject, false);

				SetBottomButtonSelectable (buyAllAndChangeButtonObject.gameObject);
			}
		} else {
			if (sumPriceOfArtikuls > 0) {

				buyAll.text = string.Format ("{0} {1}", LocalizationStorage.text ("button.buy.all"), sumPriceOfArtikuls);
				RSNGUITools.SetActive (buyAllAndChangeButtonObject.gameObject, true);
				RSNGUITools.SetActive (changeButtonObject.gameObject, false);

				SetBottomButtonSelectable (buyAllAndChangeButtonObject.gameObject);
			} else {
				RSNGUITools.SetActive (buyAllAndChangeButtonObject.gameObject, false);
				RSNGUITools.SetActive (changeButtonObject.gameObject, false);
			}
		}
	}

	/// <summary>
	/// On Android TV only, wires navigation so that down from any grid cell, inactive ones
	/// included, moves to the bottom button, and up from that button returns to the first
	/// FrameSelection found.
	/// </summary>
	private void SetBottomButtonSelectable (GameObject targetObject)
	{
		if (DeviceInfo.Get.IsAndroidTV == false) {
			return;
		}

		UIButton bottomButton = targetObject.GetComponentInChildren<UIButton> ();
		FrameSelection[] fs = itemsGrid.GetComponentsInChildren<FrameSelection> (true);

		for (int i = 0; i < fs.Length; i++) {
			fs [i].onDown = bottomButton.gameObject;
		}

		FrameSelection fsDown = bottomButton.GetComponent<FrameSelection> ();
		fsDown.onUp = fs [0].gameObject;
	}

	private void UpdateScrollViewOffset (int itemCount, UIScrollView scroller, UIGrid grid)
	{
		// Runs once per window, and not at all for zero cells.
		if (_scrollViewOffsetUpdated || itemCount == 0) {
			return;
		}

		UIScrollView uisv = scroller;
		UIPanel uisvPanel = scroller.panel;

		// Visible width is the clip width minus the soft edge on both sides; centerShift puts the
		// first cell flush with the left edge of that area.
		float scrollWidth = uisvPanel.baseClipRegion.z - uisvPanel.clipSoftness.x * 2f;
		float centerShift = -scrollWidth * 0.5f + grid.cellWidth * 0.5f;

		Vector3 gridPos = grid.transform.localPosition;
		grid.transform.localPosition = new Vector3 (centerShift, gridPos.y, gridPos.z);
		uisv.ResetPosition ();

		// With a visible width of 800, cells of 100 and 5 cells, centerShift is -350, the grid is
		// 500 wide and the move is 350 - 250 + 50 = 150. The width is cast to int before halving,
		// so an odd width rounds down.
		float targetGridWidth = grid.cellWidth * itemCount;

		// On mobile the grid is shifted and locked only when placeholders outnumber items (fewer
		// than 4 items), so longer lists stay draggable; elsewhere it is always shifted and
		// locked.
		if (DeviceInfo.Get.IsMobile) {
			if (list.Count < itemCount) {
				float moveRelativeX = -centerShift - (int)targetGridWidth / 2 + grid.cellWidth * 0.5f;
				uisv.MoveRelative (new Vector3 (moveRelativeX, 0f, 0f));
				scroller.dragEnabled = false;
			}
		} else {	
			float moveRelativeX = -centerShift - (int)targetGridWidth / 2 + grid.cellWidth * 0.5f;
			uisv.MoveRelative (new Vector3 (moveRelativeX, 0f, 0f));
			scroller.dragEnabled = false;
		}

		_scrollViewOffsetUpdated = true;
	}
	#endregion

	#region INVENTORY
	private void OnInventoryUpdate (EngineEvent updateEvent, EventData eventData)
	{
		UpdateItems ();
	}

	private void UpdateItems ()
	{
		// GetComponentsInChildren without true skips inactive items; both types are searched
		// because the platform decides which one exists.
		StoreItem[] items = itemsGrid.GetComponentsInChildren<StoreItem> ();

		for (int i = 0; i < items.Length; i++) {
			items [i].UpdateItem ();
		}

		StoreItemMobile[] mobileItems = itemsGrid.GetComponentsInChildren<StoreItemMobile> ();

		for (int i = 0; i < mobileItems.Length; i++) {
			mobileItems [i].UpdateItem ();
		}
	}
	#endregion
}
