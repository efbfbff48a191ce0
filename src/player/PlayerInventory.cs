/*
 * Manages the player's owned artikuls through a lazily created singleton over UserArtikulsStorage
 * and the ArtikulsStorage catalog. AddArtikul, CreateArtikul and RemoveArtikul save or delete
 * storage records and fire ARTIFACT_BUY so listeners can refresh. Creating a new record also
 * triggers quest, energy, mana, collection and equipment-grade checks. useArtikul runs an
 * artikul's actions and, for bag use, fires ARTIFACT_USED and removes one unit. CheckApplyModifier
 * turns pending skill values into run buffs and clears them. The other members filter records by
 * flag, type, newness or grade, or split id lists into fixed-length rows for scroll tabs. One
 * _eventData object is reused for every fire, so its Data is overwritten each time.
 */
using UnityEngine;
using System.Collections.Generic;
using evbenia;
using evbenia.network;
using player;
using BoInterface;
using Amf;
using evbenia.integrations;

/**
 * class PlayerInventory
 * @namespace player
 */
namespace player
{
	/**
	 * Manage player inventory
	 * @class PlayerInventory
	 */
	public sealed class PlayerInventory
	{
		/**
		 * Event data
		 * @var EventData
		 */
		EventData _eventData = new EventData( null );
		/**
		 * Constructor init instance and keep Singleton pattern
		 * @private
		 * @constructor
		 */
		private PlayerInventory()                             { }
		
		/**
		 * PlayerInventory instance
		 * @var PlayerInventory
		 */
		private static PlayerInventory _instance              = null;
		/**
		 * PlayerInventory singleton
		 * static
		 * @var PlayerInventory
		 */
		public static PlayerInventory Get
		{
			// The instance is built on first read, and the private constructor blocks any other
			// creation.
			get
			{
				if(_instance == null)
				{
					_instance = new PlayerInventory();
				}
				
				return _instance;
			}
		}
		
		/// <summary>
		/// Dispatches on sign. Zero returns 0, and a positive count goes to CreateArtikul. A
		/// negative count removes its magnitude and returns the removed amount negated; for
		/// example, -3 with 2 held removes 2 and returns -2.
		/// </summary>
		public int AddArtikul(int artikulID, int cnt=1)
		{
			if(cnt == 0)
			{
				return 0;
			}
			else if(cnt < 0)
			{
				return -RemoveArtikul(artikulID, -cnt);
			}
			
			return CreateArtikul(artikulID, cnt);
		}
		
		/**
		 * Create artikul
		 * @param artikulId Int
		 * @param cnt Int
		 * @return Int
		 */
		public int CreateArtikul(int artikulId, int cnt = 1, bool amulet = false)
		{
			// Non-positive counts change nothing and report 0.
			if(cnt <= 0)
			{
				return 0;
			}

			// The existing record, or null, is looked up before the catalog check. An unknown
			// catalog id still returns 0 below without touching storage.
			UserArtikulData userArt = Artikul(artikulId);
			ArtikulData artData = ArtikulsStorage.Get.artikul(artikulId);
			
			if(artData == null)
			{
				Debug.LogWarning(string.Format("No artikul found to create {0}", artikulId));

				return 0;
			}
			// Expiry is absolute: current system time plus the catalog duration, such as 1000 +
			// 3600 = 4600. Non-amulets keep 0.
			double timeExpire   = 0;
			if(amulet)
			{
				timeExpire  = GameInfo.Get.systemTime + artData.expireTime;
			}
			// Create the user's artikul data.
			UserArtikulsStorage userCol = UserArtikulsStorage.Get;
			bool isNewItem = false;
			// Amulets always get a fresh record so each carries its own expiry. Other artikuls
			// stack onto the existing record's cnt.
			if(userArt == null || amulet)
			{
				userArt = userCol.MakeNewObject() as UserArtikulData;
				userArt.artikulId = artikulId;
				userArt.cTime = GameInfo.Get.systemTime;
				userArt.timeExpire = timeExpire;
				userArt.cnt = cnt;
				// The pre-increment gives the new record lasRef + 1 and stores that value back as
				// the latest reference.
				userArt.refId = ++userCol.lasRef;
				userArt.grade = 0;
				isNewItem = true;
				PlayerQuest.Instance.CheckAddNewUserQuest();
			}
			else
			{
				userArt.cnt += cnt;
			}
			// Set even when stacking, so stacked items also show up in GetNewItems and
			// GetNewItemsIds.
			userArt.isNew = 1;
			userCol.SaveObject(userArt);
			
			// The max energy and mana refresh runs only when a record was created, not when cnt
			// grew.
			if(isNewItem)
			{
				CheckEquipmentMaxEnergyBonus(artData);
				PlayerLevelInfo.Get.UpdateManaModifier();
			}
			// ARTIFACT_BUY is fired only when the record carries no positive expiry time.
			if(userArt.timeExpire <= 0)
			{
				_eventData.Data = artikulId;
				EventManager.Get.FireEvent(EngineEvent.ARTIFACT_BUY, _eventData);
				EventManager.Get.CommitSyncEvents();
			}
			
			// The collection set check runs only for non-amulet artikuls that belong to a set.
			if(!amulet && artData.setId > 0)
			{
				PlayerCollections.Get.CheckSetCollected(artData);
			}
			PlayerEquipment.Get.UpdateTopGradesMap(userArt);
			
			// Returns the requested count, not the record's new total.
			return cnt;
		}
		
		/**
		 * Used at run.
		 */
		public void CheckApplyModifier()
		{
			// Data is cleared so the BONUS_ACQUIRED fire at the end happens only if some block
			// below set it. Each block overwrites it, so the event reports the last bonus applied.
			// Each block also zeroes the skill values it consumed, so a second call does not
			// reapply them.
			_eventData.Data = null;
			
			// timeModifier carries over between blocks. The trailing max-HP buff uses the duration
			// of the last block that ran, or 0 if none did.
			int timeModifier = 0;
			bool existShadowDanceModifier = false;
			
			Buff modifyer = null;
			// Dream soul
			if(PlayerSkills.Get.durationDreamSoul > 0)
			{
				timeModifier = PlayerSkills.Get.durationDreamSoul;
				
				modifyer = new DecreaserMaxSpeed(PlayerSkills.Get.decreaserMaxPlayerSpeed, timeModifier, BuffType.Cooldown);
				modifyer.Source = Buff.BuffSource.DreamSoul;
				PlayerBuffsContainer.@get.AddBuff(modifyer);
				
				modifyer = new DecreaserDistanceSpeed(timeModifier, PlayerSkills.Get.decreaserLevelIncrementSpeed, BuffType.Cooldown);
				modifyer.Source = Buff.BuffSource.DreamSoul;
				PlayerBuffsContainer.@get.AddBuff(modifyer);
				
				_eventData.Data = BonusType.DreamSoul;
				PlayerSkills.Get.durationDreamSoul = 0;
				PlayerSkills.Get.decreaserMaxPlayerSpeed = 0;
				PlayerSkills.Get.decreaserLevelIncrementSpeed = 0;
			}
			// Eagle
			if(PlayerSkills.Get.durationEagle > 0)
			{
				timeModifier = PlayerSkills.Get.durationEagle;
				
				IncreaserSpeed ispeedBuff= new IncreaserSpeed(timeModifier, PlayerSkills.Get.addToSpeedPlayer, BuffType.Cooldown);
				ispeedBuff.Source = Buff.BuffSource.Eagle;
				PlayerBuffsContainer.@get.AddBuff(ispeedBuff);
				
				Invulnerability invulnerabilityBuff = new Invulnerability(false, timeModifier, BuffType.Cooldown);
				invulnerabilityBuff.Source = Buff.BuffSource.Eagle;
				PlayerBuffsContainer.@get.AddBuff(invulnerabilityBuff);
				
				// This block zeroes speedMagnet and radiusMagnet after use, so the Magnet block
				// later in the same call reads them after that reset.
				Magnet magnetBuff = new Magnet(timeModifier, PlayerSkills.Get.speedMagnet, PlayerSkills.Get.radiusMagnet, BuffType.Cooldown);
				magnetBuff.Source = Buff.BuffSource.Eagle;
				PlayerBuffsContainer.@get.AddBuff(magnetBuff);
			
				EagleBuff eagleBuff = new EagleBuff(timeModifier, BuffType.Cooldown, 0f);
				eagleBuff.Source = Buff.BuffSource.Eagle;
				PlayerBuffsContainer.@get.AddBuff(eagleBuff);
			
				_eventData.Data = BonusType.Eagle;
				PlayerSkills.Get.durationEagle = 0;
				PlayerSkills.Get.addToSpeedPlayer = 0;
				PlayerSkills.Get.speedMagnet = 0;
				PlayerSkills.Get.radiusMagnet = 0;
			}
			// Invulnerability
			if(PlayerSkills.Get.durationInvulnerability > 0)
			{
				timeModifier = PlayerSkills.Get.durationInvulnerability;
				
				PlayerBuffsContainer.@get.AddBuff(new Invulnerability(false, timeModifier, BuffType.Cooldown));
				
				_eventData.Data = BonusType.Invulnerability;
				PlayerSkills.Get.durationInvulnerability = 0;
			}
			// Magnet
			if(PlayerSkills.Get.durationMagnet > 0)
			{
				timeModifier = PlayerSkills.Get.durationMagnet;
				
				PlayerBuffsContainer.@get.AddBuff(new Magnet(timeModifier, PlayerSkills.Get.speedMagnet, PlayerSkills.Get.radiusMagnet, BuffType.Cooldown));
				
				_eventData.Data = BonusType.Magnet;
				PlayerSkills.Get.durationMagnet = 0;
				PlayerSkills.Get.speedMagnet = 0;
				PlayerSkills.Get.radiusMagnet = 0;
			}
			// Shadow dance
			if(PlayerSkills.Get.durationShadowDance > 0)
			{
				timeModifier = PlayerSkills.Get.durationShadowDance;
				
				modifyer = new IncreaserMaxHitPoint(PlayerSkills.Get.increaserMaxHp, timeModifier, BuffType.Cooldown);
				modifyer.Source = Buff.BuffSource.ShadowDance;
				PlayerBuffsContainer.@get.AddBuff(modifyer);
				
				modifyer = new IncreaserMaxMana(PlayerSkills.Get.increaserMaxMana, timeModifier, BuffType.Cooldown);
				modifyer.Source = Buff.BuffSource.ShadowDance;
				PlayerBuffsContainer.@get.AddBuff(modifyer);
				
				_eventData.Data = BonusType.ShadowDance;
				existShadowDanceModifier = true;
				PlayerSkills.Get.durationShadowDance = 0;
				PlayerSkills.Get.increaserMaxHp = 0;
				PlayerSkills.Get.increaserMaxMana = 0;
			}
			// Absorbd damage+ create shield
			if(PlayerSkills.Get.absorbDamage > 0)
			{
				// The shield is triggered by a positive absorbDamage, and its duration comes from
				// durationShield.
				timeModifier = PlayerSkills.Get.durationShield;
				
				modifyer = new Shield(PlayerSkills.Get.absorbDamage, timeModifier, BuffType.Cooldown);
				modifyer.Source = Buff.BuffSource.DragonScale;
				PlayerBuffsContainer.@get.AddBuff(modifyer);
				
				// Shadow dance keeps priority in the reported bonus; the shield only labels the
				// event when shadow dance did not run.
				if(!existShadowDanceModifier)
				{
					_eventData.Data = BonusType.DragonShield;
				}
				PlayerSkills.Get.absorbDamage = 0;
				PlayerSkills.Get.durationShield = 0;
			}
			// Increase rage
			if(PlayerSkills.Get.increaserRage > 0)
			{
				// Rage is added straight to the level value, not as a timed buff.
				PlayerLevelInfo.Get.currentRage += PlayerSkills.Get.increaserRage;
				PlayerSkills.Get.increaserRage = 0;
			}
			
			// Reached with a positive increaserMaxHp only when shadow dance did not run. The
			// shadow dance block already consumed and zeroed that value.
			if(PlayerSkills.Get.increaserMaxHp > 0 && !existShadowDanceModifier)
			{
				modifyer = new IncreaserMaxHitPoint(PlayerSkills.Get.increaserMaxHp, timeModifier, BuffType.Cooldown);
				modifyer.Source = Buff.BuffSource.DragonScale;
				PlayerBuffsContainer.@get.AddBuff(modifyer);
				PlayerSkills.Get.increaserMaxHp = 0;
			}
			
			// At most one BONUS_ACQUIRED is fired per call, however many blocks applied.
			if(_eventData.Data != null)
			{
				EventManager.Get.FireEvent( EngineEvent.BONUS_ACQUIRED, _eventData );
				EventManager.Get.CommitSyncEvents();
			}
		}
		
		/**
		 * Refresh max energy when a new equipment item has a base ENERGY_MAX skill
		 * @param artikulData ArtikulData
		 * @return void
		 */
		private void CheckEquipmentMaxEnergyBonus(ArtikulData artikulData)
		{
			// Acts only for artikuls that have an equipment record. The first skill that is
			// ENERGY_MAX at grade 0 recomputes and stores max energy once, then the loop stops.
			EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId(artikulData.id);
			SubStorage<ArtikulSkill> skills = artikulData.skills;
			if(equipment != null)
			{
				for(int i = 0; i < skills.Count; i++)
				{
					if(skills[i].skillId == "ENERGY_MAX" && skills[i].grade == 0)
					{
						long maxEnergy = EnergyHelper.Get.GetMaxEnergyValue();
						PlayerSkills.Get.SetSkill("ENERGY_MAX", maxEnergy);
						break;
					}
				}
			}
		}
		
		/**
		 * Check artikul expire
		 * @param artikulId Int
		 * @return void
		 */
		public void CheckExpire(int artikulId)
		{
			// Removes a single unit when the held record reports it has expired.
			UserArtikulData userArtikul = Artikul(artikulId);
			if (userArtikul.isExpire)
				RemoveArtikul(artikulId, 1);
		}
		
		/**
		 * Remove artikul
		 * @param artikulId 
		 * @param cnt Int
		 * @return Int
		 */
		public int RemoveArtikul(int artikulId, int cnt, int skipByFlags = 0)
		{
			// Resolves the id to the held record and delegates. A missing record yields 0.
			return RemoveArtikul(Artikul(artikulId), cnt, skipByFlags);
		}
		
		public int RemoveArtikul(UserArtikulData userArtData, int cnt, int skipByFlags = 0)
		{
			// No record or a non-positive count removes nothing and returns 0.
			if(userArtData == null || cnt <= 0)
			{
				return 0;
			}
			// A skipByFlags of 0 disables this check. Otherwise any shared bit blocks removal; for
			// example, flags 6 with mask 2 returns 0.
			if(skipByFlags != 0 && (userArtData.flags & skipByFlags) != 0)
			{
				return 0;
			}
			
			// The removal is clamped to the held amount and deletes the record. For example,
			// holding 2 and asking for 5 deletes it and returns 2; asking for 1 leaves 1 and
			// saves.
			if(userArtData.cnt <= cnt)
			{
				cnt = userArtData.cnt;
				UserArtikulsStorage.Get.RemoveObject(userArtData);
			}
			else
			{
				userArtData.cnt -= cnt;
				UserArtikulsStorage.Get.SaveObject(userArtData);
				
			}
			
			// ARTIFACT_BUY is fired for removals as well, with the removed artikul id.
			_eventData.Data = userArtData.artikulId;
			EventManager.Get.FireEvent(EngineEvent.ARTIFACT_BUY, _eventData);
			EventManager.Get.CommitSyncEvents();
			
			return cnt;
		}
		
		/// <summary>
		/// A record matches when it shares any bit with the flag, not necessarily all of them.
		/// </summary>
		public List<UserArtikulData> GetArtikulByFlag(int flag)
		{
			List<UserArtikulData> result = new List<UserArtikulData>();
			for(int i = 0; i < UserArtikulsStorage.Get.Size(); i++)
			{
				UserArtikulData userArtData = UserArtikulsStorage.Get.ObjectAt(i);
				if((userArtData.flags & flag) != 0)
				{
					result.Add(userArtData);
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Uses the same any-bit match as GetArtikulByFlag but collects only artikul ids.
		/// </summary>
		public List<int> GetArtikulIDsByFlag(int flag)
		{
			List<int> result = new List<int>();
			for(int i = 0; i < UserArtikulsStorage.Get.Size(); i++)
			{
				UserArtikulData userArtData = UserArtikulsStorage.Get.ObjectAt(i);
				if((userArtData.flags & flag) != 0)
				{
					result.Add(userArtData.artikulId);
				}
			}
			
			return result;
		}

		/**
		 * Get artikul cnt
		 * @param artikulId Int
		 * @return Int
		 */
		public int ItemCount(int artikulId)
		{
			// An artikul the player does not hold counts as 0.
			UserArtikulData userArtikul = Artikul(artikulId);
			
			if(userArtikul == null)
			{
				return 0;
			}
			
			return userArtikul.cnt;
		}
		
		/// <summary>
		/// Returns null when the player holds no record for the id; callers such as ItemCount check
		/// for that.
		/// </summary>
		public UserArtikulData Artikul(int artikulId)
		{
			return UserArtikulsStorage.Get.SearchItemIntKey(2, artikulId);
		}
		
		public List<UserArtikulData> ArtikulsBySkill(string skillId)
		{
			return UserArtikulsStorage.Get.SearchList<string>(3, skillId);
		}
		
		public List<UserArtikulData> ArtikulsByAmulet(int artikulId)
		{
			return UserArtikulsStorage.Get.SearchList<int>(5, artikulId);
		}
		
		public List<UserArtikulData> ArtikulsByType(int type)
		{
			return UserArtikulsStorage.Get.SearchList<int>(4, type);
		}
		
		/// <summary>
		/// Passes through a null search result as null. Otherwise it maps records to their artikul
		/// ids in search order.
		/// </summary>
		public List<int> ArtikulsIDsByType(int type)
		{
			List<int> IDs = new List<int>();
			List<UserArtikulData> uArData = ArtikulsByType(type);
			if(uArData != null)
			{
				for(int i=0; i<uArData.Count; i++)
				{
					UserArtikulData arData = uArData[i];
					IDs.Add(arData.artikulId);
				}
				
				return IDs;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// A positive GearId marks an equipment record as equipped.
		/// </summary>
		public List<UserEquipmentData> EquipedArtifacts()
		{
			List<UserEquipmentData> result = new List<UserEquipmentData>();
			for(int i = 0; i < UserEquipmentStorage.Get.Size(); i++)
			{
				UserEquipmentData userArt = UserEquipmentStorage.Get.ObjectAt(i);
				if(userArt.GearId > 0)
				{
					result.Add(UserEquipmentStorage.Get.ObjectAt(i));
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Equipped entries whose linked artikul is missing from the catalog are left out.
		/// </summary>
		public List<ArtikulData> EquipedArtifactsAsArtikuls()
		{
			List<UserEquipmentData> uAData = EquipedArtifacts();
			List<ArtikulData> arData = new List<ArtikulData>();
			for(int i = 0; i < uAData.Count; i++)
			{
				ArtikulData art = ArtikulsStorage.Get.artikul(uAData[i].LinkedArtikulID);
				if(art != null)
				{
					arData.Add(art);
				}
			}
			
			return arData;
		}

		/**
		 * Get new items as user artikuls
		 * @return List
		 */
		public List<UserArtikulData> GetNewItems()
		{
			List<UserArtikulData> result = new List<UserArtikulData>();
			for(int i = 0; i < UserArtikulsStorage.Get.Size(); i++)
			{
				UserArtikulData userArt = UserArtikulsStorage.Get.ObjectAt(i);
				if(userArt.isNew == 1)
				{
					result.Add(userArt);
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Only new items that are neither collection pieces nor equipment are listed. The catalog
		/// record is read for every held artikul to test setId.
		/// </summary>
		public List<int> GetNewItemsIds()
		{
			List<int> result = new List<int>();
			for(int i = 0; i < UserArtikulsStorage.Get.Size(); i++)
			{
				UserArtikulData userArt = UserArtikulsStorage.Get.ObjectAt(i);
				ArtikulData artData = ArtikulsStorage.Get.artikul(userArt.artikulId);
				bool isEquipment = PlayerEquipment.Get.IsEquipment(userArt.artikulId);
				bool isCollectionItem = artData.setId > 0;
				if(userArt.isNew == 1 && !isCollectionItem && !isEquipment)
				{
					result.Add(userArt.artikulId);
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Resets isNew on the loaded records in place; no SaveObject call is made here.
		/// </summary>
		public void ClearNewItems()
		{
			for(int i = 0; i < UserArtikulsStorage.Get.Size(); i++)
			{
				UserArtikulData userArt = UserArtikulsStorage.Get.ObjectAt(i);
				userArt.isNew = 0;
			}
		}

		/**
		 * Get tab types
		 * @param tabId Int
		 * @return List
		 */
		public List<int> GetInventoryTabTypesIds(int tabID)
		{
			// Returns an empty list when the tab has no types.
			List<ArtifactTypeData> types = ArtifactTypeStorage.Get.GetTypeDataByInventoryTab(tabID);
			List<int> IDs = new List<int>();
			if(types != null)
			{
				for(int i = 0; i < types.Count; i++)
				{
					ArtifactTypeData tData = types[i];
					IDs.Add(tData.id);
				}
			}
			
			return IDs;
		}
		
		public ScrollTabData GetTabDataNew(int _lineLength, string title)
		{
			ScrollTabData result = new ScrollTabData();
			List<List<int>> dataList = new List<List<int>>();

			List<int> IDs = Get.GetNewItemsIds();
			if(IDs != null)
			{
				// Splits ids into rows of _lineLength. For example, 7 ids with length 3 give
				// ceil(7/3) = 3 rows: [0,3), [3,6) and [6,7).
				int sectionsCount = Mathf.CeilToInt((float)IDs.Count / (float)_lineLength);
				int i, start = 0, end = 0;
				for(i = 0; i < sectionsCount; i++)
				{
					end = ((start + _lineLength) < IDs.Count) ? (start + _lineLength) : (IDs.Count);
					List<int> artikulIDs = IDs.GetRange(start, end - start);
					dataList.Add(artikulIDs);
					start = end;
				}
			}
			
			result.dataList = dataList;
			result.title = title;
			
			return result;
		}
		
		/// <summary>
		/// Rows are built per type and concatenated, so each type starts on a new row. An unknown
		/// sort index returns an empty ScrollTabData with no list, title or description set.
		/// </summary>
		public ScrollTabData GetTabData(int sortIndex, int lineLength)
		{
			ScrollTabData result = new ScrollTabData();
			ArtikulTabData tabData = ArtikulTabStorage.Get.GetTabDataBySort(sortIndex);
			if(tabData != null)
			{
				int tabID = tabData.id;
				List<List<int>> dataList = new List<List<int>>();
				List<int> typesIDs = GetInventoryTabTypesIds(tabID);
				for(int i = 0; i < typesIDs.Count; i ++)
				{
					dataList.AddRange(UpdateInventorySectionData(typesIDs[i], lineLength));
				}
				
				result.dataList = dataList;
				result.title = LocalizationStorage.text(tabData.title);
				result.description = LocalizationStorage.text(tabData.description);
			}
			
			return result;
		}
		
		/**
		 * Use artiakul
		 * @param artikulId Int
		 * @param fromBag Boolean - if True check Player has artikul and remove one after use
		 * @return CommandResult
		 */
		public CommandResult useArtikul(int artikulId, bool fromBag, UserArtikulData userArtikul = null)
		{
			// Result codes: 1 means the artikul is not in the catalog, 2 means it has no actions,
			// and 3 means bag use was asked for but nothing is held. A passed record is used in
			// place of the lookup.
			ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);
			if(artikul == null)
			{
				return new CommandResult( 1 );
			}
			else if(artikul.actions.Count == 0)
			{
				return new CommandResult( 2 );
			}
			

			if(fromBag)
			{
				UserArtikulData bagInventory = userArtikul;
				if(bagInventory == null)
				{
					bagInventory = Get.Artikul(artikulId);
				}
				if(bagInventory == null)
				{
					return new CommandResult( 3 );
				}
			}

			// Use runs for both bag and non-bag calls. Only bag use consumes an item below.
			CommandResult useResult = artikul.Use();
			
			// ARTIFACT_USED fires before removal and feeds LevelState's per-artikul counter. A
			// passed record is removed directly, so that specific record loses the unit.
			if(useResult.isResultOk && fromBag)
			{
				EventData evParam = new EventData(artikulId);
				EventManager.Get.FireEvent(EngineEvent.ARTIFACT_USED, evParam);
				EventManager.Get.CommitSyncEvents();

				if (userArtikul == null)
					RemoveArtikul(artikulId, 1);
				else
					RemoveArtikul(userArtikul, 1);
			}
			
			return useResult;
		}

		/// <summary>
		/// Applies the same row splitting as GetTabDataNew to one type's ids. A null id list gives
		/// no rows.
		/// </summary>
		private List<List<int>> UpdateInventorySectionData(int typeIndex, int lineLength)
		{
			List<List<int>> dataList = new List<List<int>>();
			List<int> IDs = ArtikulsIDsByType(typeIndex);
			if(IDs != null)
			{
				int sectionsCount = Mathf.CeilToInt((float)IDs.Count / (float)lineLength);
				int i, start = 0, end = 0;
				for(i = 0; i < sectionsCount; i++)
				{
					end = ((start + lineLength) < IDs.Count) ? (start + lineLength) : (IDs.Count);
					List<int> artikulIDs = IDs.GetRange(start, end - start);
					dataList.Add(artikulIDs);
					start = end;
				}
			}
			
			return dataList;
		}
		
		/**
		 * Check artikuls ignore pick up abilities
		 * @param artikulId Int
		 * @return Boolean
		 */
		public bool IsArtikulIgnorePickUp(int artikulId)
		{
			// An id missing from the catalog never ignores pick-up.
			ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);
			if(artikul == null) {
				return false;
			}
			
			return (artikul.typeID == 15);
		}

		public ArtikulData GetArtikulByTrickId(int trickId)
		{
			// Scans type-30 artikuls and returns the first whose ABILITY skill value equals
			// trickId, in catalog order. It returns null if none match.
			List<ArtikulData> artikuls = ArtikulsStorage.Get.artikulsByType(30);
			if(artikuls == null)
			{
				return null;
			}

			for(int j = 0; j < artikuls.Count; j++)
			{
				foreach(ArtikulSkill skill in artikuls[j].skills)
				{
					if(skill.skillId == "ABILITY")
					{
						if(trickId == skill.value)
						{
							return artikuls[j];
						}
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Compares computed grade values, not raw grades. An equal value also counts, since the
		/// test is &gt;=.
		/// </summary>
		public bool IsExistArtikulWithGradeAbove(int artikulType, int gradeValue)
		{
			List<UserArtikulData> userArtikuls = ArtikulsByType(artikulType);
			if(userArtikuls == null)
			{
				return false;
			}
			
			for (int i = 0; i < userArtikuls.Count; i++)
			{
				UserArtikulData userArtikul = userArtikuls[i];
				int grade = PlayerEquipmentGrades.GetArtikulGradeValue(userArtikul.artikulId, userArtikul.grade, "EQUIP_ITEM_GRADE");
				if (grade >= gradeValue) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true to block only when the item is equipment with a catalog entry and a valid
		/// grade value, and no held item of its type reaches that value. When such an item exists,
		/// it returns false and sets existAbove.
		/// </summary>
		public bool IsNeedBlockArtikulByGradeValue(int artikulId, int grade, out bool existAbove)
		{
			existAbove = false;
			if(!PlayerEquipment.Get.IsEquipment(artikulId))
			{
				return false;
			}
			
			ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
			if(artikulData == null)
			{
				return false;
			}
			
			int artikulGradeValue = PlayerEquipmentGrades.GetArtikulGradeValue(artikulId, grade, "EQUIP_ITEM_GRADE");
			if(artikulGradeValue == -1)
			{
				return false;
			}
			
			if (IsExistArtikulWithGradeAbove(artikulData.typeID, artikulGradeValue) )
			{
				existAbove = true;
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Clamps stored grades to the number of catalog grades. For example, grade 7 with 5 grades
		/// becomes 5 and is saved; items missing from the catalog are skipped.
		/// </summary>
		public void CutMaxGradeForEquipment()
		{
			for(int i = 0; i < UserArtikulsStorage.Get.Size(); i++)
			{
				UserArtikulData userArtikul = UserArtikulsStorage.Get.ObjectAt(i);
				int artikulId = userArtikul.artikulId;
				
				ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
				if(artikulData == null) {
					continue;
				}
				
				int maxGrade = artikulData.grades.Count;
				if(userArtikul.grade > maxGrade)
				{
					userArtikul.grade = maxGrade;
					UserArtikulsStorage.Get.SaveObject(userArtikul);
				}
			}
		}

		/// <summary>
		/// Checks run in order: catalog entry, user level, house authority, then the lock artikul.
		/// The lock artikul must exist in the catalog, be held, and have at least the required
		/// grade.
		/// </summary>
		public bool CanBuyArtikul(int artikulId) {
			ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);
			if (artikul == null) {
				return false;
			}

			if (artikul.levelMin > Player.Get.GetUserLevel()) {
				return false;
			}

			if (artikul.lockHonor > PlayerHouse.GetHouseLevelAutority()) {
				return false;
			}

			if (artikul.lockArtikul != 0) {
				var lockArtData = ArtikulsStorage.Get.artikul(artikul.lockArtikul);
				if (lockArtData == null) {
					return false;
				}

				var lockUserArtData = UserArtikulsStorage.Get.GetArtikul(artikul.lockArtikul);
				if (lockUserArtData == null) {
					return false;
				}

				if (artikul.lockArtikulGrade > lockUserArtData.grade) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Buys one unit with the default policy. Success means exactly BUY_OK.
		/// </summary>
		public bool TryBuyArtikul(int artikulId) {
			var command = new ArtikulBuyCommand(artikulId, 1, BuyPolicy.Default(), null, null, null, null);
			var result = command.Run();
			return result == BuyResult.BUY_OK;
		}
	}
}
