/*
 * Tracks per-player discount records. Static handlers start discounts when the player's level, a
 * finished quest or an elapsed restart time makes them due, and they answer queries about which
 * discounts are active. Setup must run first, since it registers the event listeners and fills the
 * cached available and restart lists that OnTimer reads. Every start goes through ActivateDiscount
 * and StartDiscount, which save a UserDiscountData record and queue the id in _newDiscounts;
 * CheckDiscountsToShow later shows that queue and clears it. Whenever the set of discounts
 * changes, UpdateAvailibleDiscounts fires DISCOUNTS_UPDATED and rebuilds both caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using player;

public class PlayerDiscounts
{	
	/// <summary>
	/// Ids started since the last CheckDiscountsToShow call; it is created lazily, so it stays null
	/// until the first start or check.
	/// </summary>
	private static List<int> _newDiscounts;
	/// <summary>
	/// Cached records with NeedRestart set, rebuilt by GetDiscountsToRestart on every timer tick
	/// and after each update.
	/// </summary>
	private static List<UserDiscountData> _restartDiscounts;
	/// <summary>
	/// Cached records that were active at the last rebuild; OnTimer checks it against the current
	/// state to notice expiry.
	/// </summary>
	private static List<UserDiscountData> _availibleDiscounts;
	
	public PlayerDiscounts(){}	

	public static void Setup()
	{
		EventManager.Get.AddListener(EngineEvent.NEWQUEST_CLOSE_DIALOG, OnEvent);
		EventManager.Get.AddListener(EngineEvent.NEWQUEST_LEVEL_DIALOG, OnLevelUp);		
		EventManager.Get.AddListener(EngineEvent.TIMER_UPDATE, OnTimer);
		
		_availibleDiscounts = GetAllAvailibleDiscounts();
		_restartDiscounts = GetDiscountsToRestart();
		
		// Runs the level check once at startup, so discounts already due start without waiting for
		// a level-up or timer event.
		CheckStartDiscountByLevel();		
	}
	
	public static void OnLevelUp(EngineEvent gameEvent, EventData eventData)
	{
		ContentGroups.Get.UpdateContentGroupsState();
		CheckStartDiscountByLevel();
	}

	private static void CheckStartDiscountByLevel()
	{
		bool discountActivated = false;

		for(int i=0; i<DiscountStorage.Get.Size(); i++)
		{
			DiscountData discountData = DiscountStorage.Get.ObjectAt(i);
			// Quest-linked discounts are started only by OnEvent, and ones whose template start
			// time is still ahead are left for a later tick.
			if ( discountData.NeedQuestId > 0 ) continue;
			if ( discountData.TimeStart > GameInfo.Get.systemTime ) continue;
			bool level = discountData.Level <= Player.Get.playerData.userLevel;
			bool group = ! discountData.isBlockedGroupContent;
			// Any existing record, even a finished or expired one, blocks a level-based start;
			// repeats happen only through the restart path in OnTimer.
			bool notActiv = ! HasDiscountRecords(discountData.Id);
			// The discount is offered only while the player holds none of the missed artikul and
			// has no best-grade item equipped for the missed grade artikul.
			bool artNotInvent = PlayerInventory.Get.ItemCount (discountData.MissedArtikulId) <= 0;
			bool artGradeNotInEqip = ! PlayerEquipment.Get.HasBestGradeItem(discountData.MissedGradeArtikulId);
			if ( level && group && notActiv && artNotInvent && artGradeNotInEqip) {
				ActivateDiscount(discountData);				
				discountActivated = true;
			}
		}		
		
		// Listeners and caches are refreshed once after the loop, not once per started discount.
		if(discountActivated)
			UpdateAvailibleDiscounts();
	}
	
	public static void OnTimer(EngineEvent gameEvent, EventData eventData)
	{
		bool restartWasProcessed = false;
		
		// Level conditions are rechecked on every tick, which also picks up discounts whose
		// template TimeStart has just passed.
		CheckStartDiscountByLevel();
		
		//check restart discounts (discounts that really starts in the past)
		
		_restartDiscounts = GetDiscountsToRestart();
		if(_restartDiscounts != null && _restartDiscounts.Count > 0)
		{
			for(int i=0; i<_restartDiscounts.Count; i++)
			{
				// A record restarts once its restart time is strictly before the current system
				// time.
				if(_restartDiscounts[i].GetTimeToRestart() < GameInfo.Get.systemTime)
				{
					StartDiscount(_restartDiscounts[i]);
					restartWasProcessed = true;
				}
			}
		}
		
		//checking timeout for active discounts
		for(int i=0; i<_availibleDiscounts.Count; i++)
		{
			// One inactive entry is enough to rebuild the caches, so the loop stops there; this
			// covers discounts past their end time and ones finished by FinishDiscount.
			if(!CheckDiscountIsActive(_availibleDiscounts[i].DiscountId))
			{
				UpdateAvailibleDiscounts();
				break;
			}
		}
		
		
		//refresh valid discounts list
		if(restartWasProcessed)
			UpdateAvailibleDiscounts();
	}
	
	public static void OnEvent(EngineEvent gameEvent, EventData eventData)
	{		
		bool eventAlereadyProcessed = false;
		
		if(gameEvent == EngineEvent.NEWQUEST_CLOSE_DIALOG) //QUEST_FIN
		{
			// The quest id arrives in eventData.Data as a boxed int.
			int questId = (int)eventData.Data;
			List<DiscountData> discountsData = DiscountStorage.Get.GetDiscountByQuest(questId);
			if ( discountsData == null )
				return;
			for(int i=0; i<discountsData.Count; i++)
			{				
				DiscountData discountData = discountsData[i];
				// Unlike the level path, this tests activity rather than record existence, so a
				// finished or expired discount tied to the quest is started again on its existing
				// record.
				if(!CheckDiscountIsActive(discountData.Id) && !discountData.isBlockedGroupContent)
				{
					ActivateDiscount(discountData);
					eventAlereadyProcessed = true;
				}				
			}									
		}
		
		if(eventAlereadyProcessed)
			UpdateAvailibleDiscounts();
	}
	
	public static bool HasDiscountRecords(int discountId)
	{
		return UserDiscountStorage.Get.GetDiscountData(discountId) != null;
	}
	
	private static void UpdateAvailibleDiscounts()
	{
		// Listeners run before the caches below are rebuilt; none of the public query methods read
		// those two cached lists.
		EventManager.Get.FireEvent(EngineEvent.DISCOUNTS_UPDATED);
		EventManager.Get.CommitSyncEvents();
				
		_availibleDiscounts = GetAllAvailibleDiscounts();
		_restartDiscounts = GetDiscountsToRestart();
	}
	
	public static List<UserDiscountData> GetDiscountsToRestart()
	{
		List<UserDiscountData> discounts = new List<UserDiscountData>();
		
		for(int i=0; i<UserDiscountStorage.Get.Size(); i++)
		{
			UserDiscountData ud = UserDiscountStorage.Get.ObjectAt(i);
			// Records are dropped when the best-grade item is equipped, or when the template is
			// missing or blocked; the null test before the blocked test keeps the lookup from
			// being dereferenced when it is null.
			if ( PlayerEquipment.Get.HasBestGradeItem(ud.MissedGradeArtikulId) 
				|| DiscountStorage.Get.GetDiscountById(ud.DiscountId) == null
				|| DiscountStorage.Get.GetDiscountById(ud.DiscountId).isBlockedGroupContent) {
				continue;
			}					
			double timeEnd = ud.GetTimeToRestart();
			// Only records flagged for restart by ActivateDiscount qualify, and only while the
			// player holds none of the missed artikul; OnTimer decides whether the restart time
			// has come.
			if(ud.NeedRestart) {
				DiscountData discData = DiscountStorage.Get.GetDiscountById(ud.DiscountId);
				if ( ! discData.isBlockedGroupContent && PlayerInventory.Get.ItemCount(discData.MissedArtikulId) == 0)
					discounts.Add(ud);
			}
		}
		
		return discounts;
	}
	
	public static List<UserDiscountData> GetAllAvailibleDiscounts()
	{
		List<UserDiscountData> discounts = new List<UserDiscountData>();
		
		for(int i=0; i<UserDiscountStorage.Get.Size(); i++)
		{
			UserDiscountData ud = UserDiscountStorage.Get.ObjectAt(i);
			DiscountData discountData = DiscountStorage.Get.GetDiscountById(ud.DiscountId);
			// CheckDiscountIsActive returns false for a missing template, so the && stops before
			// discountData is dereferenced.
			if(CheckDiscountIsActive(ud.DiscountId) && ! discountData.isBlockedGroupContent)
				discounts.Add(ud);
		}
		
		return discounts;
	}
	
	private static void StartDiscount(UserDiscountData userDiscount)
	{	
		// A restart resets the start time to now and clears the finished flag on the same record
		// before saving it.
		userDiscount.TimeStart = GameInfo.Get.systemTime;
		userDiscount.Finished = 0;
		
		UserDiscountStorage.Get.SaveObject(userDiscount);
		
		if(_newDiscounts == null)
			_newDiscounts = new List<int>();
		
		// Only ids active right away are queued for display; a discount whose template TimeStart
		// is still ahead, or whose group is blocked, is saved but not queued.
		if(CheckDiscountIsActive(userDiscount.DiscountId))
			_newDiscounts.Add(userDiscount.DiscountId);
	}
	
	private static void ActivateDiscount(DiscountData discountData)
	{
		// An existing record for the id is reused, so reactivation overwrites it rather than
		// adding a second record.
		UserDiscountData ud = UserDiscountStorage.Get.GetDiscountData(discountData.Id);
		
		if(ud == null)
		{
			ud = UserDiscountStorage.Get.MakeNewObject();
		}	
		
		ud.DiscountId = discountData.Id;
				
		//data for future replacing
		if(discountData.TimeRestart > 0)
		{
			ud.NeedRestart = true;
			ud.MissedGradeArtikulId = discountData.MissedGradeArtikulId;
			// The stored restart value is the timeout plus the restart delay; for example, Timeout
			// 3600 and TimeRestart 7200 give 10800.
			ud.TimeRestart = discountData.Timeout + discountData.TimeRestart;
		}
		else
			ud.NeedRestart = false;
		
		StartDiscount(ud);
	}
	
	/// <summary>
	/// Marks the record finished and notifies listeners without rebuilding the caches; the next
	/// OnTimer tick finds the inactive entry and refreshes them. Unknown ids are ignored.
	/// </summary>
	public static void FinishDiscount(int discountId)
	{
		UserDiscountData ud = UserDiscountStorage.Get.GetDiscountData(discountId);
		
		if(ud == null)
			return;
		
		ud.Finished = 1;
		
		UserDiscountStorage.Get.SaveObject(ud);
		
		EventManager.Get.FireEvent(EngineEvent.DISCOUNTS_UPDATED);
		EventManager.Get.CommitSyncEvents();
	}
	
	/// <summary>
	/// A discount is active only if its record exists and is unfinished, its template exists and is
	/// not blocked, the template start time has been reached and the record's end time is still
	/// ahead; an end time of zero or less means it never expires.
	/// </summary>
	private static bool CheckDiscountIsActive(int discountId)
	{
		UserDiscountData ud = UserDiscountStorage.Get.GetDiscountData(discountId);
		
		if(ud == null)
			return false;
		
		if(ud.Finished > 0)
			return false;
		
		DiscountData discountData = DiscountStorage.Get.GetDiscountById(discountId);

		if(discountData == null)
			return false;
		
		if ( discountData.isBlockedGroupContent )
			return false;
		
		if(GameInfo.Get.systemTime < discountData.TimeStart)
			return false;
		
		if(ud != null)
		{
			double timeEnd = ud.GetTimeEnd();
			if(timeEnd > 0)
				return timeEnd > GameInfo.Get.systemTime;
			else
				return true;
		}
		
		return false;
	}
	
	public static ArtikulData GetFirstArtikulInDiscount(int discountId)
	{
		DiscountData discountData = DiscountStorage.Get.GetDiscountById(discountId);
		
		if(discountData == null)
			return null;
		
		for(int i=0; i<discountData.Elements.Count; i++)
		{
			DiscountElementData discountElementData = discountData.Elements[i];
			// Returns the artikul of the first element whose Type equals 1, or null when no
			// element matches.
			if(discountElementData.Type == 1)
			{
				return ArtikulsStorage.Get.artikul(discountElementData.Value);
			}
		}
		
		return null;
	}
	
	public static ArtikulData GetDiscountBonusData(int discountId)
	{
		DiscountData discountData = DiscountStorage.Get.GetDiscountById(discountId);
		
		if(discountData == null)
			return null;
		
		// Reads the second entry of Elements by index, whatever its Type.
		return ArtikulsStorage.Get.artikul(discountData.Elements[1].Value);
	}
	
	public static bool ArtikulHasActiveDiscounts(int artikulId)
	{
		List<int> ids = DiscountStorage.Get.GetDiscountsWithArtikul(artikulId);
		
		if ( ids == null )
			return false;
		for(int i=0; i<ids.Count; i++)
		{
			if(CheckDiscountIsActive(ids[i])){
				return true;
			}
		}		
		return false;
	}
	
	public static UserDiscountData GetActiveDiscountForArtikul(int artikulId)
	{
		List<int> ids = DiscountStorage.Get.GetDiscountsWithArtikul(artikulId);
		
		if ( ids == null )
			return null;
		
		for(int i=0; i<ids.Count; i++)
		{		
			// Ids are checked in storage order, and the record of the first active discount is
			// returned even if several are active.
			if(CheckDiscountIsActive(ids[i]))
				return UserDiscountStorage.Get.GetDiscountData(ids[i]);
		}		
		return null;
	}
	
	/// <summary>
	/// it's provides to check new unshown discount after closing any dialog
	/// </summary>
	public static void CheckDiscountsToShow(EngineEvent eventType, EventData eventParams)
	{
		if(_newDiscounts == null) _newDiscounts = new List<int>();
		
		for(int i=0; i<_newDiscounts.Count; i++)
		{
			// Ids that stopped being active after they were queued are skipped without opening a
			// window.
			if(!CheckDiscountIsActive(_newDiscounts[i])) continue;

			DiscountWindow.ShowWindow(UserDiscountStorage.Get.GetDiscountData(_newDiscounts[i]));
			DiscountWindow.IsNeedCheckDialogOnExit = true;
		}
		
		// This test uses the queue size before filtering, so a queue holding only inactive ids
		// still suppresses the event, and the event never fires while PlayerLevelup.Get.isReceived
		// is true.
		if (!PlayerLevelup.Get.isReceived // поздравление породит диалоги
			&& _newDiscounts.Count == 0 /* это диалоги со скидками */) {
			EventManager.Get.FireEvent(EngineEvent.NO_DIALOG_DISCOUNTS);
			EventManager.Get.CommitSyncEvents();
		}
		
		_newDiscounts.Clear();
	}	
	
	public static bool HaveNewDiscounts(){
		if(_newDiscounts != null && _newDiscounts.Count != 0){
			return true;
		}
		return false;
	}
}
