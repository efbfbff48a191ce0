/*
 * Shows one buff slot of the pause shop and records whether that buff should be bought or used
 * automatically when the run resumes. SetArtikulId picks one of three looks: the auto mode with a
 * cancel button, an owned item with a use button and a count, or a buy button with a price. Its
 * buttons only change the player's auto-buy setting for the artikul and then call SetArtikulId
 * again to redraw. The actual purchase or use happens later, in the window's OnHide, based on
 * IsAutoBuy and IsAutoUse.
 */
using UnityEngine;
using player;

public class RunWndPauseBuyItem : MonoBehaviour
{
    #region Structures

    /// <summary>
    /// Matches artikulData.priceType by casting. A value outside these three leaves every price
    /// object hidden.
    /// </summary>
    public enum PriceType
    {
        GOLD = 1,

        DIAMONDS = 2,

        REAL = 3
    }

    #endregion

    #region Public Fields.

    public GameObject btnBuyContainer;

    public UILabel btnBuyLabel;

    public GameObject priceGold;

    public UILabel priceGoldValue;

    public GameObject priceDiamonds;

    public UILabel priceDiamondsValue;

    public GameObject priceReal;

    public UILabel priceRealValue;

    public GameObject btnUseContainer;

    public UILabel btnUseLabel;

    public UILabel btnUseItemCount;

    public UITexture itemImage;

    public UILabel itemName;

    public UIWidget usingIndicator;

    public UILabel usingIndicatorTimer;

    public Buff.BuffSource modifierSource;

    public UIWidget description;

    public UILabel descriptionText;

    public GameObject btnCancelContainer;

    public UILabel btnCancelLabel;

    public UILabel btnCancelItemCount;

    public UISprite checkContainer;

    public UISprite check;

    public GameObject btnInfo;
    
    /// <summary>
    /// Blocks a second use click until Cancel resets it.
    /// </summary>
    bool _isUsed;

    #endregion

    #region Public Properties.

    public int ArtikulId { get; private set; }

    public bool IsAutoUse { get; private set; }

    public bool IsAutoBuy { get; private set; }

    #endregion

    #region Public Methods.

    void Start()
    {
        btnBuyLabel.text = LocalizationStorage.text("pause_buy_window.btn_buy.label");
        btnUseLabel.text = LocalizationStorage.text("pause_buy_window.btn_use.label");
        btnCancelLabel.text = LocalizationStorage.text("pause_buy_window.btn_cancel.label");
        
        RSNGUITools.SetActive(usingIndicator.gameObject, false);
    }

    /// <summary>
    /// Also serves as the refresh after every button action, so it must leave the slot consistent
    /// whatever state it was in before.
    /// </summary>
    public void SetArtikulId(int artikulId)
    {
        ArtikulId = artikulId;
        var artikulData = ArtikulsStorage.Get.artikul(ArtikulId);
        var userArtikulData = UserArtikulsStorage.Get.GetArtikul(ArtikulId);

        // Items above the player's level, or blocked group content, deactivate the whole slot.
        // setItemsPosition in the window then counts them out.
        if (artikulData.levelMin > player.Player.Get.playerData.userLevel || artikulData.isBlockedGroupContent)
        {
            RSNGUITools.SetActive(gameObject, false);
            return;
        }

        var itemTitle = LocalizationStorage.text(artikulData.title);
        itemImage.mainTexture = artikulData.GetTexture();
        itemName.text = itemTitle;
        SetDescriptionText(artikulData);
        // All price objects and the count are hidden first, and each branch below turns back on
        // only what it needs.
        RSNGUITools.SetActive(priceGold, false);
        RSNGUITools.SetActive(priceDiamonds, false);
        RSNGUITools.SetActive(priceReal, false);
        RSNGUITools.SetActive(btnUseItemCount.gameObject, false);
        

        // When the artikul is in auto mode, that method has already drawn the slot, so the owned
        // and buy layouts are skipped.
        if (CheckStateAutoBuyOrApplyBuff(ArtikulId))
        {
            return;
        }
        
        // Owned stock shows the use button with the count, and the check box appears unticked.
        if (userArtikulData != null && userArtikulData.cnt > 0)
        {
            RSNGUITools.SetActive(checkContainer.gameObject, true);
            RSNGUITools.SetActive(check.gameObject, false);
            RSNGUITools.SetActive(btnBuyContainer, false);
            RSNGUITools.SetActive(btnCancelContainer, false);
            RSNGUITools.SetActive(btnUseContainer, true);
            RSNGUITools.SetActive(btnUseItemCount.gameObject, true);
            btnUseItemCount.text = userArtikulData.cnt.ToString();
        }
        else
        {
            RSNGUITools.SetActive(checkContainer.gameObject, false);
            RSNGUITools.SetActive(check.gameObject, false);
            RSNGUITools.SetActive(btnBuyContainer, true);
            RSNGUITools.SetActive(btnUseContainer, false);
            RSNGUITools.SetActive(btnCancelContainer, false);
            // Example: priceType 2 casts to DIAMONDS, so only the diamond price shows the value.
            SetPriceTypeAndValue((PriceType) artikulData.priceType, artikulData.price);
        }
    }

    void ShowButtonCancel()
    {
        RSNGUITools.SetActive(checkContainer.gameObject, true);
        RSNGUITools.SetActive(check.gameObject, true);
        RSNGUITools.SetActive(btnBuyContainer, false);
        RSNGUITools.SetActive(btnUseContainer, false);
        RSNGUITools.SetActive(btnCancelContainer, true);
    }

    /// <summary>
    /// Resets both flags, then returns false when the artikul is not set to auto-buy, leaving the
    /// caller to draw the normal layout.
    /// </summary>
    public bool CheckStateAutoBuyOrApplyBuff(int artikulId)
    {
        IsAutoUse = false;
        IsAutoBuy = false;
        // Only artikuls flagged in PlayerSettings reach the auto states below.
        if (!player.PlayerSettings.IsNeedComplexBuffAutoBuy(artikulId)) {
            return false;
        }

        var userArtikulData = UserArtikulsStorage.Get.GetArtikul(artikulId);
        // Owned stock means the buff will be used from inventory and nothing bought.
        if (userArtikulData != null && userArtikulData.cnt > 0) {
            IsAutoUse = true;
            ShowButtonCancel();
            RSNGUITools.SetActive(btnUseItemCount.gameObject, true);
            btnUseItemCount.text = userArtikulData.cnt.ToString();
            return true;
        }

        // The lookup goes by the ArtikulId property. The window passes item.ArtikulId, so it is
        // the same artikul.
        var artikulData = ArtikulsStorage.Get.artikul(ArtikulId);
        if (artikulData != null)
        {
            ShowButtonCancel();
            // Without enough money the setting is switched off right away. The cancel layout and
            // the price still show, and the method still returns true.
            IsAutoBuy = artikulData.IsHaveEnoughMoney();
            if (!IsAutoBuy) {
                player.PlayerSettings.SetModeAutoBuyComplexBuff(ArtikulId, false);
            }
            SetPriceTypeAndValue((PriceType)artikulData.priceType, artikulData.price);
            return true;
        }
        return false;
    }

    System.Collections.IEnumerator UpdateUsingDelayed()
    {
        yield return null;
        UpdateUsing();
    }

    public void SetDescriptionText(ArtikulData artikulData)
    {
        descriptionText.text = Artikuls.Instance.GetDescriptionLong(artikulData.id);
    }

    /// <summary>
    /// Turns on exactly one price object and writes the value into its label.
    /// </summary>
    public void SetPriceTypeAndValue(PriceType priceType, int value)
    {
        switch (priceType)
        {
            case PriceType.GOLD:
                RSNGUITools.SetActive(priceGold, true);
                RSNGUITools.SetActive(priceDiamonds, false);
                RSNGUITools.SetActive(priceReal, false);
                priceGoldValue.text = value.ToString();
                break;
            case PriceType.DIAMONDS:
                RSNGUITools.SetActive(priceGold, false);
                RSNGUITools.SetActive(priceDiamonds, true);
                RSNGUITools.SetActive(priceReal, false);
                priceDiamondsValue.text = value.ToString();
                break;
            case PriceType.REAL:
                RSNGUITools.SetActive(priceGold, false);
                RSNGUITools.SetActive(priceDiamonds, false);
                RSNGUITools.SetActive(priceReal, true);
                priceRealValue.text = value.ToString();
                break;
        }
    }

    public void OnBtnInfoClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        if (ArtikulId != 0) {
            RunWndPauseBuy.Get.ShowDescription(this);
        }
    }

    /// <summary>
    /// Turning auto mode off and redrawing brings back the owned or buy layout.
    /// </summary>
    public void OnBtnCancelClick()
    {
        _isUsed = false;
        player.PlayerSettings.SetModeAutoBuyComplexBuff(ArtikulId, false);
        SetArtikulId(ArtikulId);
    }

    public void OnBtnBuyClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        var buyCmd = new ArtikulBuyCommand(
            ArtikulId, 1,
            BuyPolicy.MiniStoreMultiPolicy(),
            OnBuyArtikul);

        buyCmd.Run();
    }

    void OnBuyArtikul(BuyCommand command)
    {
        SetArtikulId(ArtikulId);
    }

    /// <summary>
    /// Using only marks the artikul for auto mode. The item is taken from stock when the window
    /// hides, not here.
    /// </summary>
    public void OnBtnUseClick()
    {
        if (_isUsed)
        {
            return;
        }
        AudioManager.Play("InterfaceAudioButtonClick");

        // Pending synced events are committed before the setting changes.
        evbenia.EventManager.Get.CommitSyncEvents();

        // The following SetArtikulId then finds auto mode and owned stock, so the slot shows the
        // cancel layout with a tick.
        player.PlayerSettings.SetModeAutoBuyComplexBuff(ArtikulId, true);

        _isUsed = true;
        SetArtikulId(ArtikulId);
    }

    public void UpdateUsing()
    {
        if (PlayerBuffsContainer.get == null)
        {
            RSNGUITools.SetActive(usingIndicator.gameObject, false);
            return;
        }
        var time = PlayerBuffsContainer.get.GetTimeToEndBuffByModifierType(modifierSource);
        if (time > 0)
        {
            // Example: 125 seconds remaining gives "02:05".
            usingIndicatorTimer.text = string.Format("{0:00}:{1:00}", (int)(time / 60), time % 60);
            RSNGUITools.SetActive(usingIndicatorTimer.gameObject, true);
            RSNGUITools.SetActive(usingIndicator.gameObject, true);
        }
        else
        {
            RSNGUITools.SetActive(usingIndicator.gameObject, false);
        }
    }

    public void SetDescriptionVisible(bool visible)
    {
        RSNGUITools.SetActive(description.gameObject, visible);
    }

    /// <summary>
    /// Acts as whichever button is visible, checked in this order: buy, cancel, use.
    /// </summary>
    public void OnHelperIconClick()
    {
        if(btnBuyContainer.activeSelf)
        {
            OnBtnBuyClick();
            return;
        }
        if (btnCancelContainer.activeSelf)
        {
            OnBtnCancelClick();
            return;
        }
        if (btnUseContainer.activeSelf)
        {
            OnBtnUseClick();
            return;
        }
    }

    /// <summary>
    /// Off Android TV the slot's own BoxCollider is disabled, so the buttons take the input. On
    /// Android TV the info button is hidden, and selecting the slot shows its description through
    /// OnSelect.
    /// </summary>
    public void OnEnable()
    {
        if (!evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
        {
            if (collider == null)
            {
                return;
            }
            BoxCollider box = collider.GetComponent<BoxCollider>();
            if (box != null)
            {
                box.enabled = false;
            }
        }
        else
        {
            RSNGUITools.SetActive(btnInfo, false);
        }
    }

    public void OnSelect(bool isSelected)
    {
        if (isSelected)
        {
            OnBtnInfoClick();
        }
    }

    #endregion
}
