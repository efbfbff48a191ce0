/*
 * Full-screen window that presents a DLC bonus. It localizes its labels, writes the bonus's money
 * value and artifact titles into a description, and previews artifacts on the hero through the
 * map-mode equipment manager. ShowWindow loads the UI and calls Show, which reaches OnShow. OnShow
 * records the static instance and subscribes to timer updates. OnHide reverses both, equips items,
 * may fire a dialog check, and releases the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class DLCWindow : BaseWindow2 {


	#region POD
	
	public UITexture BgTexture;
	public EquipmentHeroRT heroRT;
	public UILabel DiscountLabel;
	public UILabel ItemTitleLabel;
	public UILabel btnOkLabel;
	public UILabel ItemDescriptionOnBuyLabel;
	public UILabel ItemDescriptionOnBuy;
	public UILabel ItemDescriptionOnEquipLabel;
	public UILabel ItemDescriptionOnEquip;
	private DLCData _dlcData;
	private ArtikulData _artikulData;
	private ArtikulData _bonusArtikulData;
	/// <summary>
	/// When set, the next OnHide fires CHECK_DIALOG, commits sync events and clears the flag, so
	/// the check runs once.
	/// </summary>
	public static bool IsNeedCheckDialogOnExit;
	#endregion


	#region PROPERTIES
	private evbenia.EventData _eventData = new evbenia.EventData(null);
	
	private static DLCWindow _instance = null;

	/// <summary>
	/// Non-null only between OnShow and OnHide of the open window.
	/// </summary>
	public static DLCWindow Get
	{
		get { return _instance; }
	}

	#endregion

	public static void ShowWindow (DLCData data) {
		DLCWindow win = LoadUI("DLCWindow") as DLCWindow;
		win.windowParams.layer  = 1;
		win.windowParams.wholeScreen = true;
		win.Show(data);
	}

	public override void OnShow (object dlcData) {
		base.OnShow(dlcData);
		_instance = this;

		_dlcData = (DLCData) dlcData;

		// The listener is added before the null check, so OnHide's RemoveListener has a match even
		// when no data was passed.
		evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.TIMER_UPDATE, OnTimer);

		if (_dlcData == null) return;
		this.SetData(_dlcData);
	}

	public void OnCloseButton () {
		Hide();
	}

	public override void OnHide()
	{
		// Equips items on the map-mode equipment manager, if one exists, before the window closes.
		if (EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode) != null) EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).EquipItems();
		if (IsNeedCheckDialogOnExit) {
            evbenia.EventManager.Get.FireEvent(evbenia.EngineEvent.CHECK_DIALOG);
            evbenia.EventManager.Get.CommitSyncEvents();
			IsNeedCheckDialogOnExit = false;
		}
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.TIMER_UPDATE, OnTimer);
		AudioManager.Play("InterfaceAudioButtonClick");
		_instance = null;
		Release();
	}

    private void SetData(DLCData data) {
		DiscountLabel.text = LocalizationStorage.text("dlc_window.window_title");
		btnOkLabel.text = LocalizationStorage.text("dlc_window.btn_ok_text");
		ItemDescriptionOnEquip.text = LocalizationStorage.text("dlc_window.description");
		
		ItemTitleLabel.text = LocalizationStorage.text("dlc_window.description_title");
		if (heroRT != null) heroRT.Setup ();

		// список бонусов и стоимость
		BonusData bonus = BonusesStorage.Get.getBonus(_dlcData.bonusId);

		if (bonus == null) {
			Debug.LogError ("No bonus in DLC!!");
			return;
		}

		// Stays "0" if the bonus has no MONEY item; if there are several, the last one wins.
		string priceCoins = "0";
			
		string artefactsList = string.Empty;

		List<int> artefactIds = new List<int>();
		foreach (BonusItemData item in bonus.items) {
			if (item.type == "ARTIFACT") {
				// item.field has to parse as an int, because int.Parse throws otherwise.
				int equipId = int.Parse(item.field);

				if (player.PlayerEquipment.Get.IsEquipment(equipId)) {
					artefactIds.Add (equipId);
				}

				// добавляем артефакт в список бонусов
				ArtikulData artikul = ArtikulsStorage.Get.artikul(equipId);
				// Titles are joined with newlines, so A then B gives A, a newline, then B. Every
				// artifact is listed, including those left out of artefactIds.
				if (artefactsList == string.Empty) {
					artefactsList += artikul.title;
				} else {
					artefactsList += "\n" + artikul.title;
				}
			} else if (item.type == "MONEY") {
				priceCoins = item.value1;
			}
		}
		List<Pair<string, string>> Items = new List<Pair<string, string>>();
		// These tokens are substituted into the localized description_title2 text, and the result
		// is wrapped in [b] tags.
		Items.Add(new Pair<string, string>("%money_amount%", priceCoins)); 
		Items.Add(new Pair<string, string>("%Item_list%", artefactsList));
		
		ItemDescriptionOnEquipLabel.text = "[b]" + LocalizationStorage.tokenText("dlc_window.description_title2", Items) + "[/b]";
		
		// Only artifact ids for which IsEquipment returned true are previewed.
		EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).ShowPreviewSet(artefactIds);
    }

    private void OnTimer(evbenia.EngineEvent eventType, evbenia.EventData parameters) {
	}
}
