/*
 * Fills one step row of a holiday event from HolidayEventStepData and handles its buy and find
 * buttons. SetSlotData must run first, because it stores the step that OnButtonBuy, OnStepBuy and
 * OnButtonFind read later. Type 1 steps count dropped items through PlayerHolidayEvents, and type
 * 2 steps count charged collections through PlayerCollections. A purchase goes through
 * AllArtikulBuyCommands, whose callback OnStepBuy marks the row complete, sends a statistics event
 * and asks the event window and player data to refresh.
 */
using UnityEngine;

using player;
using collections;
using player.holidayevents;

public class EventStepSlot : MonoBehaviour
{
	public UILabel title;
    public UITexture image;
    public UILabel existItem;
    public UILabel needItem;
    public UISprite NextArrow;
    public UIButton buttonBuy;
    public UIButton buttonFind;
    public UILabel buttonBuyLabel;
    public UILabel buttonFindLabel;

    private HolidayEventStepData _eventStep;

    public void SetSlotData(int stepOrder, HolidayEventStepData eventStep)
    {
        // The step number and the localized description sit in separate NGUI colour tags, each
        // closed by [-].
        title.text = string.Format("[2d211a]{0}.[-] [b12105]{1}[-]", stepOrder, LocalizationStorage.text(eventStep.description));

        _eventStep = eventStep;
        // Only type 1 steps can turn the buy button on, so type 2 and any other type leave it
        // hidden.
        bool buyButtonVisible = false;

        int count = 0;

        if (eventStep.type == 1)
        {
            count = PlayerHolidayEvents.Get.GetCountUserDrop(_eventStep.eventId, _eventStep.id, _eventStep.value);
            existItem.text = count.ToString();
            ArtikulData artikul = ArtikulsStorage.Get.artikul(eventStep.value);
            image.mainTexture = artikul == null ? null : artikul.GetTexture();

            // Buying is offered only for a known item with a non-zero price while the player holds
            // fewer than needed, e.g. 2 held of 5 needed.
            buyButtonVisible = artikul != null && artikul.price != 0 && count < eventStep.count;
        }
        else if (eventStep.type == 2)
        {
            SetData collection = SetStorage.Get.getSet(eventStep.value);
            ArtikulData artikul = collection == null ? null : ArtikulsStorage.Get.artikul(collection.artikulId);
            image.mainTexture = artikul == null ? null : artikul.GetTexture();

            count = PlayerCollections.Get.GetChargedCollection(eventStep.value);
            existItem.text = count.ToString();
        }
        
        // Together with existItem this reads as held over needed, e.g. "2" followed by "/5".
        needItem.text = string.Format("/{0}", eventStep.count);

        buttonBuyLabel.text = LocalizationStorage.text("enter_location_window.buy");
        RSNGUITools.SetActive(buttonBuy.gameObject, buyButtonVisible); 

        // Hidden once the count reaches the target.
        RSNGUITools.SetActive(buttonFind.gameObject, count < eventStep.count);
        buttonFindLabel.text = LocalizationStorage.text("collections.search");

        // With no buy button, the find button moves left by half its own width and takes over the
        // freed space.
        if (!buyButtonVisible)
        {
            Vector3 buttonFindLocalPos = buttonFind.transform.localPosition;
            float pos = buttonFindLocalPos.x - buttonFind.GetComponent<UIWidget>().width / 2;
            buttonFind.transform.localPosition = new Vector3(pos, buttonFindLocalPos.y);
        }
    }

    public void OnButtonBuy(){
        // Buys only the shortfall: with 5 needed and 2 dropped, 3 are bought.
        int count = _eventStep.count - PlayerHolidayEvents.Get.GetCountUserDrop(_eventStep.eventId, _eventStep.id, _eventStep.value);

        AllArtikulBuyCommands abc = new AllArtikulBuyCommands(_eventStep.value, count, BuyPolicy.ShopPolicy(), OnStepBuy);
        abc.Run();
    }

    private void SendStatisticStep(BuyCommand buyCommand)
    {
        int pay = 0;
        // getMoney fills pay through the ref argument and returns the cost, and both go to the
        // statistics event along with the player's current amount of that pay type.
        int cost = buyCommand.getMoney(ref pay);
        int userCurrentPay = player.PlayerMoney.Get.GetMoneyPayTyped(pay);
        OfflineNetworkEventManager.Get.HolidayEventStep(pay, cost, userCurrentPay, _eventStep.eventId, _eventStep.id);
    }

    private void OnStepBuy(BuyCommand buyCommand)
    {
        // Shows the target as the held count without reading it again, because the purchase
        // covered the shortfall.
        existItem.text = _eventStep.count.ToString();
        RSNGUITools.SetActive(buttonBuy.gameObject, false); 
        RSNGUITools.SetActive(buttonFind.gameObject, false); 
        SendStatisticStep(buyCommand);

        HolidayEventWindow.Get.UpdateSlotState(_eventStep.eventId);
        PlayerHolidayEvents.Get.UpdateStatusAndDropFromEvent(_eventStep.eventId, _eventStep.value, _eventStep.count);
    }
    
    public void OnButtonFind(){
        
        // Type 2 steps open the collection window, and the selected event and step are stored on
        // HolidayEventWindow before it opens.
        if (_eventStep.type == 2)
        {
            HolidayEventWindow.Get.SelectedEventId = _eventStep.eventId;
            HolidayEventWindow.Get.SelectedEventStepId = _eventStep.id;
            CollectionWindow.Show(_eventStep.value);
        }else
        {
            int locationId = PlayerHolidayEvents.Get.GetLocationForSearchItem(_eventStep.eventId, _eventStep.id, _eventStep.value);
            // -1 means no location holds the item, so an info window is shown instead of
            // travelling.
            if (locationId == -1)
            {
                InfoWindow.Show(LocalizationStorage.text("info_not_found_item_in_location.title"),
                               LocalizationStorage.text("info_not_found_item_in_location.text"));
            }
            else
            {
                player.PlayerLocation.instance.GoToLocation(locationId, null);
                WindowManager.Get.HideAllWindow();
            }
        }
    }

    public void Hide()
    {
        RSNGUITools.SetActive(gameObject, false);
    }
}
