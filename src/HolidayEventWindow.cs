/*
 * Shows a full-screen holiday event window. On show it loads the background and decor sprites and
 * the localized labels. It then either reveals the empty-state panel or binds the slot to the
 * first stored event that is active or still has a reward to take. In that second case it also
 * listens for timer ticks and slot updates, which refresh the slot. Hiding removes those
 * listeners, re-equips map-mode equipment, plays a click sound and clears the static instance, so
 * Get is non-null only between OnShow and OnHide.
 */
using UnityEngine;

public class HolidayEventWindow : BaseWindow2 {

    private static HolidayEventWindow _instance;	
    public EquipmentHeroRT heroRT;
    public UITexture       BgTexture;
    public UILabel         EventTitle;
    public UIWidget        slotEmptyEvent;
    public UILabel         slotEmptyTitle;
    public UILabel         slotEmptyDescription;
    public UITexture       decorTexture;
    public HolidayEventSlot eventSlot;

    /// <summary>
    /// Reused as the payload for each CUSTOMIZE_CHARACTER_AS_HERO event that Setup fires.
    /// </summary>
    evbenia.EventData _eventData = new evbenia.EventData(null);

    //Public properties
    public int SelectedEventId {get; set;}
    public int SelectedEventStepId {get; set;}
	
	public static HolidayEventWindow Get
	{
		get {
			return _instance;
		}

	}

    public static void ShowWindow()
    {
        HolidayEventWindow window = BaseWindow2.LoadUI("HolidayEventWindow") as HolidayEventWindow;
        window.windowParams.layer = 2;
        window.windowParams.wholeScreen = true;
        window.Show(null);
    }

    public override void OnShow (object userData){
        base.OnShow (userData);

        _instance = this;
        Setup();

    }

    public override void OnHide() {
        if (EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode) != null) {
            EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).EquipItems();
        }
        
        // Unsubscribes the handlers that Setup adds, so a hidden window no longer receives ticks
        // or slot updates.
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.TIMER_UPDATE, OnTimer);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.HOLIDAY_EVENT_SLOTS_UPDATE, OnSlotsUpdate);
        AudioManager.Play("InterfaceAudioButtonClick");
        _instance = null;
        Release();
    }

    public void UpdateSlotState(int eventId)
    {
        if (eventSlot == null) return;
        eventSlot.CheckUpdateSlotStateById(eventId);
    }

    /// <summary>
    /// Scans storage in order and returns the first event that is active or still needs its reward
    /// taken. For example, if event 0 is inactive with its reward taken and event 1 is active,
    /// event 1 is returned. Returns null when storage is empty or nothing matches.
    /// </summary>
    UserHolidayEventData GetFirstActiveEvent()
    {
        if (UserHolidayEventStorage.Get.Size() == 0) return null;

        for(int i = 0; i < UserHolidayEventStorage.Get.Size(); ++i)
        {
            var evt = UserHolidayEventStorage.Get.ObjectAt(i);
            if (evt.isActive == true || player.PlayerHolidayEvents.Get.IsEventNeedTakeReward(evt.eventId))
            {
                return evt;
            }
        }
        return null;
    }

    void Setup()
    {
        BgTexture.mainTexture = SplashScreenStorage.Get.getPartById(53).GetSprite();
        decorTexture.mainTexture = SplashScreenStorage.Get.getPartById(55).GetSprite();
        EventTitle.text = LocalizationStorage.text("HolidayEventWindow.title");
        slotEmptyTitle.text = LocalizationStorage.text("HolidayEventWindow.empty.title");
        slotEmptyDescription.text = LocalizationStorage.text("HolidayEventWindow.empty.description");

        // With no active event, the slot is hidden and no listeners are registered.
        if (player.PlayerHolidayEvents.Get.HaveActiveEvent() == false)
        {
            RSNGUITools.SetActive(slotEmptyEvent.gameObject, true);
            this.eventSlot.Hide();
        }
        else
        {
            evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.TIMER_UPDATE, OnTimer);
            evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.HOLIDAY_EVENT_SLOTS_UPDATE, OnSlotsUpdate);

            // If no stored event matches, the slot gets no data here, but the listeners above stay
            // registered.
            var firstActivEvent = GetFirstActiveEvent();
            if (firstActivEvent != null)
            {
                SetEventSlotData(firstActivEvent.eventId);
            }

            // The hero preview is set up only when a render target exists and the slot's reward
            // clothes id is nonzero. The clothes are sent to the hero only if they are equipment,
            // followed by CommitSyncEvents.
            if (heroRT != null && this.eventSlot.RewardClothes != 0) {
                heroRT.Setup();
                if( player.PlayerEquipment.Get.IsEquipment(this.eventSlot.RewardClothes) ) {
                    _eventData.Data = this.eventSlot.RewardClothes;
                    evbenia.EventManager.Get.FireEvent(evbenia.EngineEvent.CUSTOMIZE_CHARACTER_AS_HERO, _eventData);
                    evbenia.EventManager.Get.CommitSyncEvents();
                }
            }
        }
    }

    void OnSlotsUpdate(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
    {
        if (eventSlot == null) return;
        eventSlot.UpdateStateSlot();
    }

    void SetEventSlotData(int eventId)
    {
        var data = HolidayEventStorage.Get.GetEvent(eventId);

        // An unknown event id leaves the slot and the start selection unchanged.
        if (data == null) return;

        eventSlot.SetData(data);

        if (eventSlot != null && eventSlot.eventSlots[0] != null)
        {
            StartSelectedObject = this.eventSlot.eventSlots[0].buttonBuy.gameObject;
        }
    }

    void OnTimer(evbenia.EngineEvent eventType, evbenia.EventData parameters)
    {
        // The countdown is not refreshed while the slot is in its take-reward state.
        if (eventSlot == null || eventSlot.IsStateTakeReward) return;

        eventSlot.UpdateTimeLife();
    }
}
