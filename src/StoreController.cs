/*
 * Builds store tab data once, at construction, for a given line length and serves it by section.
 * It also checks item locks, uses items, finds the section holding an artikul, and caches textures
 * by artikul id.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreController
{
    /// <summary>
    /// Row width passed to PlayerShop when tab data is built.
    /// </summary>
    private int _lineLength;
    private Dictionary<int, Texture2D> _imageCache;
    private Dictionary<int, ScrollTabData> _storeTabs;

    public StoreController(int lineLength)
    {
        _lineLength = lineLength;
        UpdateStoreData();
        _imageCache = new Dictionary<int, Texture2D>();
    }

    private void UpdateStoreData()
    {
        _storeTabs = new Dictionary<int, ScrollTabData>();
        // Tab 1 is the sale tab built by flag; tabs 2 to 8 are built by section id, so keys run
        // from 1 to 8.
        _storeTabs[1] = PlayerShop.Get.GetTabDataByFlag(1, SHOP_ARTIKUL_TYPE.SALE, LocalizationStorage.text("shop.special"), _lineLength);
        for (int sectionId = 2; sectionId <= 8; sectionId++)
        {
            _storeTabs[sectionId] = PlayerShop.Get.GetTabData(sectionId, _lineLength);
        }
    }

    /// <summary>
    /// An unknown section returns a new empty ScrollTabData rather than null.
    /// </summary>
    public ScrollTabData GetStoreSectionData(int section)
    {
        if (_storeTabs.ContainsKey(section))
        {
            return _storeTabs[section];
        }
        return new ScrollTabData();
    }

    /// <summary>
    /// Returns true when either the level need check or the unlock storage check returns true for
    /// the item.
    /// </summary>
    public static bool CheckItemLocked(ArtikulData data)
    {
        bool lockLevel = Need.CheckNeed(Need.NeedsType.NeedLevel, data.id, data.levelMin);
        bool lockQuestUnlock = UserUnlockStorage.Get.ItemUnlocked(data.id);
        return lockLevel || lockQuestUnlock;
    }

    public void UseItem(ArtikulData artikulData)
    {
        if (artikulData == null)
        {
            return;
        }
        UserArtikulData userArtikul = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
        if (userArtikul == null || !userArtikul.CanUse())
        {
            return;
        }
        var result = player.PlayerInventory.Get.useArtikul(artikulData.id, true, userArtikul);
        // Sync events are committed right after the use call, before its result is checked.
        evbenia.EventManager.Get.CommitSyncEvents();
        if (!result.isResultOk)
        {
            InfoWindow.Show(LocalizationStorage.text("error.cant_use_item"), LocalizationStorage.text(artikulData.UseError(result.result)));
            return;
        }

        // Only results for typeID 7 or groupID 48 are passed to DropManager.
        if (artikulData.typeID == 7 || artikulData.groupID == 48)
        {
            DropManager.Get.addCommandResult(result);
        }
    }

    /// <summary>
    /// Scans every tab except the sale tab, and the last match found wins. For example, a match in
    /// section 3 at row 4 returns 2 and sets scrollItemIndex to 4. With no match it returns 0 and
    /// leaves scrollItemIndex unchanged.
    /// </summary>
    public int GetSectionByArtiukul(int startArtikulId, ref int scrollItemIndex)
    {
        int sectionIndex = 0;
        foreach (KeyValuePair<int, ScrollTabData> data in _storeTabs)
        {
            if (data.Key != 1)
            {
                int section = data.Key;
                ScrollTabData tabData = data.Value;
                for (int i = 0; i < tabData.dataList.Count; i++)
                {
                    for (int j = 0; j < tabData.dataList[i].Count; j++)
                    {
                        if (tabData.dataList[i][j] == startArtikulId)
                        {
                            sectionIndex = (section - 1);
                            scrollItemIndex = i;
                        }
                    }
                }
            }
        }
        return sectionIndex;
    }

    /// <summary>
    /// Each artikul id loads its texture once and reuses it afterwards, including a null texture.
    /// </summary>
    public Texture2D GetImage(ArtikulData artikulData)
    {
        if (!_imageCache.ContainsKey(artikulData.id))
        {
            _imageCache.Add(artikulData.id, artikulData.GetTexture());
        }
        return _imageCache[artikulData.id];
    }
}
