/*
 * Builds the scrollable shop tabs: for a tab chosen by its sort position, it collects artikul ids
 * either from every artifact type bound to that tab or from a sticker flag, drops the ones the
 * player may not see, and cuts the rest into rows of a fixed length. Both tab builders use the
 * same two filters, IsBlockContentGroupArtikulData and ShopAvailable. They also split rows the
 * same way, so a change to visibility or row layout has to be made on both paths. The class has no
 * instance fields, and every call returns a new ScrollTabData.
 */
using UnityEngine;
using player;

/// <summary>
/// Result of a tab build: dataList holds rows of artikul ids, each at most lineLength long. The
/// description is localized text. The title is localized in GetTabData but taken as given in
/// GetTabDataByFlag.
/// </summary>
public class ScrollTabData
{
	public System.Collections.Generic.List<System.Collections.Generic.List<int>> dataList = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
	public string title = string.Empty;
	public string description = string.Empty;
}

public class PlayerShop {
	private static PlayerShop	_instance = null;
	static public bool ShopSessionFirstBuing = true;

	/// <summary>
	/// Created on first read and reused by every later call.
	/// </summary>
	static public PlayerShop 	Get
	{
		get {
			if (_instance == null)
			{
				_instance = new PlayerShop();
			}
			
			return _instance;
		}
	}
	
	public PlayerShop()
	{
	}
	
	/// <summary>
	/// The tab at sortIndex supplies only the description. The ids come from all artikuls carrying
	/// the sticker flag, filtered as in StoreArtikulsIDsByStickerFlag, and the title is the
	/// caller's string, not localized here.
	/// </summary>
	public ScrollTabData GetTabDataByFlag(int sortIndex, int flag, string title, int lineLength)
	{
		ScrollTabData tabData = new ScrollTabData();

		ArtikulTabData tab = ArtikulTabStorage.Get.GetTabDataBySort(sortIndex);		
		System.Collections.Generic.List<System.Collections.Generic.List<int>> listAll = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
		System.Collections.Generic.List<int> list = StoreArtikulsIDsByStickerFlag(flag);
		if (list != null)
		{
			// Number of rows, rounded up; lineLength must be positive. Example: 7 ids with
			// lineLength 3 give ceil(7/3) = 3 rows.
			int lineCount = Mathf.CeilToInt((float)list.Count / lineLength);
			int intervalRange = 0;
			for (int i = 0; i < lineCount; i++)
			{
				int diff = intervalRange + lineLength;
				// The last row is clipped to the list end: continuing the example, starts 0, 3 and
				// 6 give rows of 3, 3 and 1 ids.
				int max = (diff < list.Count) ? diff : list.Count;
				System.Collections.Generic.List<int> range = list.GetRange(intervalRange, max - intervalRange);
				listAll.Add(range);
				intervalRange = max;
			}
		}
		
		tabData.dataList = listAll;
		tabData.title = title;
		tabData.description = LocalizationStorage.text(tab.description);

		return tabData;
	}
	
	/// <summary>
	/// Builds a tab from every artifact type assigned to it, in the order the type storage returns
	/// them. Each type's rows are appended separately, so a new type always starts a new row and a
	/// type's last row may be short.
	/// </summary>
	public ScrollTabData GetTabData(int sortTabIndex, int lineLength)
	{
		ScrollTabData tabData = new ScrollTabData();
		
		ArtikulTabData tab = ArtikulTabStorage.Get.GetTabDataBySort(sortTabIndex);		
		int tabID = tab.id;
		System.Collections.Generic.List<System.Collections.Generic.List<int>> listAll = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
		System.Collections.Generic.List<int> typesIds = GetShopTabTypesIds(tabID);
		for(int typeIndex = 0; typeIndex < typesIds.Count; typeIndex++)
		{
			listAll.AddRange(UpdateStoreSectionData(typesIds[typeIndex], lineLength));
		}
		
		tabData.dataList = listAll;
		tabData.title = LocalizationStorage.text(tab.title);
		tabData.description = LocalizationStorage.text(tab.description);

		return tabData;
	}
	
	/// <summary>
	/// Says whether one artikul may be listed now and returns false at the first check that rejects
	/// it. It rejects items outside their store time window, buy-limited items once the player's
	/// level reaches levelMax, admin-only items for a non-admin, free items the player does not
	/// already own, and items flagged hidden from the store.
	/// </summary>
	public bool ShopAvailable(ArtikulData artikulData)
	{
		// The clock is read only when a time bound is set; otherwise currTime stays 0, but then
		// both bounds are 0 or less and neither time check can fire.
		long currTime = 0;
		if(artikulData.storeTimeEnd > 0 || artikulData.storeTimeStart > 0)
		{
			currTime = evbenia.GameInfo.Get.systemTime;
		}
		// A bound of 0 or less leaves that side open; for example start 100 with end 0 accepts any
		// time from 100 on.
		if ((artikulData.storeTimeStart > 0 && currTime < artikulData.storeTimeStart) ||
			(artikulData.storeTimeEnd > 0 && currTime > artikulData.storeTimeEnd))
		{
			return false;
		}
		if((artikulData.storeLimitBuy > 0) && player.Player.Get.playerData.userLevel >= artikulData.levelMax)
		{
			return false;
		}
		if(((artikulData.flags & ArtikulData.ARTIFACT_SELL_ONLY_FOR_ADMIN_FLAG) != 0) && !player.Player.Get.IsAdmin)
		{
			return false;
		}
		// Items priced 0 are listed only while the inventory holds at least one of them.
		if(artikulData.price == 0 && player.PlayerInventory.Get.ItemCount(artikulData.id) <= 0)
		{
			return false;
		}
		if((artikulData.flags & ArtikulData.ARTIFACT_NOT_SHOW_IN_STORE_FLAG) != 0)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Maps the tab's artifact types to their ids and returns an empty list when the storage has
	/// none, in which case GetTabData yields no rows.
	/// </summary>
	System.Collections.Generic.List<int> GetShopTabTypesIds(int tabID)
	{
		System.Collections.Generic.List<ArtifactTypeData> typesData = ArtifactTypeStorage.Get.GetTypeDataByStoreTab(tabID);
		System.Collections.Generic.List<int> typesIds = new System.Collections.Generic.List<int>();
		if(typesData != null)
		{
			for(int index = 0; index < typesData.Count; index++)
			{
				ArtifactTypeData dt = typesData[index];
				typesIds.Add(dt.id);
			}
		}
		return typesIds;
	}

	/// <summary>
	/// typeIndex receives a type id from GetTabData; rows are cut exactly as in GetTabDataByFlag.
	/// </summary>
	System.Collections.Generic.List<System.Collections.Generic.List<int>> UpdateStoreSectionData(int typeIndex, int lineLength)
	{
		System.Collections.Generic.List<System.Collections.Generic.List<int>> listAll = new System.Collections.Generic.List<System.Collections.Generic.List<int>>();
		System.Collections.Generic.List<int> list = StoreArtikulsIDsByType(typeIndex);
		if(list != null)
		{
			int lineCount = Mathf.CeilToInt((float)list.Count / lineLength);
			int intervalRange = 0;
			for(int i = 0; i < lineCount; i++)
			{
				int diff = intervalRange + lineLength;
				int max = (diff < list.Count) ? diff : list.Count;
				System.Collections.Generic.List<int> range = list.GetRange(intervalRange, max - intervalRange);
				listAll.Add(range);
				intervalRange = max;
			}
		}
		return listAll;
	}
	
	/// <summary>
	/// Keeps the order in which the sticker-flag lookup returns artikuls; unlike the per-type path,
	/// nothing is sorted here.
	/// </summary>
	System.Collections.Generic.List<int> StoreArtikulsIDsByStickerFlag(int flag)
	{
		System.Collections.Generic.List<int> artikuls = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<ArtikulData> list = Artikuls.Instance.GetArtikulIDsByStickerFlags(flag);
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				ArtikulData artikulData = list[i];
				if(IsBlockContentGroupArtikulData(artikulData) || !ShopAvailable(artikulData))
				{
					continue;
				}
				artikuls.Add(artikulData.id);
			}
		}
		return artikuls;
	}
	
	System.Collections.Generic.List<int> StoreArtikulsIDsByType(int type)
	{
		System.Collections.Generic.List<int> artikuls = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<ArtikulData> list = Artikuls.Instance.ArtikulsByType(type);
		if(list != null)
		{
			// Sorted ascending by storeSort before filtering, so each type's rows follow store
			// order.
			list.Sort(new ShopArtikulSort());
			for(int i = 0; i < list.Count; i++)
			{
				ArtikulData artikulData = list[i];
				if(IsBlockContentGroupArtikulData(artikulData) || !ShopAvailable(artikulData))
				{
					continue;
				}
				artikuls.Add(artikulData.id);
			}
		}
		return artikuls;
	}

	/// <summary>
	/// Hides an artikul in a blocked content group unless the player has a usable copy of its pack
	/// artikul, or of the artikul itself when pktArtikulId is 0. Items outside a blocked group are
	/// never hidden by this check.
	/// </summary>
	bool IsBlockContentGroupArtikulData(ArtikulData artikulData)
	{
		int pkartikulId = (artikulData.pktArtikulId != 0) ? artikulData.pktArtikulId : artikulData.id;
		UserArtikulData userArt = player.PlayerInventory.Get.Artikul(pkartikulId);
		bool isContainsItem = (userArt == null) ? false : userArt.CanUse();
		return (artikulData.isBlockedGroupContent && !isContainsItem);
	}
}
