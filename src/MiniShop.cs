/*
 * A popup store window that lists, one grid child per entry, every artikul flagged for the mini
 * store whose typeID equals the requested artikulType, in sorted order. Show loads the window,
 * stores the type and the buy and apply callbacks, then shows it. OnShow sets the labels, builds
 * the items, remembers the life elixir's apply button and wires Android TV frame navigation.
 * OnShow also subscribes to inventory updates, which refresh every item through UpdateItems. The
 * static instance is set in OnShow and cleared in OnHide, which also unsubscribes.
 */
using System;
using System.Collections.Generic;
using evbenia;
using evbenia.gamerules;
using evbenia.plugins;
using player;
using UnityEngine;

public class MiniShop : BaseWindow2
{
	public const int MINISHOP_STATE_SHOP = 1;
    /// <summary>
    /// Id of the artikul whose apply button is remembered for GetRectButtonBuyLife.
    /// </summary>
    private const int ArtikulIdLifeElexir = 11;

    public UILabel header;
	public UILabel feedLabel;
	public UITexture npc;
	public UIGrid itemsGrid;
    public UIScrollView itemsScroller;
    public GameObject storeItem;
	public UIWidget closeButton;
    public UIWidget buttonBuy;
	public UILabel buttnCloseLabel;

	[HideInInspector]
	public Action<ArtikulData> onBuySuccess;
    [HideInInspector]
    public Action<ArtikulData> onApplySuccess;
	[HideInInspector]
	public int artikulType; 
    private UIRect _rectButtonLifeBuy;

    /// <summary>
    /// Assigned only in OnShow and nulled in OnHide, so Get returns null while no window is shown.
    /// </summary>
    private static MiniShop _instance;
    
    public static MiniShop Get
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The type and callbacks must be stored before Show(null), because OnShow reads them to filter
    /// artikuls and passes the callbacks to each item's Setup. The default type 0 keeps only
    /// artikuls whose typeID is 0.
    /// </summary>
    public static void Show(int artikulType = 0, Action<ArtikulData> applyOk = null, Action<ArtikulData> buyOk = null)
    {
        MiniShop _instance = BaseWindow2.LoadUI("MiniShop") as MiniShop;
        _instance.artikulType = artikulType;
        _instance.onBuySuccess = buyOk;
        _instance.onApplySuccess = applyOk;
        _instance.windowParams.layer = 2;
        _instance.Show(null);
    }



	public override void OnShow(object userData)
	{
		base.OnShow(userData);
        _instance = this;

        SetNpc(npc, 31);
        // Any other type leaves the header and feed label text unchanged.
        switch (artikulType)
        {
            case (int)FeatureType.BossGameBuy:
				feedLabel.text = LocalizationStorage.text("minishop.feed.text");
				header.text = LocalizationStorage.text("minishop.header.text");
            break;
			case (int)FeatureType.FightPvpBuy:
				feedLabel.text = LocalizationStorage.text("minishop_pvp.feed.text");
				header.text = LocalizationStorage.text("minishop_pvp.header.text");
			break;
        }
        buttnCloseLabel.text = LocalizationStorage.text("info_window_buttons.close_button.text");
        List<ArtikulData> artikuls = null;
        GameObject itemObject = null;

        artikuls = Artikuls.Instance.GetArtikulsByFlags(ArtikulData.ARTIFACT_SHOW_IN_MINISTORE_FLAG);
        for (int i = 0; i < artikuls.Count; i++)
        {
            // After RemoveAt(i), the decrement makes the loop recheck index i. For example,
            // removing index 2 of five entries shifts the old index 3 into slot 2, which is then
            // tested instead of being skipped.
            if (artikuls[i].typeID != artikulType)
            {
                artikuls.RemoveAt(i);
                i--;
            }
        }
       
        artikuls.Sort(new ShopArtikulSort());
        for (int i = 0; i < artikuls.Count; i++)
        {
            itemObject = NGUITools.AddChild(itemsGrid.gameObject, storeItem);
            if (DeviceInfo.Get.IsMobile)
            {
                var item = itemObject.GetComponent<StoreItemMobile>();
                item.Setup(artikuls[i], false, onBuySuccess, onApplySuccess);
                // If several built items carried this id, the last one would win.
                if (artikuls[i].id == ArtikulIdLifeElexir)
                {
                    _rectButtonLifeBuy = item.faceButtonApply;
                }
            }
            else
            {
                StoreItem item = itemObject.GetComponent<StoreItem>();
                item.Setup(artikuls[i], false, onBuySuccess, onApplySuccess);
                if (artikuls[i].id == ArtikulIdLifeElexir)
                {
                    _rectButtonLifeBuy = item.buttonApply;
                }
                SetItemFrameNavigations(item.gameObject);
            }
            // The index is zero-padded to three digits, so 7 becomes 007, and names sort in index
            // order for fewer than 1000 items.
            itemObject.name = string.Format("{0:000}", i);
            RSNGUITools.SetActive(itemObject, true);
        }
        itemsGrid.Reposition();

        player.PlayerTutorials.Instance.CheckStartTutorialMetaGame(TutorialNumber.FIRST_BUY_LIFE, false);
        PlayerShop.ShopSessionFirstBuing = true;

        // Pressing down from the close button leads to the first frame inside the last grid child.
        // The count check ensures that child exists.
        if (DeviceInfo.Get.IsAndroidTV && artikuls.Count > 0)
        {
            closeButton.GetComponent<FrameSelection>().onDown = itemsGrid.GetChild(artikuls.Count - 1).GetComponentsInChildren<FrameSelection>(true)[0].gameObject;
        }
        CheckDragEnable();
        EventManager.Get.AddListener(EngineEvent.InventoryUpdate, OnInventoryUpdate);
    }

    private void CheckDragEnable()
    {
        // Dragging is enabled only for more than three items: four can scroll, three cannot.
        itemsScroller.dragEnabled = itemsGrid.GetChildList().size > 3;
    }


    private void SetNpc(UITexture npc, int npcId)
    {
        QuestCharacterData npcData = QuestCharacterStorage.Get.getCharacter(npcId);
        if (npcData == null)
            return;
        npc.mainTexture = npcData.GetTexture(TypeNpcImage.DIALOG);
    }

    /// <summary>
    /// Each frame leads down to the buy button and up to the close button. The buy button's onUp is
    /// overwritten on every pass, so it ends on the last frame of the last item wired.
    /// </summary>
    private void SetItemFrameNavigations(GameObject targetObject)
    {
        if(!DeviceInfo.Get.IsAndroidTV)
        {
            return;
        }

        var itemFrames = targetObject.transform.GetComponentsInChildren<FrameSelection>(true);
        foreach (FrameSelection itemFrame in itemFrames)
        {
            itemFrame.onDown = buttonBuy.gameObject;
            itemFrame.onUp = closeButton.gameObject;
            buttonBuy.GetComponent<FrameSelection>().onUp = itemFrame.gameObject;
        }
    }

    private void OnInventoryUpdate(EngineEvent updateEvent, EventData eventData)
    {
        UpdateItems();
    }

	public override void OnHide()
    {
        // The listener is removed first so later inventory events no longer call UpdateItems on
        // this hidden window.
        EventManager.Get.RemoveListener(EngineEvent.InventoryUpdate, OnInventoryUpdate);
        AudioManager.Play("InterfaceAudioButtonClick");
		base.OnHide();
        _instance = null;
        Release();
	}

    /// <summary>
    /// Returns null unless OnShow built an item with the life elixir id.
    /// </summary>
    public UIRect GetRectButtonBuyLife()
    {
        return _rectButtonLifeBuy;
    }

	public void UpdateItems()
    {
        // Both the desktop and the mobile item components are refreshed, since OnShow sets up
        // either kind depending on the platform.
        StoreItem[] resourceItems = itemsGrid.GetComponentsInChildren<StoreItem>();
	    for (int i = 0; i < resourceItems.Length; i++)
	    {
            resourceItems[i].UpdateItem();
	    }
        StoreItemMobile[] lifeManItems = itemsGrid.GetComponentsInChildren<StoreItemMobile>();
        for (int i = 0; i < lifeManItems.Length; i++)
        {
            lifeManItems[i].UpdateItem();
        }
	}
}
