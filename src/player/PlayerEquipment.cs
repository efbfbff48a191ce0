/*
 * Manages the player's worn gear as a lazily created singleton over several storage singletons.
 * Slot records in UserEquipmentStorage each hold a GearId per puppet slot, and this class creates,
 * changes and reads them. Setup picks the puppet, creates missing slot records, puts default items
 * into empty suit, weapon and glove slots, and on first start equips the equipment items of a
 * registration bonus. Equip and unequip follow one sequence: write GearId, save, fire
 * PLAYER_EQUIP_CHANGED with a slot state from GetEquipmentSlotState, commit sync events, then
 * recompute stats. The other methods answer queries: skill deltas, top store items, elite-mob
 * weapon checks and a cached best grade per slot type.
 */
using System;
using System.Collections.Generic;
using evbenia;
using engine;
using UnityEngine;

namespace player
{
	public sealed class PlayerEquipment
	{ 
			/// <summary>
			/// One EventData instance serves every equip-change event; its Data is overwritten just
			/// before each FireEvent.
			/// </summary>
			private EventData _eventData = new EventData( null );
			public  const int PUPPET_MALE   = 0x3;
			/// <summary>
			/// Puppet whose slots GetAvailableSlots filters for; set only through SetPuppet during
			/// Setup.
			/// </summary>
			private int _puppetId;
			/// <summary>
			/// Best EQUIP_ITEM_GRADE value seen per slot type, -1 when none; built on first use by
			/// InitTopGradesMap from UpdateTopGradesMap or HasBestGradeItem.
			/// </summary>
			private Dictionary<int,int> _topGradesByTypeMap;
	
			private PlayerEquipment()
			{
			}
	
			/// <summary>
			/// Creates the instance on first access; the null check has no locking.
			/// </summary>
			public static PlayerEquipment Get
			{
				get
				{
					if ( _instance == null )
					{
						_instance = new PlayerEquipment();
					}
					return _instance;
				}
			}
	
			/// <summary>
			/// Cached Enum.GetValues result for PuppetSlotType, filled on the first call to
			/// GetDictAvalibleToBuyOrModifyTopItems.
			/// </summary>
			private static System.Array _allSlotTypes = null;
	
			private static PlayerEquipment _instance;
	
			public void Setup()
			{
				// SetPuppet has to run first because it creates the slot records that the slot
				// checks and EquipItem calls below look up by slot type.
				SetPuppet( PUPPET_MALE );
				// A count of zero or below for slot order 0 counts as an empty slot and gets the
				// default item; weapon and glove follow the same pattern.
				int countSuitSlots = UserEquipmentStorage.Get.GetEquipmentInSlot( PuppetSlotType.SLOT_SUIT, 0 );
				if ( countSuitSlots <= 0 )
				{
					EquipItem( 143 );
				}

				int countWeaponSlots = UserEquipmentStorage.Get.GetEquipmentInSlot( PuppetSlotType.SLOT_WEAPON, 0 );
				if ( countWeaponSlots <= 0 )
				{
					EquipItem( 157 );
				}
				
				
				int countGloveSlots = UserEquipmentStorage.Get.GetEquipmentInSlot( PuppetSlotType.SLOT_GLOVE, 0 );
				if ( countGloveSlots <= 0 )
				{
					EquipItem( 471 );
				}
				
				// Only on first start are the registration bonus items equipped, and only those
				// with an equipment record. A missing bonus record ends Setup early, which skips
				// nothing else because this is the last step.
				if( StorageManager.Get.isFirstStart )
				{
					int bonusId = SettingsStorage.Get.getInt( SETTING.REGISTER_BONUS );
					if( bonusId > 0 )
					{
						BonusData bonus = BonusesStorage.Get.getBonus( bonusId );
						if( bonus == null  ) {
							return;
						}
						
						for( int i=0; i < bonus.items.Count; ++i )
						{
							int artikulId = bonus.items[i].GetArtikulId();
							if( Get.IsEquipment( artikulId ) )
							{
								Get.EquipItem(artikulId);
							}
						}
					}
				}
			}
	
			private void SetPuppet( int puppetId )
			{
				_puppetId = puppetId;
				UpdatePuppet();
			}
	
			/// <summary>
			/// Makes sure each available slot of the current puppet has a user record; existing
			/// records are left as they are, so a repeat call adds only slots that are still
			/// missing.
			/// </summary>
			public void UpdatePuppet()
			{
				List<PuppetSlotData> availableSlots = GetAvailableSlots();
				for ( int i = 0; i < availableSlots.Count; ++i )
				{
					PuppetSlotData slot = availableSlots[i];
	
					UserEquipmentData userSlot = UserEquipmentStorage.Get.GetObjectBySlotId( slot.Id );
					if ( userSlot == null )
					{
						UserEquipmentStorage.Get.AddSlot( slot.Id );
					}
				}
			}
	
	
			/// <summary>
			/// Scans every puppet slot in storage and keeps, in storage order, those for _puppetId
			/// that pass IsSlotAlwaysAvailable.
			/// </summary>
			public List<PuppetSlotData> GetAvailableSlots()
			{
				List<PuppetSlotData> result = new List<PuppetSlotData>();
				for ( int i = 0; i < PuppetSlotStorage.Get.Size(); ++i )
				{
					PuppetSlotData slot = PuppetSlotStorage.Get.ObjectAt( i );
					if ( slot.PuppetId == _puppetId )
					{
						if ( IsSlotAlwaysAvailable( slot ) )
						{
							result.Add( slot );
						}
					}
				}
				return result;
			}
	
			public bool IsSlotAvailable( PuppetSlotData slot )
			{
				return IsSlotAlwaysAvailable( slot );
			}
	
	
			/// <summary>
			/// A slot counts only if it is not disabled and has no unlock requirement at all; any
			/// nonzero level, artikul, worn-artikul or money requirement excludes it.
			/// </summary>
			public bool IsSlotAlwaysAvailable( PuppetSlotData slot )
			{
				if ( slot.Disabled != 0 )
				{
					return false;
				}
				if ( slot.NeedMinPlayerLevel != 0 )
				{
					return false;
				}
				if ( slot.NeedArtikulId != 0 )
				{
					return false;
				}
				if ( slot.NeedWearArtikulId != 0 )
				{
					return false;
				}
				if ( slot.UnlockMoneyAmount != 0 )
				{
					return false;
				}
				return true;
			}
	
			/// <summary>
			/// If the artikul is not in the inventory, one copy is added and looked up again, so
			/// equipping an unowned item also grants it. The equipment record is then found by
			/// artikul id and passed to the EquipmentData overload.
			/// </summary>
			public void EquipItem( int artikulId )
			{
				UserArtikulData item = UserArtikulsStorage.Get.GetArtikul( artikulId );
				if ( item == null )
				{
					Debug.LogWarning( String.Format( "Player haven't artikul {0} in inventory", artikulId ) );
					PlayerInventory.Get.AddArtikul( artikulId, 1 );
					item = UserArtikulsStorage.Get.GetArtikul( artikulId );
				}
	
				EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId( item.artikulId );
				EquipItem( equipment );
			}
	
			public void EquipItemWithEquipment( int equipmentId )
			{
	
			}
	
			/// <summary>
			/// Targets slot order 0 of the gear's slot type. A missing slot record, or the same
			/// gear already in place, logs a warning and returns, so no event fires and stats are
			/// not recomputed.
			/// </summary>
			public void EquipItem( EquipmentData equipment )
			{
				UserEquipmentData equipmentSlot = UserEquipmentStorage.Get.GetObjectBySlotType( (PuppetSlotType) equipment.SlotType, 0 );
				if ( equipmentSlot == null )
				{
					Debug.LogWarning( "equipmentSlot == null   SlotType:" + equipment.SlotType );
					return;
				}
	
				if ( equipmentSlot.GearId == equipment.Id )
				{
					Debug.LogWarning( "equipmentSlot.GearId == equipment.Id :" + equipment.Id );
					return;
				}
	
				// The old gear id is kept so the event's slot state can report it as prevEquipId.
				int prevGear = equipmentSlot.GearId;
				equipmentSlot.GearId = equipment.Id;
				UserEquipmentStorage.Get.SaveObject( equipmentSlot );
	
				// The state is built after SaveObject, so it reads the new GearId back from
				// storage.
				_eventData.Data = GetEquipmentSlotState( equipmentSlot.SlotId, prevGear );
				EventManager.Get.FireEvent( GameEngineEvent.PLAYER_EQUIP_CHANGED, _eventData );
				EventManager.Get.CommitSyncEvents();
				
				// Stats are recomputed only after the event has been fired and committed.
				PlayerLevelInfo.Get.ModifyAllPlayerStats();
			}
			
			
			/// <summary>
			/// Like EquipItem, this adds the artikul to the inventory if it is missing.
			/// </summary>
			public void PlayEquipSound( int artikulId )
			{
				UserArtikulData item = UserArtikulsStorage.Get.GetArtikul( artikulId );
				if ( item == null )
				{
					PlayerInventory.Get.AddArtikul( artikulId, 1 );
					item = UserArtikulsStorage.Get.GetArtikul( artikulId );
				}
				
				EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId( item.artikulId );
				
				// For an equipment type outside these three cases, soundName stays empty and is
				// still passed to AudioManager.Play.
				string soundName = string.Empty;
				switch((EquipmentType)equipment.Type)
				{
				case EquipmentType.GEAR_TYPE_CLOTHES:
					soundName = "InterfaceAudioGetClothes";
					break;
				case EquipmentType.GEAR_TYPE_JEWELRY:
					soundName = "InterfaceAudioGetJewelry";
					break;
				case EquipmentType.GEAR_TYPE_WEAPON:
					soundName = "InterfaceAudioGetWeapon";
					break;
				}
				AudioManager.Play(soundName);
			}
	
			/// <summary>
			/// Resolves the slot record by id and hands it to UnequipItem(UserEquipmentData).
			/// </summary>
			public void UnequipItemFromSlot( int slotId )
			{
				UserEquipmentData equipmentSlot = UserEquipmentStorage.Get.GetObjectBySlotId( slotId );
				UnequipItem( equipmentSlot );
			}
	
			/// <summary>
			/// slotOrder defaults to the first slot of the type, matching the order EquipItem
			/// writes to.
			/// </summary>
			public void UnequipItem( PuppetSlotType slotType, int slotOrder = 0 )
			{
				UserEquipmentData equipmentSlot = UserEquipmentStorage.Get.GetObjectBySlotType( slotType, slotOrder );
				UnequipItem( equipmentSlot );
			}
	
			/// <summary>
			/// Clears the slot by setting GearId to 0, using the same save, event, commit and stats
			/// order as EquipItem, then plays the take-off sound. An already empty slot logs an
			/// error and returns before any of these steps.
			/// </summary>
			public void UnequipItem( UserEquipmentData equipmentSlot )
			{
				if ( equipmentSlot.GearId == 0 )
				{
					Debug.LogError( "equipmentSlot.GearId == 0" );
					return;
				}
	
				int prevGear = equipmentSlot.GearId;
				equipmentSlot.GearId = 0;
				UserEquipmentStorage.Get.SaveObject( equipmentSlot );
				_eventData.Data = GetEquipmentSlotState( equipmentSlot.SlotId, prevGear );
				EventManager.Get.FireEvent( GameEngineEvent.PLAYER_EQUIP_CHANGED, _eventData );
				EventManager.Get.CommitSyncEvents();
	
				PlayerLevelInfo.Get.ModifyAllPlayerStats();
	
				AudioManager.Play( "InterfaceAudioTakeOf" );
			}
	
			/// <summary>
			/// Starts from an all-false, all-zero state, so a missing slot record returns only the
			/// slotId. For an existing record canEquip is always true, equipped means GearId &gt;
			/// 0, and artikulId stays 0 when the gear id has no equipment record.
			/// </summary>
			public EquipmentSlotState GetEquipmentSlotState( int slotId, int prevGearId = 0 )
			{
				EquipmentSlotState state = new EquipmentSlotState();
				state.artikulId = 0;
				state.equipmentId = 0;
				state.canEquip = false;
				state.canUnequip = false;
				state.equipped = false;
				state.slotId = slotId;
	
				UserEquipmentData equipmentSlot = UserEquipmentStorage.Get.GetObjectBySlotId( slotId );
				if ( equipmentSlot == null )
				{
					return state;
				}
	
				EquipmentData gear = EquipmentStorage.Get.GetObjectById( equipmentSlot.GearId );
				if ( gear != null )
				{
					state.artikulId = gear.ArtikulId;
				}
				else
				{
					state.artikulId = 0;
				}
				state.equipmentId = equipmentSlot.GearId;
	
				state.canEquip = true;
				state.prevEquipId = prevGearId;
	
				// Gear in the head, weapon, suit or glove slot types can never be unequipped. For
				// example, a weapon gives canUnequip false, while gear of any other slot type
				// gives true.
				if ( equipmentSlot.GearId > 0 )
				{
					PuppetSlotType puppetSlotType = (PuppetSlotType) gear.SlotType;
					state.canUnequip = puppetSlotType != PuppetSlotType.SLOT_HEAD && puppetSlotType != PuppetSlotType.SLOT_WEAPON &&
										puppetSlotType != PuppetSlotType.SLOT_SUIT && puppetSlotType != PuppetSlotType.SLOT_GLOVE;
				}
	
				state.equipped = equipmentSlot.GearId > 0;
				return state;
			}
	
			/// <summary>
			/// Follows the chain weapon slot → equipment → artikul → owned artikul and returns 0 at
			/// the first missing link; Rage_damage is read at the owned grade.
			/// </summary>
			public int GetWeaponRageValue()
			{
				UserEquipmentData equipmentSlot = UserEquipmentStorage.Get.GetObjectBySlotType( PuppetSlotType.SLOT_WEAPON, 0 );
				if ( equipmentSlot == null )
				{
					return 0;
				}
				
				EquipmentData gear = EquipmentStorage.Get.GetObjectById( equipmentSlot.GearId );
				if ( gear == null )
				{
					return 0;
				}

				var weaponArtikul = ArtikulsStorage.Get.artikul(gear.ArtikulId);
				if ( weaponArtikul == null )
				{
					return 0;
				}

				UserArtikulData weaponUserArtikul = UserArtikulsStorage.Get.GetArtikul( weaponArtikul.id );
				if (weaponUserArtikul == null)
				{
					return 0;
				}
				
				int damageRage = weaponArtikul.getIntSkillValue("Rage_damage", weaponUserArtikul.grade);

				return damageRage;
			}
	
			/// <summary>
			/// True when the artikul has an equipment record, whether or not it is owned or worn.
			/// </summary>
			public bool IsEquipment( int artikulId )
			{
				EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId( artikulId );
				if ( equipment == null )
				{
					return false;
				}
				return true;
			}
			
			/// <summary>
			/// True only when some user slot currently holds this artikul's equipment id.
			/// </summary>
			public bool IsEquipmentOnPupet( int artikulId )
			{
				EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId( artikulId );
				if ( equipment == null )
				{
					return false;
				}
				
				UserEquipmentData userEquipment = UserEquipmentStorage.Get.GetObjectByEquipmentId( equipment.Id );
				if (userEquipment == null )
				{
					return false;
				}
				return true;
				
			}
	
			/// <summary>
			/// Returns, per skill id, the change from the first item to the second: the first
			/// item's values go in negated and the second's are added. Only skills at each item's
			/// owned grade count (grade 0 if not owned), unless PlayerSkills marks the skill as
			/// grade-independent. Example: first has ATK 10, second has ATK 15 and DEF 4 → {ATK: 5,
			/// DEF: 4}. If the second item has no skills the result is empty; if only the first
			/// lacks skills, the second's values come back unchanged.
			/// </summary>
			public Dictionary< String, int > CompareEquipment( int firstArtikulId, int secondArtikulId )
			{
				Dictionary<String, int> result = new Dictionary<string, int>();
				
				ArtikulData firstItem = ArtikulsStorage.Get.artikul( firstArtikulId );
				UserArtikulData firstUserArtikul = UserArtikulsStorage.Get.GetArtikul(firstArtikulId);
				int firstGradeIndex = 0;
				if (firstUserArtikul != null)
				{
					firstGradeIndex = firstUserArtikul.grade;
				}
				
				ArtikulData secondItem = ArtikulsStorage.Get.artikul( secondArtikulId );
				UserArtikulData secondUserArtikul = UserArtikulsStorage.Get.GetArtikul(secondArtikulId);
				int secondGradeIndex = 0;
				if (secondUserArtikul != null)
				{
					secondGradeIndex = secondUserArtikul.grade;
				}
				
	
				if ( secondItem == null || secondItem.skills == null || secondItem.skills.Count == 0 )
				{
					return result;
				}
	
				if ( firstItem == null || firstItem.skills == null || firstItem.skills.Count == 0)
				{
					for (int i = 0; i < secondItem.skills.Count; i++)
					{
						if( secondItem.skills[i].grade != secondGradeIndex && !PlayerSkills.Get.IsSkillIgnoreGrade( secondItem.skills[i].skillId ) )
						{
							continue;
						}
						
						result.Add(secondItem.skills[i].skillId, secondItem.skills[i].value);
					}
					
					return result;
				}
	
				for ( int i = 0; i < firstItem.skills.Count; i++ )
				{
					if( firstItem.skills[i].grade != firstGradeIndex && !PlayerSkills.Get.IsSkillIgnoreGrade( firstItem.skills[i].skillId ) )
					{
							continue;
					}
					
					result.Add( firstItem.skills[i].skillId, -firstItem.skills[i].value );
				}
	
				for ( int i = 0; i < secondItem.skills.Count; i++ )
				{
					if ( secondItem.skills[i].grade != secondGradeIndex && !PlayerSkills.Get.IsSkillIgnoreGrade( secondItem.skills[i].skillId ) )
					{
							continue;
					}
					
					if ( result.ContainsKey( secondItem.skills[i].skillId ) )
					{
						result[secondItem.skills[i].skillId] += secondItem.skills[i].value;
					}
					else
					{
						result.Add( secondItem.skills[i].skillId, secondItem.skills[i].value );
					}
				}
	
				return result;
			}
	
			/// <summary>
			/// Maps slot types 4, 1 and 2 to artifact types 25, 24 and 23. Any other slot type
			/// gives -1, which GetAvalibleTopEquipmentForType treats as having no candidates.
			/// </summary>
			public  int GetArtifactTypeBySlotType( int slotType )
			{
				int artType = -1;
	
				switch ( slotType )
				{
					case 4:
						artType = 25;
						break;
					case 1:
						artType = 24;
						break;
					case 2:
						artType = 23;
						break;
				}
				return artType;
			}
	
			/// <summary>
			/// For each slot type, finds the top candidate at price types 1 and 2, and adds the
			/// type to the map only when a price-type-1 candidate exists. If the price-type-2 item
			/// is owned, it alone is listed, and only when its next grade is reachable. Otherwise
			/// the price-type-1 item is listed when unowned, or when owned with a reachable next
			/// grade, followed by the price-type-2 item if one exists. A type can therefore map to
			/// an empty list.
			/// </summary>
			public Dictionary<int, List<ArtikulData>> GetDictAvalibleToBuyOrModifyTopItems()
			{
				Dictionary<int, List<ArtikulData>> availbleTopItemMap = new Dictionary<int, List<ArtikulData>>();
	
				if( _allSlotTypes == null )
					_allSlotTypes = Enum.GetValues( typeof( PuppetSlotType ) );
				
				for( int i=0; i<_allSlotTypes.Length; i++ )
				{
					int type = (int)_allSlotTypes.GetValue( i );
					
					ArtikulData artikulForHard = GetAvalibleTopEquipmentForType( type, 1 ); 
					ArtikulData artikulForStore = GetAvalibleTopEquipmentForType( type, 2 ); 
				
					if( artikulForHard != null )
					{
						if( !availbleTopItemMap.ContainsKey( type ) )
						{
							availbleTopItemMap.Add( type, new List<ArtikulData>() );
						}
					}
					else
					{
						continue;
					}
				
					if( artikulForStore != null && UserArtikulsStorage.Get.GetArtikul( artikulForStore.id ) != null )
					{
						if( HaveAvalibleGrade( artikulForStore.id ) )
						{
							availbleTopItemMap[type].Add( artikulForStore );
						}
					}
					else if( artikulForHard != null )
					{
						if( UserArtikulsStorage.Get.GetArtikul( artikulForHard.id ) != null )
						{
							if( HaveAvalibleGrade( artikulForHard.id ) )
							{
								availbleTopItemMap[type].Add( artikulForHard );
							}
						}
						else
						{
							availbleTopItemMap[type].Add( artikulForHard );
						}
					
						if( artikulForStore != null )
						{
							availbleTopItemMap[type].Add( artikulForStore );
						}
					}
				}
				
				return availbleTopItemMap;
			}
	
			/// <summary>
			/// True when a next grade exists and its required level is at most the player's level;
			/// no next grade gives false.
			/// </summary>
			private bool HaveAvalibleGrade( int artikulId )
			{
				ArtikulGrade gradeToCheck = PlayerEquipmentGrades.GetNextGradeData( artikulId );
	
				if( gradeToCheck == null )
				{
					return false;
				}
				else
				{
					if( gradeToCheck.level <= Player.Get.GetUserLevel() )
					{
						return true;
					}
					return false;
				}
			}
	
			/// <summary>
			/// Among artikuls of the mapped artifact type that match the price type, are not hidden
			/// by the store flag, are level-reachable or unlocked, and are not locked by
			/// IsLockedByEquip, this keeps the one with the highest EQUIP_ITEM_GRADE value. On ties
			/// the earlier item in the list stays, because only a strictly greater value replaces
			/// it. Returns null when nothing qualifies.
			/// </summary>
			private ArtikulData GetAvalibleTopEquipmentForType( int slotType, int priceType )
			{
				ArtikulData result = null;
	
				int artType = GetArtifactTypeBySlotType( slotType );
	
				if ( artType < 0 )
				{
					return null;
				}
				
				int level = Player.Get.playerData.userLevel;
				int maxGrade = 0;
	
				List<ArtikulData> artList = ArtikulsStorage.Get.artikulsByType( artType );
				for ( int i = 0; i < artList.Count; ++i )
				{
					bool levelAvalible = ( artList[i].levelMin <= level )
						|| UserUnlockStorage.Get.ItemUnlocked( artList[i].id );
					
					bool lockByEquip = IsLockedByEquip(artList[i]);
					
	  				if ((artList[i].flags & ArtikulData.ARTIFACT_NOT_SHOW_IN_STORE_FLAG) != 0)
					{
						continue;
					}
					
					if( artList[i].priceType == priceType && levelAvalible && !lockByEquip )
					{
						int gradeValue = PlayerEquipmentGrades.GetArtikulGradeValue( artList[i].id, "EQUIP_ITEM_GRADE" );
						if ( result == null )
						{
							result = artList[i];
							maxGrade = gradeValue;
						}
						else if ( maxGrade < gradeValue )
						{
							result = artList[i];
							maxGrade = gradeValue;
						}
					}
				}
				return result;
			}
	
			/// <summary>
			/// Returns the owned artikul record of the item in weapon slot 0, or null at the first
			/// missing link.
			/// </summary>
			private UserArtikulData GetUserArtikulWeapon()
			{
				UserEquipmentData equipmentSlot = UserEquipmentStorage.Get.GetObjectBySlotType( PuppetSlotType.SLOT_WEAPON, 0 );
				if ( equipmentSlot == null )
				{
					return null;
				}
				
				EquipmentData gear = EquipmentStorage.Get.GetObjectById( equipmentSlot.GearId );
				if ( gear == null )
				{
					return null;
				}
			
				return UserArtikulsStorage.Get.GetArtikul( gear.ArtikulId );
			}
			
			/// <summary>
			/// Reads elite mob data from the PlayerMotor component; no motor or no elite mob gives
			/// false.
			/// </summary>
			public bool IsNotKillCurrentEliteMob()
			{
	  			PlayerMotor playerMotor = PlayerMotor.Get.GetComponent<PlayerMotor>();
				if ( playerMotor == null )
				{
					return false;
				}
				
				EnemiesData enemyData = playerMotor.GetEliteMobData();
				if ( enemyData == null )
				{
					return false;
				}
				
				return IsNotKillEliteMob(enemyData);
			}
			
			/// <summary>
			/// True only when the enemy has kill-by-weapon conditions and the worn weapon's grade
			/// value is below every condition's required value (Value1 as artikul id, Value2 as
			/// grade). Meeting any single condition gives false. Example: requirements 5 and 8 with
			/// weapon value 6 → false, because 6 ≥ 5.
			/// </summary>
			public bool IsNotKillEliteMob(EnemiesData enemyData)
			{
	  			List<EnemiesConditionData> conditions = enemyData.GetConditionsByType(ConditionKillEnemyType.KILL_BY_WEAPON);
				if (conditions.Count == 0)
				{
					return false;
				}
		
	  			UserArtikulData weapon = GetUserArtikulWeapon();
				if (weapon == null)
				{
					return false;
				}
				
	  			for(int i = 0; i < conditions.Count; ++i)
				{
					EnemiesConditionData condition = conditions[i];
					int artikulGradeIndex = PlayerEquipmentGrades.GetArtikulGradeValue(condition.Value1, condition.Value2, "EQUIP_ITEM_GRADE");
					int weaponGradeIndex = PlayerEquipmentGrades.GetArtikulGradeValue(weapon.artikulId, weapon.grade, "EQUIP_ITEM_GRADE");
					if (weaponGradeIndex >= artikulGradeIndex)
					{
						return false;
					}
				}
				
				return true;
			}
	
			/// <summary>
			/// -1 marks an unowned artikul, so it can be told apart from grade 0.
			/// </summary>
			public int GetGrade(int artikulId)
			{
				UserArtikulData userArtikul = UserArtikulsStorage.Get.GetArtikul(artikulId);
				if (userArtikul == null)
				{
					return -1;
				}
				return userArtikul.grade;
			}
	
			/// <summary>
			/// Returns the WEAPON_POWER skill of the weapon in slot 0, truncated to int, or 0 when
			/// no weapon is worn.
			/// </summary>
			public int WeaponPower()
			{
				UserArtikulData weapon = GetUserArtikulWeapon();
				if (weapon == null)
				{
					return 0;
				}
				
				return (int)PlayerSkills.Get.GetSkillFromExatcArtifactID("WEAPON_POWER", weapon.artikulId);
			}
	
			/// <summary>
			/// Copies the same-type list so that removals leave the storage's list intact, then
			/// keeps only items the player can buy at price type 2. The i-- after Remove keeps the
			/// index on the element that shifted into that position.
			/// </summary>
			private List<ArtikulData> GetArtukulsAvailableForAlternativeBuy( int artikulId )
			{
				ArtikulData artikul = ArtikulsStorage.Get.artikul(artikulId);
	
				if (artikul == null)
				{
					return null;
				}
	
				List<ArtikulData> artikulsAvailable = new List<ArtikulData>(ArtikulsStorage.Get.artikulsByType( artikul.typeID ));
	
				for( int i=0; i<artikulsAvailable.Count; i++ )
				{
	 				if( !PlayerInventory.Get.CanBuyArtikul( artikulsAvailable[i].id ) || artikulsAvailable[i].priceType != 2)
					{
						artikulsAvailable.Remove( artikulsAvailable[i] );
						i--;
					}
				}
				
				return artikulsAvailable;
			}
	
			/// <summary>
			/// Scans grades 0 to countGrades-1 and returns the first grade value that reaches
			/// gradeValue, or -1 if none does.
			/// </summary>
			private int GetGradeValueForArtikulWithAbovePower( int artikulId, int countGrades, int gradeValue )
			{
				for( int i=0; i<countGrades; i++ )
				{
					int grade = PlayerEquipmentGrades.GetArtikulGradeValue(artikulId, i, "EQUIP_ITEM_GRADE");
					
					if(grade >= gradeValue)
					{
						return grade;
					}
				}
				
				return -1;
				
			}
			
			/// <summary>
			/// Searches buyable price-type-2 artikuls of the same type and returns the one whose
			/// first reaching grade value is largest and strictly above the current value. Example:
			/// current 10, A first reaches 12, B reaches 15 → (B, 15). With no such artikul, First
			/// is -1 and Second is the current value. An unknown artikul, or a current value of -1,
			/// returns the Pair as constructed.
			/// </summary>
			public Pair<int, int> GetEquipmentIdNearByGradeValue( int artikulId, int grade )
			{
	
				Pair<int, int> nearPair = new Pair<int, int>();
	
				List<ArtikulData> artikulsAvailable = GetArtukulsAvailableForAlternativeBuy( artikulId );
	
				if (artikulsAvailable == null)
				{
					return nearPair;
				}
	
				int currentArtikulGradeValue = PlayerEquipmentGrades.GetArtikulGradeValue(artikulId, grade, "EQUIP_ITEM_GRADE");
	
				if( currentArtikulGradeValue == -1)
				{
					return nearPair;
				}
				
				int gradeValue = currentArtikulGradeValue;
				int alternativeArtikulId = -1;
				
				for( int i=0; i<artikulsAvailable.Count; i++ )
				{
					ArtikulData availableArtikul = artikulsAvailable[i];
					
					int alternativeArtikulGradeValue = GetGradeValueForArtikulWithAbovePower( availableArtikul.id, availableArtikul.grades.Count, currentArtikulGradeValue);
	
					if( gradeValue < alternativeArtikulGradeValue )
					{
						gradeValue = alternativeArtikulGradeValue;
						alternativeArtikulId = availableArtikul.id;
					}
				}
						
				nearPair.First = alternativeArtikulId;
				nearPair.Second = gradeValue;
							
				return nearPair;
			}
	
			/// <summary>
			/// Locked when the lock artikul record exists and is either unowned or owned below
			/// lockArtikulGrade; with no lock record the item is not locked. Example:
			/// lockArtikulGrade 3 and owned grade 2 → locked.
			/// </summary>
			public bool IsLockedByEquip(ArtikulData artikulData) {
				ArtikulData lockArtikul = ArtikulsStorage.Get.artikul( artikulData.lockArtikul );
				UserArtikulData lockUserArtikul = UserArtikulsStorage.Get.GetArtikul( artikulData.lockArtikul );
				var grandeIlOk = lockUserArtikul != null ? lockUserArtikul.grade < artikulData.lockArtikulGrade : false;
				bool lockByEquip = lockArtikul != null && lockUserArtikul == null || lockArtikul != null && grandeIlOk;
				return lockByEquip;
			}
			
			
			
			/// <summary>
			/// Seeds every slot type with -1, then folds in every owned artikul; the map is
			/// assigned first so that the nested UpdateTopGradesMap calls see it non-null and do
			/// not start initialisation again.
			/// </summary>
			private void InitTopGradesMap()
			{
				_topGradesByTypeMap = new Dictionary<int, int>();
				
	  			int[] puppetSlots = (int[])System.Enum.GetValues(typeof(PuppetSlotType));
				foreach (int slotType in puppetSlots)
				{
					_topGradesByTypeMap.Add(slotType, -1);
				}
				
				for (int i = 0; i < UserArtikulsStorage.Get.Size(); i++)
				{
					UpdateTopGradesMap(UserArtikulsStorage.Get.ObjectAt(i));
				}
				
			}
			
			/// <summary>
			/// Raises the slot type's best value when this artikul's EQUIP_ITEM_GRADE value is
			/// higher; non-equipment artikuls and slot types missing from the map are ignored.
			/// </summary>
			public void UpdateTopGradesMap(UserArtikulData userArtikul)
			{
				if (_topGradesByTypeMap == null)
				{
					InitTopGradesMap();
				}
	
				int currentGrade = PlayerEquipmentGrades.GetArtikulGradeValue(userArtikul.artikulId, "EQUIP_ITEM_GRADE");
				
				EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId(userArtikul.artikulId);
				if (equipment == null)
				{
					return;
				}
				
				if (!_topGradesByTypeMap.ContainsKey(equipment.SlotType))
				{
					return;
				}
				
				if ( _topGradesByTypeMap[equipment.SlotType] < currentGrade )
				{
					_topGradesByTypeMap[equipment.SlotType] = currentGrade;
				}
				Debug.Log( String.Format( "slot:{0} -> grade:{1}", Enum.GetName( typeof ( PuppetSlotType ), (PuppetSlotType) equipment.SlotType ), currentGrade.ToString() ) );
			}
			
			/// <summary>
			/// True when an owned item of the same slot type has a strictly higher grade value than
			/// this artikul, so an equal value gives false. Ids of 0 or below give false, while a
			/// non-equipment artikul or an unmapped slot type gives true.
			/// </summary>
			public bool HasBestGradeItem(int artikulId)
			{
				if (artikulId <= 0)
				{
					return false;
				}
				
				if (_topGradesByTypeMap == null)
				{
					InitTopGradesMap();
				}
				
				EquipmentData equipment = EquipmentStorage.Get.GetObjectByArtikulId(artikulId);
				if (equipment == null || !_topGradesByTypeMap.ContainsKey(equipment.SlotType))
				{
					return true;
				}
	
				int artikulGradeValue = PlayerEquipmentGrades.GetArtikulGradeValue(artikulId, "EQUIP_ITEM_GRADE");
				return _topGradesByTypeMap[equipment.SlotType] > artikulGradeValue;
			}
	}
}
