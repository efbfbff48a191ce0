/*
 * Manages the player's item sets. It counts how many complete sets the inventory holds, checks
 * whether a set can be charged, performs the charge and builds the row-split lists that set
 * screens show. A lazily created singleton reached through Get holds the only state, a reused
 * EventData. Set membership comes from ArtikulsStorage and SetStorage, holdings from
 * PlayerInventory, and collected and charge counts from UserSetStorage. CollectionsSort orders
 * sets for display by charge readiness and then by how many members are held.
 */
using player;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using evbenia;

namespace player {
	
public class PlayerCollections
{
	/// <summary>
	/// Shared by every ChargeCollection call; its Data is overwritten with the set id before the
	/// events fire.
	/// </summary>
	private EventData _eventData = new EventData();	
	/*
	 * Бывшие наборы
	 */
	public PlayerCollections()
	{		
	}
			
	private static PlayerCollections _instance = null;
	public static PlayerCollections Get {
		get {
			if ( _instance == null ) _instance = new PlayerCollections();
			return _instance;
		}
	}
	
		/*
	 * Необходимо засчитывать попадающиеся коллекции в таблицу наСТЕРЕННЫХ
	 */
	public void CheckSetCollected( ArtikulData artikulData  )
	{		
		// Items outside any set have setId 0 and are ignored, and the integration event below is
		// skipped for them too.
		if(artikulData.setId == 0)
			return;
		
		int setId = artikulData.setId;
		
		int currentCount = CollectedCount(setId);
		int collectedCount = GetUserSetCollectedCount(setId);
		
		// Only increases are recorded: holding 3 full sets against a stored count of 1 adds 2,
		// while a drop in holdings leaves the stored count unchanged.
		if(currentCount > collectedCount){
			// означает, что собрали новый элемент + или собрали все с самого начала
			int newCount = currentCount - collectedCount; 
			UserSetStorage.Get.Collected(setId,newCount);
		}
		
		// The integration event is sent for every set item, whether or not the count grew.
		IntegrationEventCollection.Get.setData(0,artikulData.id, false);
		IntegrationsManager.Get.SendEvent(IntegrationEventCollection.Get);
	}
	
	/// <summary>
	/// Returns how many complete sets the inventory could form: the smallest quotient of held count
	/// over setCount among members with setCount above 0. For example, needing A×2 and B×1 while
	/// holding 5 A and 1 B gives min(2, 1) = 1.
	/// </summary>
	public int CollectedCount(int setId)
	{
		List<ArtikulData> artikuls = ArtikulsStorage.Get.artikulsBySet(setId);
		if ( artikuls != null ) {
			// If no member has a positive setCount, nothing lowers this value and int.MaxValue is
			// returned; a null member list returns 0.
			int res = int.MaxValue;
			for(int i = 0; i<artikuls.Count; i++ )
			{
				ArtikulData ad = artikuls[i];
				if ( ad.setCount > 0 ) {
					int count = PlayerInventory.Get.ItemCount(ad.id);
					int cr = count / ad.setCount;
					if ( res > cr )
						res = cr;
				}
			}
			return res;
		}
		return 0;
	}
	
	public int GetUserSetCollectedCount(int setId)
	{			
		UserSetData userSet = UserSetStorage.Get.GetUserSet(setId);
		if(userSet != null)
			return userSet.count;
		else
			return 0;
	}
	
	public void ChargeCollection(int setId)
	{
		// Both checks run before anything is removed, so a rejected charge leaves the inventory
		// untouched.
		if ( !IsChargable(setId) || !CheckSetNeeds(setId) ) {
			UnityEngine.Debug.LogWarning("CANNOT CHARGE COLLECTION: not enough items or needs");
			return;
		}
		SetData set = SetStorage.Get.getSet(setId);
		if ( set.bonusId <= 0 || set.artikulId <= 0 ) {
			UnityEngine.Debug.LogWarning("CANNOT CHARGE COLLECTION: no BONUS or RESULT_ARTIFACTS");
			return;
		}
		
		BonusesStorage.Get.apply(set.bonusId, -1);
		
		List<ArtikulData> artikuls = ArtikulsStorage.Get.artikulsBySet(set.id);
		// Each member is consumed at its setCount, then each need consumes value2 units of artikul
		// value1, and one result artikul is created.
		for(int i =0; i<artikuls.Count; i++ ) {
			ArtikulData ad = artikuls[i];
			PlayerInventory.Get.RemoveArtikul(ad.id,ad.setCount);			
		}
		List<SetNeedData> list = set.setNeedDataList;
		 foreach (var need in list) {
			PlayerInventory.Get.RemoveArtikul(need.value1, need.value2);
		}				
		PlayerInventory.Get.CreateArtikul(set.artikulId, 1);
		UserSetStorage.Get.ChargeCollection(set.id);	
		
		IntegrationEventCollection.Get.setData(setId,0, true);
		IntegrationsManager.Get.SendEvent(IntegrationEventCollection.Get);
		
		// The shared event object carries the set id to the events; they are committed together
		// once the inventory changes are done.
		_eventData.Data = setId;	
		EventManager.Get.FireEvent(EngineEvent.SET_CHARGED, _eventData);
		EventManager.Get.FireEvent(EngineEvent.SELL_ARTIFACT,_eventData);	
		EventManager.Get.FireEvent(EngineEvent.COLLECTION_CHARGED, _eventData);
		EventManager.Get.FireEvent(EngineEvent.COLLECTIONS_UPDATE, _eventData);
		EventManager.Get.FireEvent(EngineEvent.GAME_COLLECTIONS_PROGRESS_HAS_CHANGED, _eventData);
		EventManager.Get.CommitSyncEvents();	
	}
		
	public bool IsCollected(int setId){
		// A set counts as collected as soon as UserSetStorage holds any record for it.
		return UserSetStorage.Get.GetUserSet(setId) != null;
	}
	
	public bool CheckSetNeeds(int setId) {
		SetData set = SetStorage.Get.getSet(setId);
		return CheckSetNeeds(set);
	}
	
	/// <summary>
	/// An empty need list passes; otherwise every need must be met.
	/// </summary>
	public bool CheckSetNeeds(SetData sd) {
		List<SetNeedData> list = sd.setNeedDataList;
		for(int i=0; i<list.Count; i++)
		{
			SetNeedData needData = list[i];
			if ( ! CheckSetNeed(needData) )
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Collects value1 of each unmet need, in list order.
	/// </summary>
	public List<int> GetNeedRequsitsIds(SetData sd) {
		List<int> res = new List<int>();
		for(int i=0; i<sd.setNeedDataList.Count; i++)
		{
			SetNeedData needData = sd.setNeedDataList[i];
			if ( ! CheckSetNeed(needData) ) {
				res.Add(needData.value1);
			}	
		}
		return res;
	}
	
	public bool CheckSetNeed(SetNeedData needData)
	{				
		// Only the ARTIFACT need kind is understood: it requires at least value2 units of artikul
		// value1 in the inventory. Any other kind fails, so a set carrying one can never pass
		// CheckSetNeeds.
		if ( needData.need == "ARTIFACT"  )
		{			
			UserArtikulData ud = PlayerInventory.Get.Artikul(needData.value1);
			if ( ud == null || ud.cnt < needData.value2 )
				return false;
		}			
		else {
			return false;
		}
		return true;
	}
	
	public bool IsChargable(int setId) {
		SetData set = SetStorage.Get.getSet(setId);
		return IsChargable(set);
	}
			
	public bool IsChargable(SetData sd) {	
		UserArtikulData uad = PlayerInventory.Get.Artikul(sd.artikulId);
		// A set whose result artikul is held and currently expiring cannot be charged.
		if ( uad != null && uad.NowExpiring()) {
			return false;
		}		
		List<ArtikulData> artikuls = ArtikulsStorage.Get.artikulsBySet(sd.id);		
		if ( artikuls == null )
			return false;
		// Every member must be held at least setCount times; an empty member list passes.
		for(int i=0;i<artikuls.Count; i++) {
			ArtikulData ad = artikuls[i];
			if ( PlayerInventory.Get.ItemCount(ad.id) < ad.setCount ) {
				return false;
			}		
		}
		return true;
	}
	
	public bool IsChargableAndCompletePrereq(SetData sd) {	
		// Looks the set up again by id for the needs check.
		return IsChargable(sd) && CheckSetNeeds(sd.id);
	}
	
	public List<List<SetData>> GetSearchData(string searchText, int lineLength)
	{
		List<List<SetData>> resList = new List<List<SetData>>();
			
		List<SetData> setsList = SetStorage.Get.getSetsList(true);
		
		// Matching is case-insensitive because both sides are lowercased, and an empty search text
		// matches every set.
		searchText = searchText.ToLower();
		
		List<SetData> filteredList = new List<SetData>();
		
		//filtering list by title
		for(int i=0; i<setsList.Count; i++)
		{
			SetData setData = setsList[i];
			// Title matches come first; sets found only through a member's title follow in
			// set-list order, and the Contains test keeps each set once.
			if(setData.title.ToLower().Contains(searchText) && !filteredList.Contains(setData))
				filteredList.Add(setData);
		}
		
		//filtering list by searching term in item title property
		for(int i=0; i<setsList.Count; i++)
		{
			SetData setData = setsList[i];
			
			List<ArtikulData> artikulsDataList = ArtikulsStorage.Get.artikulsBySet(setData.id);
			for(int j=0; j<artikulsDataList.Count; j++)
			{
				ArtikulData adata = artikulsDataList[j];

				if(adata.title.ToLower().Contains(searchText) && !filteredList.Contains(setData))
					filteredList.Add(setData);
			}
		}
		
		// No match returns null rather than an empty list.
		if(filteredList.Count == 0)
			return null;
		
		//split list
		
		int linesCount = Mathf.CeilToInt((float)filteredList.Count/(float)lineLength);
		
		// Splits the matches into rows of lineLength sets: 7 matches with lineLength 3 give a
		// ceiling of 3 rows, covering indexes 0–2, 3–5 and 6, with the last row shorter.
		int lastEnd = 0;
		for(int i=0; i<linesCount; i++)
		{
			int end = (lastEnd + lineLength >= filteredList.Count)?filteredList.Count:lastEnd + lineLength;
			
			List<SetData> itemList = filteredList.GetRange(lastEnd, end-lastEnd);
			
			resList.Add(itemList);
	
			lastEnd = end;
		}
		
		return resList;
	}
	
	public SetTabData GetTabDataByType(SetType setType, int lineLength)
	{
		SetTabData tabData = new SetTabData();
		
		switch(setType)
		{
		// A type outside these three cases leaves the title unset.
		case SetType.COMMON: tabData.title = LocalizationStorage.text("collections.tab1");
			break;
			
		case SetType.GLOVE: tabData.title = LocalizationStorage.text("collections.tab2");
			break;
			
		case SetType.TRICK: tabData.title = LocalizationStorage.text("collections.tab3");
			break;
		}

		tabData.dataList = getScrollData(setType, lineLength);
		
		return tabData;	
	}
	
	/// <summary>
	/// Counts distinct members held at least once and ignores setCount, so it measures progress
	/// rather than completeness.
	/// </summary>
	public int GetSetCollectedItemCount(int setId)
	{
		int coompletedCount = 0;
		List<ArtikulData> artikulDataList = ArtikulsStorage.Get.artikulsBySet(setId);
		for(int i=0; i<artikulDataList.Count; i++)
			if(PlayerInventory.Get.ItemCount((artikulDataList[i]).id) > 0)
				coompletedCount++;
		
		return coompletedCount;
	}
	
	//always calls wen the player's collect an artikul. And this artikul may be a final artikul in some sets
	public SetData GetSetByFinalItem(ArtikulData artikulData)
	{
		List<SetData> sets = SetStorage.Get.getSetsList(false);
		for(int i=0; i<sets.Count; i++)
		{
			SetData sdata = sets[i];
			if(sdata.artikulId == artikulData.id)
			{
				return sdata;
			}
		}
		
		return null;
	}
	
	private List<List<SetData>> getScrollData(SetType type, int lineLength)
	{		
		List<List<SetData>> resList = new List<List<SetData>>();
		
		List<SetData> setsList = SetStorage.Get.getSetsListByType((int)type);
		
		// Sorting happens before the split, so rows follow CollectionsSort order; a type with no
		// sets yields no rows.
		setsList.Sort(new CollectionsSort());
		
		int linesCount = Mathf.CeilToInt((float)setsList.Count/(float)lineLength);
		
		int lastEnd = 0;
		for(int i=0; i<linesCount; i++)
		{
			int end = (lastEnd + lineLength >= setsList.Count)?setsList.Count:lastEnd + lineLength;
			
			List<SetData> itemList = setsList.GetRange(lastEnd, end-lastEnd);
			
			resList.Add(itemList);

			lastEnd = end;
		}
		
		return resList;
	}
	
	
	public int GetChargedCollection(int setId)
	{
		UserSetData uset = UserSetStorage.Get.GetUserSet(setId);
		if ( uset == null ) return 0;
		// Returns the stored ecount, or 0 when the set has no user record.
		return uset.ecount;
	}
	
	public bool IsArtikulInSet(int setId, int artikulId) {
		
		List<ArtikulData> artikuls = ArtikulsStorage.Get.artikulsBySet(setId);
		
		if ( artikuls == null || artikuls.Count == 0 )
			return false;
		
		for(int i = 0; i < artikuls.Count; i++ )
		{
			if(artikulId == artikuls[i].id)
				return true;
		}
	
		return false;
	}
	
	/// <summary>
	/// Members are checked before needs. countItems is 1 for a direct member whatever its setCount,
	/// and the need's value2 for an ingredient, so an ingredient needing 4 units reports 4.
	/// </summary>
	public bool CheckArtikulInSet(int setId, int artikulId, out int countItems) {
		countItems = 0;
		List<ArtikulData> artikuls = ArtikulsStorage.Get.artikulsBySet(setId);
		
		if ( artikuls == null )
			return false;
		
		for(int i = 0; i < artikuls.Count; i++ )
		{
			if(artikulId == artikuls[i].id)
			{
				countItems = 1;
				return true;
			}
		}
		
		SetData sdata = SetStorage.Get.getSet(setId);
		
		if(sdata == null || sdata.setNeedDataList.Count == 0)
			return false;
		
		for(int i=0; i<sdata.setNeedDataList.Count; i++)
		{
			SetNeedData needData = sdata.setNeedDataList[i];
			if(needData.value1 == artikulId)
			{
				countItems = needData.value2;
				return true;
			}		
		}				
		
		return false;
	}
	
	//returns set's artikuls id with ingredients
	public List<int> GetArtikulsInSet(int setId)
	{
		// Member ids come first, then every need's value1; an id that is both a member and a need
		// appears twice. A null member list returns null.
		List<ArtikulData> artikuls = ArtikulsStorage.Get.artikulsBySet(setId);
		
		if ( artikuls == null )
			return null;
		
		List<int> artikulsId = new List<int>();
		
		for(int i = 0; i < artikuls.Count; i++ )
		{
			artikulsId.Add(artikuls[i].id);
		}
		
		SetData sdata = SetStorage.Get.getSet(setId);
		
		if(sdata == null || sdata.setNeedDataList.Count == 0)
			return artikulsId;

		for(int i=0; i<sdata.setNeedDataList.Count; i++)
		{
			artikulsId.Add(sdata.setNeedDataList[i].value1);		
		}				
		
		
		return artikulsId;
	}
}

/// <summary>
/// Orders sets in three tiers: chargeable with all needs met first, then chargeable only, then by
/// more members held. Equal sets compare as 0, and List.Sort does not keep their original order.
/// </summary>
public class CollectionsSort : IComparer<SetData>
{
	public CollectionsSort () {}
		
	public int Compare(SetData x, SetData y)
	{		
		if(PlayerCollections.Get.IsChargableAndCompletePrereq(x) && !PlayerCollections.Get.IsChargableAndCompletePrereq(y))
			return -1;
		
		if(!PlayerCollections.Get.IsChargableAndCompletePrereq(x) && PlayerCollections.Get.IsChargableAndCompletePrereq(y))
			return 1;
		
		if(PlayerCollections.Get.IsChargable(x) && !PlayerCollections.Get.IsChargable(y))
			return -1;
		
		if(!PlayerCollections.Get.IsChargable(x) && PlayerCollections.Get.IsChargable(y))
			return 1;
		
		if(PlayerCollections.Get.GetSetCollectedItemCount(x.id) > PlayerCollections.Get.GetSetCollectedItemCount(y.id))
			return -1;
		
		if(PlayerCollections.Get.GetSetCollectedItemCount(x.id) < PlayerCollections.Get.GetSetCollectedItemCount(y.id))
			return 1;
		
		return 0;
	}
}
}
