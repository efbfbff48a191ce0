/*
 * Shows a slide-in notice for one collection: its items with the player's counts, the final item,
 * and either the reward list once the collection is collected or the action available now. The
 * static Show loads the panel and passes the collection id and collected flag as user data. OnShow
 * looks the collection up and stores it, and InitPanel then fills in the labels, the state and the
 * item slots. CurrentState, set by UpdatePanel, is what the click controller reads to choose
 * between ChargeCollection and BuyRequisites. Hiding plays the position tween in reverse and calls
 * Hide when it finishes, and OnHide then releases the panel.
 */
using System.Collections.Generic;
using evbenia;
using player;
using quest;
using UnityEngine;
using evbenia.plugins;
using evbenia.unitytweening;

/// <summary>
/// The action that a click on the panel performs; NONE_STATE means the click is ignored.
/// </summary>
public enum StateCollectionNotify
{
    CHARGE_COLLECTION,
    BUY_REQUISITES,
    NONE_STATE
}

public class CollectionNotifyPanel : BaseNotify 
{

    public UIWidget     awardBlock;
    public UIWidget     awardItem;
    public UIScrollView awardScroller;
    public UIGrid       awardGrid;
    public UILabel      awardText;
    public UISprite     awardTape;
    public UILabel      awardTapeLabel;
    public UIWidget     selfPanel;
    public UIWidget     itemsBlock;
    public UILabel      headerLabel;
    public UISprite     canChangeSprite;
    public UILabel      canChangeLabel;
    public UISprite     needRequisites;
    public UILabel      needRequisitesLabel;
    public UILabel      changeButtonLabel;
    public UILabel      buyRequisitesButtonLabel;
    public TweenPosition    positionTweener;
    public UITexture        resultItemTexture;
    public UILabel          resultItemLabel;
    public CollectionNotifyItem[] items;

    /// <summary>
    /// The collection this panel shows. It is set in OnShow, and every later method reads it
    /// without a null check.
    /// </summary>
    private SetData             _currentSetData;
    /// <summary>
    /// Starts from the caller's flag; after a charge it is read again from the player's
    /// collections.
    /// </summary>
    private bool                _isCollected;


    public StateCollectionNotify CurrentState { get; private set; }

    #region static block
    /// <summary>
    /// Boxed as the user data for Show and unboxed in OnShow, so OnShow accepts only this struct.
    /// </summary>
    private struct CollectionNotifyData
    {
        public int collectionId;
        public bool isCollected;
    }


    public static void Show(int collectionId, bool isCollected = false)
    {
        var notify = LoadUI("CollectionsNotify") as CollectionNotifyPanel;

        var data = new CollectionNotifyData();
        data.collectionId = collectionId;
        data.isCollected = isCollected;
        notify.Show(data);
    }

    #endregion

    #region NGUI UI
    public override void OnShow(object userData)
    {
        var data = (CollectionNotifyData) userData;


        SetData setData = SetStorage.Get.getSet(data.collectionId);
        // An unknown or group-blocked collection returns before base.OnShow, so nothing is shown
        // and the stored fields keep their previous values.
        if (setData == null || setData.isBlockedGroupContent)
        {
            return;
        }
        base.OnShow(userData);
        _currentSetData = setData;
        _isCollected = data.isCollected;

        InitPanel();
    }

    private void InitPanel()
    {
        RSNGUITools.SetActive(selfPanel.gameObject, true);
        // The tween slides the panel in; HidePanel plays the same tween backwards.
        positionTweener.PlayForward();

        // Gives Collection: "Title", with the label text and the quotes in a colour tag and the
        // title in the label's default colour.
        headerLabel.text = string.Format("[9bc33c]{0}: \"[-]{1}[9bc33c]\"[-]",
            LocalizationStorage.text("collections.collection"), _currentSetData.title);

        awardText.text = LocalizationStorage.text("collections.charge_reward").ToUpper();
        buyRequisitesButtonLabel.text = LocalizationStorage.text("collections.buy_requisites").ToUpper();
        canChangeLabel.text = LocalizationStorage.text("collection.can_charge").ToUpper();
        needRequisitesLabel.text = LocalizationStorage.text("collection.need_requisits").ToUpper();
        awardTapeLabel.text = LocalizationStorage.text("collection.collected");
        changeButtonLabel.text = LocalizationStorage.text("collections.collect");

        // UpdatePanel runs before InitItems, so the state and the visible blocks are set before
        // the item counts are filled in.
        UpdatePanel();
        InitItems();
    }
    #endregion

    #region animation block
    public void HidePanel()
    {
        // Clearing first leaves a single Hide callback on the tween, so repeated calls do not
        // stack extra Hide calls.
        positionTweener.onFinished.Clear();
        positionTweener.onFinished.Add(new EventDelegate(Hide));
        positionTweener.PlayReverse();
    }
    #endregion

    #region event logic
    /// <summary>
    /// After charging it reads the collected flag back instead of assuming success. If the charge
    /// did not complete, the panel stays in its charge or buy mode and only its counts are
    /// refreshed.
    /// </summary>
    public void ChargeCollection()
    {
        PlayerCollections.Get.ChargeCollection(_currentSetData.id);
        _isCollected = PlayerCollections.Get.IsCollected(_currentSetData.id);
        UpdatePanel();
        UpdateItems();
    }

    public void BuyRequisites()
    {
        // Opens the shop for this collection on the top layer and slides this panel out.
        RequisiteShop.Show(_currentSetData.id, null, WindowLayer2.Top);
        HidePanel();
    }

    public void UpdatePanel()
    {
        // Starts from NONE_STATE, so only the two chargeable branches below make a click do
        // anything.
        CurrentState = StateCollectionNotify.NONE_STATE;
                
        if (_isCollected)
        {
            // A collected set shows only the reward block and the collected tape, and no action is
            // offered.
            RSNGUITools.SetActive(awardBlock.gameObject, true);
            RSNGUITools.SetActive(itemsBlock.gameObject, false);
            RSNGUITools.SetActive(needRequisites.gameObject, false);
            RSNGUITools.SetActive(canChangeSprite.gameObject, false);
            RSNGUITools.SetActive(changeButtonLabel.gameObject, false);
            RSNGUITools.SetActive(awardTape.gameObject, true);
            ProcessResultBonusForCollected();
        }
        else
        {
            RSNGUITools.SetActive(awardBlock.gameObject, false);
            RSNGUITools.SetActive(itemsBlock.gameObject, true);

            // IsChargable decides whether any action applies. CheckSetNeeds then picks charging
            // when the needs are met and buying requisites when they are not.
            if (PlayerCollections.Get.IsChargable(_currentSetData.id))
            {
                if (PlayerCollections.Get.CheckSetNeeds(_currentSetData.id))
                {
                    RSNGUITools.SetActive(canChangeSprite.gameObject, true);
                    // On Android TV the button label stays hidden, but the state is still set, so
                    // a click still triggers the charge.
                    RSNGUITools.SetActive(changeButtonLabel.gameObject, true && !DeviceInfo.Get.IsAndroidTV);
                    CurrentState = StateCollectionNotify.CHARGE_COLLECTION;
                }
                else
                {
                    RSNGUITools.SetActive(needRequisites.gameObject, true);
                    RSNGUITools.SetActive(buyRequisitesButtonLabel.gameObject, true && !DeviceInfo.Get.IsAndroidTV);
                    CurrentState = StateCollectionNotify.BUY_REQUISITES;
                }
            }
            else
            {
                // No action applies: every action element is hidden and the state stays
                // NONE_STATE.
                RSNGUITools.SetActive(buyRequisitesButtonLabel.gameObject, false);
                RSNGUITools.SetActive(needRequisites.gameObject, false);
                RSNGUITools.SetActive(canChangeSprite.gameObject, false);
                RSNGUITools.SetActive(changeButtonLabel.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Adds one grid entry per bonus item that resolves to an icon and a non-zero amount. The
    /// following are skipped: types other than artifacts, money and experience skills; artifacts
    /// missing from storage; and amounts that are zero or cannot be parsed. Entries are appended
    /// under awardGrid.
    /// </summary>
    private void ProcessResultBonusForCollected()
    {
        BonusData bonusData = BonusesStorage.Get.getBonus(_currentSetData.bonusId);
        {
            int i = 0;
            for (; i < bonusData.items.Count; i++)
            {
                BonusItemData bonusItemData = bonusData.items[i];
                Texture2D iconTexture = null;
                int bonusCount = 0;
                switch (bonusItemData.type)
                {
                    case "ARTIFACT":
                        ArtikulData artikul1 = ArtikulsStorage.Get.artikul(bonusItemData.GetArtikulId());
                        if (artikul1 == null)
                        {
                            break;
                        }

                        iconTexture = artikul1.GetTexture();
                        // On bad text TryParse leaves bonusCount at 0, and the zero check below
                        // then drops the entry.
                        int.TryParse(bonusItemData.value1, out bonusCount);
                        break;
                    case "MONEY":
                        iconTexture = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.GOLD_ICON).GetTexture();
                        int.TryParse(bonusItemData.value1, out bonusCount);
                        break;
                    case "SKILL":
                        // Only the EXP field of a skill bonus is shown; other skill fields get no
                        // icon and are skipped.
                        if (bonusItemData.field != "EXP")
                        {
                            break;
                        }
                        iconTexture = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.EXPERIENCE_ICON).GetTexture();
                        int.TryParse(bonusItemData.value1, out bonusCount);
                        break;
                }
                if (iconTexture != null && bonusCount != 0)
                {
                    var item = NGUITools.AddChild(awardGrid.gameObject, awardItem.gameObject);
                    CollectionNotifyItem cni = item.GetComponent<CollectionNotifyItem>();
                    cni.SetData(iconTexture, bonusCount);
                    // Names are the bonus index padded to three digits, for example index 7 gives
                    // 007. Sorting by name therefore matches bonus order (007 before 012), even
                    // when skipped items leave gaps.
                    item.name = string.Format("{0:000}", i);
                    RSNGUITools.SetActive(item, true);

                }
            }
            // Lays out the children that were just added.
            awardGrid.Reposition();
        }
    }

    private void InitItems()
    {
        // Slots are filled by index from the set's item list, so the list needs at least as many
        // entries as items has slots. Extra entries are not shown.
        List<ArtikulData> itemsSet = ArtikulsStorage.Get.artikulsBySet(_currentSetData.id);
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].Setup(itemsSet[i]);
        }
        resultItemTexture.mainTexture = _currentSetData.IconTexture;
        UpdateItemResultCollected();
    }


    /// <summary>
    /// Shows how many of the collection's final item the player owns, using the same dimming and
    /// colour rule as the item slots.
    /// </summary>
    private void UpdateItemResultCollected()
    {
        int quantity = PlayerInventory.Get.ItemCount(_currentSetData.artikulId);

        if (quantity <= 0)
        {
            resultItemTexture.alpha = 0.5f;
            resultItemLabel.text = string.Format("[b32304]{0}[-]", quantity);
        }
        else
        {
            resultItemTexture.alpha = 1f;
            resultItemLabel.text = quantity.ToString();
        }
    }

    /// <summary>
    /// Reads the inventory counts again for every slot and for the final item after a charge.
    /// </summary>
    private void UpdateItems()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i].UpdateItem();
        }
        UpdateItemResultCollected();
    }

    public override void OnHide()
    {
        base.OnHide();
        Release();
    }
    #endregion

    /// <summary>
    /// This hide path slides the panel out first; Hide then runs from the tween's finish callback.
    /// </summary>
    public override void OnAnimationHide()
    {
        HidePanel();
    }
}
