/*
 * Fills the shop's recommended slot with one item carrying sticker flag 16, rotating through those
 * items on each call to UpdateData. Blocked items are skipped, and the slot is cleared when none
 * is left. The buy button buys one unit and redraws the slot when the purchase finishes, and the
 * info button opens the item's info window if the item has a description.
 */
using UnityEngine;
using System.Collections.Generic;
using evbenia;
using evbenia.plugins;

public class ShopRecommendedSlot : MonoBehaviour 
{
    public UILabel headerLabel;
    public UITexture itemTexture;
    public UILabel itemName;
    public UILabel itemDescription;
    public UISprite priceSprite;
    public UILabel itemPriceCost;
    public UILabel itemPriceName;
    public UISprite coinPriceIcon;
    public UISprite rubyPriceIcon;
    public UISprite buyButton;
    public UILabel buyBtnLabel;
    public UISprite infoButton;

    private ArtikulData _artikulData;
    private bool _realMode;
    private bool _inited;

    /// <summary>
    /// Static, so the rotation carries over between windows and instances; it holds the index of
    /// the next candidate.
    /// </summary>
    private static int recommendItemIndex = 0;

    public void UpdateData()
    {
        _artikulData = null;
        List<ArtikulData> itemArray = Artikuls.Instance.GetArtikulsByStickerFlags(16);
        if (itemArray.Count > 0)
        {
            // Wraps the saved index when the list has shrunk; it is skipped on an empty list,
            // which avoids taking the modulo of zero.
            recommendItemIndex = recommendItemIndex % itemArray.Count;
        }
        // Searches forward from the saved index for the first unblocked item, wrapping round the
        // list once.
        int startIndex = recommendItemIndex;
        for (int i = startIndex; i < startIndex + itemArray.Count; i++)
        {
            recommendItemIndex = i % itemArray.Count;
            _artikulData = itemArray[recommendItemIndex];
            if (!_artikulData.isBlockedGroupContent)
            {
                // Moves past the shown item so the next call starts after it. With 3 items, a
                // saved index of 1 and item 1 blocked, item 2 is shown, the index becomes 3, and
                // the next call wraps it to 0.
                recommendItemIndex += 1;
                UpdateView();
                break;
            }
            // Resetting here means a null after the loop shows that no item qualified.
            _artikulData = null;
        }

        // When the list is empty or every candidate is blocked, _artikulData stays null and the
        // slot is cleared.
        if (_artikulData == null)
        {
            SetEmpty();
        }
    }

    private void UpdateView()
    {
        // The fixed labels are localized once, on the first item shown.
        if (!_inited)
        {
            headerLabel.text = LocalizationStorage.text("shop.recommend");
            itemPriceName.text = LocalizationStorage.text("shop.price");
            buyBtnLabel.text = LocalizationStorage.text("shop.buy");

            _inited = true;
        }

        itemName.text = _artikulData.title;
        itemTexture.mainTexture = _artikulData.GetTexture();

        // A priceType of 2 shows the ruby icon; any other value shows the coin icon.
        _realMode = _artikulData.priceType == 2;
        RSNGUITools.SetActive(coinPriceIcon.gameObject, !_realMode);
        RSNGUITools.SetActive(rubyPriceIcon.gameObject, _realMode);

        itemPriceCost.text = _artikulData.price.ToString();
        itemDescription.text = Artikuls.Instance.GetDescriptionShort(_artikulData.id);

        if (DeviceInfo.Get.IsAndroidTV)
        {
            RSNGUITools.SetActive(infoButton.gameObject, false);
        }
    }

    public void SetEmpty()
    {
        // Only the header, name, texture and description are cleared; the price text and icons
        // keep their earlier values.
        headerLabel.text = string.Empty;

        itemName.text = string.Empty;
        itemTexture.mainTexture = null;
        itemDescription.text = string.Empty;
    }

    public void OnBuyButtonClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        if (_artikulData == null)
        {
            return;
        }

        // Buys one unit under the shop policy, and the callback redraws the slot when the command
        // finishes.
        ArtikulBuyCommand buyCommand = new ArtikulBuyCommand(_artikulData.id, 1, BuyPolicy.ShopPolicy(), (command) =>
        {
            UpdateView();
        });
        buyCommand.Run();
    }

    public void OnInfoBtnClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        if (_artikulData == null)
        {
            return;
        }

        // The item id is written into the shared static info parameters before the window is
        // shown.
        if (_artikulData.description.Length > 0)
        {
            InfoWindowParameters.itemInfoParamaters.value1 = _artikulData.id;
            InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);
        }
    }
}
