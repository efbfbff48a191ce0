/*
 * Keeps the player's named skill values in UserSkillsStorage as a lazily created singleton and
 * reacts to their changes. Every write goes through SetSkill, which saves the value and then runs
 * the updater registered for that skill id. Those updaters refresh PlayerLevelInfo or level-up
 * state and fire EventManager events. resetSkills credits the energy earned while away and, unless
 * the base recovery time is zero, subscribes onTimerUpdate to TIMER_UPDATE. On each tick that
 * handler regenerates energy from the ENERGY_UPTIME timestamp and removes timed skills whose
 * expiry has passed. Static helpers turn skill-difference dictionaries into localized,
 * colour-tagged description text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using evbenia;
using player;
using UnityEngine;

namespace player
{
	public sealed class PlayerSkills
	{
		/// <summary>
		/// Re-exports the SKILLS constants of the same names so callers can reach them through
		/// PlayerSkills.
		/// </summary>
		public const string PVP_INFO_HOUSE_SAFETY = SKILLS.PVP_INFO_HOUSE_SAFETY;
		public const string PVP_INFO_HOUSE_TRAPS = SKILLS.PVP_INFO_HOUSE_TRAPS;
		public const string PVP_LEVEL_LENGHT = SKILLS.PVP_LEVEL_LENGHT;

		/// <summary>
		/// Text-pattern keys that GetPatternBySkill passes to TextPatternStorage.GetPattern. Some
		/// keys serve more than one skill id, for example PERSEQUTOR_SPEED and LEVEL_DIFFICULTY.
		/// </summary>
		private const string MAX_HP									= "#skill_max_health_description#";
		private const string MAX_MP									= "#skill_max_mana_description#";
		private const string MAX_RP									= "#skill_max_rage_description#";
		private const string MAX_RAGE_BY_KILL						= "#skill_max_rage_for_kill_description#";
		private const string DEF_PHYSIC								= "#skill_defence_physic_description#";
		private const string DEF_FIRE								= "#skill_defence_fire_description#";
		private const string DEF_ICE								= "#skill_defence_ice_description#";
		private const string DEF_POISON								= "#skill_defence_poison_description#";
		private const string MAX_ENERGY								= "#skill_max_energy_description#";
		private const string MANA_MODIFIER							= "#skill_mana_modifier_description#";
		private const string GOLD_MODIFIER							= "#skill_gold_modifier_description#";
		private const string EXP_MODIFIER							= "#skill_exp_modifier_description#";
		private const string MAX_STARS								= "#skill_max_stars_description#";
		private const string HOUSE_SAFETY							= "#skill_house_safety_description#";
		private const string ENEMIES								= "#skill_info_enemies_description#";
		private const string PERSEQUTOR_DAMAGE						= "#skill_persequtor_damage_description#";
		private const string PERSEQUTOR_TIME						= "#skill_persequtor_time_description#";
		private const string PERSEQUTOR_SPEED						= "#skill_persequtor_speed_description#";
		private const string PERSEQUTOR_SPEED_START					= "#skill_persequtor_speed_description_start#";
		private const string LEVEL_LENGTH							= "#skill_level_lenght_description#";
		private const string LEVEL_DIFFICULTY						= "#skill_level_difficult_description#";
		private const string ENEMIES_DAMAGE							= "#skill_damage_enemies_description#";
		private const string NEPHILIM_DAMAGE						= "#skill_damage_nephilim_description#";
		private const string BARELL_DAMAGE							= "#skill_damage_barrel_description#";
		private const string RED_BARELL_DAMAGE						= "#skill_damage_red_barrel_description#";
		private const string TRAP_DAMAGE							= "#skill_info_traps_description#";
		private const string COLUMN_DAMAGE							= "#skill_damage_column_description#";
		private const string ROLLER_DAMAGE							= "#skill_damage_roller_description#";
		private const string CHEST_DAMAGE							= "#skill_damage_chest_description#";
		private const string ROCK_DAMAGE							= "#skill_damage_rock_description#";
		private const string SPIKES_DAMAGE							= "#skill_damage_spikes_description#";
		private const string DRAGON_DAMAGE							= "#skill_damage_dragon_description#";
		private const string CAVE_DAMAGE							= "#skill_damage_cave_description#";

		/// <summary>
		/// Energy value updateEnergy last saw at or above the maximum. ENERGY_UPTIME is restamped
		/// only when this value changes, so the stamp marks when energy became full.
		/// </summary>
		private long											_lastEnergy;
		/// <summary>
		/// Set by updateEnergy while energy is full. On the first tick below the maximum it causes
		/// ENERGY_UPTIME to be restamped, so regeneration counts from that moment and not from an
		/// old stamp.
		/// </summary>
		private bool											_fullEnergy;
		/// <summary>
		/// Energy value from the previous energyUpdate call. If that value equalled the maximum,
		/// the next energy write restarts the regeneration clock.
		/// </summary>
		private long											_lastEnergyUpdateValue;

		/// <summary>
		/// Callbacks keyed by skill id that SetSkill runs after every save. AddSkill and both timed
		/// overloads reach SetSkill, so they trigger these callbacks too. ClearSkillValue does not.
		/// </summary>
		private Dictionary< string, Action<UserSkillData> > 	skillUpdaters 	= new Dictionary< string, Action<UserSkillData> >();
		/// <summary>
		/// Skills that carry an expiry time in eTime. updateTimeSkill removes expired ones both
		/// from here and from storage.
		/// </summary>
		private Dictionary< string, UserSkillData > 			_skillsOnTime 	= new Dictionary< string, UserSkillData >();

		/// <summary>
		/// One shared payload that names the changed skill in PLAYER_INFO_UPDATED events. Its Data
		/// is overwritten before each fire, so listeners see only the latest name.
		/// </summary>
		private EventData										_eventData 		= new EventData (null);
		
		/// <summary>
		/// Wires the updaters once. The HIT_POINTS, MANA and RAGE updaters zero their own value
		/// through ClearSkillValue instead of SetSkill, so they do not run themselves again.
		/// </summary>
		private PlayerSkills()
		{
			skillUpdaters[ "EXP" ] 				= expUpdate;
			skillUpdaters[ "SCORE" ] 			= scoreUpdate;
			skillUpdaters[ "ENERGY" ] 			= energyUpdate;
			skillUpdaters[ "ENERGY_MAX" ] 		= energyMaxUpdate;
			skillUpdaters[ "ENERGY_UPTIME" ] 	= energyUptimeUpdate;
			skillUpdaters[ "MANA" ] 			= ManaUpdate;
			skillUpdaters[ "RAGE" ] 			= RageUpdate;
			skillUpdaters[ "HIT_POINTS" ] 		= HealthUpdate;
			skillUpdaters[ "CURRENT_STAR" ] 	= StarsUpdate;
			_lastEnergy = 0;
			_fullEnergy = false;
		}

		private static PlayerSkills _instance = null;
		/// <summary>
		/// Creates the single instance on first access and returns the same object afterwards.
		/// </summary>
		public static PlayerSkills Get
		{
			get
			{
				if(_instance == null)
				{
					_instance = new PlayerSkills();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Fires PLAYER_INFO_UPDATED with no payload, unlike the other info updaters that name the
		/// changed skill.
		/// </summary>
		void scoreUpdate( UserSkillData skill )
		{
			
			EventManager.Get.FireEvent( EngineEvent.PLAYER_INFO_UPDATED );
		}

		void StarsUpdate( UserSkillData skill )
		{
			// Stars in statistics can be updated only by CORE-face event, otherwise HUD statistics are updated as well
			_eventData.Data = "CURRENT_STAR";
			EventManager.Get.FireEvent( EngineEvent.PLAYER_INFO_UPDATED, _eventData );
			EventManager.Get.CommitSyncEvents();
		}

		/// <summary>
		/// Treats HIT_POINTS as a one-shot adjustment. It sets current HP to PlayerLevelInfo's
		/// HitPointMax plus the stored modifier, with a floor of 1, then zeroes the stored value.
		/// For example, a max of 100 with a modifier of -30 gives 70, and a modifier of -200 gives
		/// 1.
		/// </summary>
		void HealthUpdate( UserSkillData skill )
		{
			int maxHP = Mathf.Max(PlayerLevelInfo.Get.HitPointMax + (int)HealthModifier, 1);
			
			PlayerLevelInfo.Get.HitPoints = maxHP;
			ClearSkillValue("HIT_POINTS");
			EventManager.Get.FireEvent( EngineEvent.PLAYER_STATS_CHANGED );
			
			EventManager.Get.CommitSyncEvents();
		}
		
		/// <summary>
		/// Copies the MANA value into currentMana, replacing rather than adding to it, then zeroes
		/// MANA so the same amount is not applied again.
		/// </summary>
		void ManaUpdate( UserSkillData skill )
		{
			PlayerLevelInfo.Get.currentMana = Mana;
			ClearSkillValue("MANA");
			EventManager.Get.FireEvent( EngineEvent.PLAYER_MANA_CHANGED );
			
			EventManager.Get.CommitSyncEvents();
		}
		
		/// <summary>
		/// Same pattern as ManaUpdate, for RAGE and currentRage.
		/// </summary>
		void RageUpdate( UserSkillData skill )
		{
			PlayerLevelInfo.Get.currentRage = Rage;
			ClearSkillValue("RAGE");
			EventManager.Get.FireEvent( EngineEvent.PLAYER_RAGE_CHANGED );
			
			EventManager.Get.CommitSyncEvents();
		}
		
		/// <summary>
		/// Passes the new EXP total, truncated to int, to PlayerLevelup before announcing the
		/// change.
		/// </summary>
		void expUpdate( UserSkillData skill )
		{
			PlayerLevelup.Get.levelUP( (int)skill.sValue );
			// Experience in statistics can be updated only by CORE-face event, otherwise HUD statistics are updated as well
			_eventData.Data = "EXP";
			EventManager.Get.FireEvent( EngineEvent.PLAYER_INFO_UPDATED, _eventData );
			EventManager.Get.CommitSyncEvents();
		}
		
		/// <summary>
		/// Order matters. Energy earned offline is credited and the timer subscribed, timed skills
		/// are reloaded into _skillsOnTime, and then the run-mode durations are zeroed. Each of
		/// those zero writes is saved through SetSkill.
		/// </summary>
		public void resetSkills()
		{
			restoreEnergy();
			restoreTimeSkill();
			ResetAllRunModeTimers();
		}

		/// <summary>
		/// Each setter here goes through SetSkill, so every duration is saved as 0 individually.
		/// </summary>
		public void ResetAllRunModeTimers()
		{
			durationEagle = 0;
			durationInvulnerability = 0;
			durationMagnet = 0;
			
			durationShield = 0;
			durationDreamSoul = 0;
			durationShadowDance = 0;
		}
		
		/// <summary>
		/// Counterpart of the TIMER_UPDATE subscription made at the end of restoreEnergy. It stops
		/// both energy regeneration and expiry of timed skills.
		/// </summary>
		public void StopUpdate()
		{
			EventManager.Get.RemoveListener( EngineEvent.TIMER_UPDATE, onTimerUpdate );
		}
		
		/// <summary>
		/// Regeneration period is ENERGY_RECOVER plus the artifact flat modifier, scaled by the
		/// artifact percent modifier, with a floor of 1. For example, 300 plus -60 gives 240, and
		/// 25 percent on that gives 300. A zero base returns before anything is credited or
		/// subscribed.
		/// </summary>
		void restoreEnergy()
		{
			long regenTime = SettingsStorage.Get.getInt(SETTING.ENERGY_RECOVER) + getSkillWithArtifacts( "ENERGY_RESTORE_T_MOD" );
			long acc = getSkill("ENERGY_UPTIME");
			
			if( regenTime == 0 )
				return;
			
			// The zero test above runs before this percent scaling. A result under 1 second
			// becomes 1, which keeps the loop below finite.
			regenTime = (long)Mathf.Max( 1.0f, regenTime + regenTime * getSkillWithArtifacts( "ENERGY_RESTORE_T_MODP" )*0.01f );
			
			long delta = GameInfo.Get.systemTime - acc;
			int restoresCount = 0;
			
			// calculate count of recovered energy 
			while( delta > regenTime ){
				delta -= regenTime;
				++restoresCount;
			}
			
			// restore energy
			long currEnergyVal = getSkill("ENERGY");
			long maxEnergyVal = EnergyHelper.Get.GetMaxEnergyValue();
			
			// Credits no more than the gap to the maximum. AddSkill on ENERGY runs energyUpdate,
			// which fires the info event.
			if( restoresCount > 0 && currEnergyVal < maxEnergyVal )
			{
				AddSkill( "ENERGY", Math.Min( restoresCount, maxEnergyVal - currEnergyVal ) );
			}
			
			// store remainder 
			SetSkill( "ENERGY_UPTIME",  GameInfo.Get.systemTime - delta );
			
			EventManager.Get.AddListener( EngineEvent.TIMER_UPDATE, onTimerUpdate );
		}
		
		/// <summary>
		/// Rebuilds the timed-skill table from storage, keeping only entries with a positive eTime.
		/// Existing entries with the same id are overwritten.
		/// </summary>
		void restoreTimeSkill()
		{
			List<string> allKeys = new List<string>( UserSkillsStorage.Get.skills.Keys );
			
			for( int i = 0; i < allKeys.Count; ++i )
			{
				UserSkillData skill = UserSkillsStorage.Get.skills[ allKeys[i] ];
				if( skill.eTime > 0 ){
					_skillsOnTime[ skill.skillId ] = skill;
				}
			}
		}

		/// <summary>
		/// Recomputes stats from equipment, then zeroes current mana and rage. Both zero writes are
		/// saved through SetSkill.
		/// </summary>
		public void RestorePlayerCharacteristicsByEquipment()
		{
			PlayerLevelInfo.Get.ModifyAllPlayerStats();
			CurrentMana = 0;
			CurrentRage = 0;
		}
		
		void energyUptimeUpdate( UserSkillData energyUptime )
		{
			// Writing ENERGY here runs energyUpdate. Energy already at or above the maximum is
			// left alone.
			if( energyUptime.sValue == 0 || energyUptime.sValue == 1 )
			{// api reset or update name energy up time
				long maxEnergyVal = EnergyHelper.Get.GetMaxEnergyValue();
				
				if( getSkill("ENERGY") < maxEnergyVal ){
					SetSkill( "ENERGY", maxEnergyVal );
				} 
			}
		}
		
		void energyMaxUpdate( UserSkillData energyMax )
		{
			// Maximal amount of energy in statistics can be updated only by CORE-face event, otherwise HUD statistics are updated as well
			_eventData.Data = "ENERGY_MAX";
			EventManager.Get.FireEvent( EngineEvent.PLAYER_INFO_UPDATED, _eventData );
			EventManager.Get.CommitSyncEvents();
		}
		
		/// <summary>
		/// A negative value throws ArgumentException. SetSkill has already saved the value before
		/// this updater runs, so the exception reaches the caller after the write.
		/// </summary>
		void energyUpdate( UserSkillData energy )
		{
			if( energy.sValue < 0 )
				throw new ArgumentException( string.Format( "Bad energy value = {0}", energy.sValue ) );
			
			long maxEnergyVal = EnergyHelper.Get.GetMaxEnergyValue();
			
			if( energy.sValue < 0f){
				energy.sValue = 0f;
			}
			
			// If the previous energy write was at the maximum, the regeneration clock restarts
			// from now. Otherwise the time spent full would count toward regeneration.
			if( _lastEnergyUpdateValue == maxEnergyVal)
			{
				SetSkill( "ENERGY_UPTIME", GameInfo.Get.systemTime );
			}
			
			_lastEnergyUpdateValue = Convert.ToInt64( energy.sValue );
			
			// Current amount of energy in statistics can be updated only by CORE-face event, otherwise HUD statistics are updated as well
			_eventData.Data = "ENERGY";
			EventManager.Get.FireEvent( EngineEvent.PLAYER_INFO_UPDATED, _eventData );
			EventManager.Get.CommitSyncEvents();
		}
		
		/// <summary>
		/// Stored value plus bonuses from inventory items that ArtikulsBySkill returns for this
		/// skill. Expired items are skipped, and so are items that are equipped but not on the
		/// puppet. Each remaining item adds its first entry whose skill id and grade match the
		/// item's, multiplied by the item's count. For example, base 5 plus one grade-2 item with
		/// an entry of 3 and count 2 gives 11. A null or empty list gives just the stored value.
		/// </summary>
		public long getSkillWithArtifacts( string skill )
		{
			long skillValue = getSkill(skill);
			
			List<UserArtikulData> artikuls = PlayerInventory.Get.ArtikulsBySkill(skill);
			if( artikuls != null && artikuls.Count > 0 )
			{
				foreach( UserArtikulData art in artikuls )
				{
					if( art.isExpire ) 
						continue;
					
					ArtikulData artikulData = art.artikulData;
					foreach( SkillValue sv in artikulData.skills )
					{
						if( sv.skillId == skill && sv.grade == art.grade)
						{
							if (PlayerEquipment.Get.IsEquipment(artikulData.id) && !PlayerEquipment.Get.IsEquipmentOnPupet(artikulData.id))
								continue;
							
							skillValue += sv.value * art.cnt;
							break;
						}
					}
				}
			}
			
			return skillValue;
		}
		/// <summary>
		/// Computes 1 - r^(-0.1 + 0.000232423·r). For r = 100 the exponent is about -0.0768, 100 to
		/// that power is about 0.702, and the result is about 0.30. For r = 1 the result is 0. Zero
		/// returns early because Pow(0, negative exponent) is infinite.
		/// </summary>
		public float GetDamageReduce(float resistance)
		{
			if (resistance == 0)
				return 0;
				
			const float max = -0.1f;
			const float min = 0.000232423f;
			
			float skillPercent = resistance;
			float power = max + min * skillPercent;
			float value = Mathf.Pow(skillPercent, power);
			
			return 1 - value;
		}
		/// <summary>
		/// Stored value plus, for each equipped id, the first entry of the mapped item whose skill
		/// id matches and whose grade is the player's owned grade. If the player owns no copy,
		/// grade 0 is used. With isBaseGrade set, grade 0 is always used. Unlike
		/// getSkillWithArtifacts, there is no count multiplier and no expiry check.
		/// </summary>
		public long GetSkillByEquipedArtifacts( string skill , bool isBaseGrade = false )
		{
			long skillValue = getSkill(skill);
			List<int> artikulId = UserEquipmentStorage.Get.GetEquipment();
			
			if (artikulId != null && artikulId.Count > 0)
			{
				ArtikulData artikul =  null;
				UserArtikulData userDatart = null;
				
				for (int i = 0; i < artikulId.Count; i ++)
				{
				  	artikul = ArtikulsStorage.Get.artikul(EquipmentStorage.Get.GetObjectById(artikulId[i]).ArtikulId);
					
					if (artikul != null)
					{
						userDatart = UserArtikulsStorage.Get.GetArtikul(artikul.id);
					}
					else
					{
						userDatart = null;
					}
					
					int grade = 0;
					if (userDatart != null)
					{
						grade = userDatart.grade;
					}
				
					if (isBaseGrade) grade = 0;
					
					for (int k = 0; artikul != null && k < artikul.skills.Count; k ++)
					{
						if (artikul.skills [k].skillId == skill && artikul.skills [k].grade == grade )
						{
							skillValue += artikul.skills [k].value;
							break;
						}
					}
				}
			}
			return skillValue;
		}
		
		/// <summary>
		/// Returns the value of the matching entry on the equipped item with this id only, and
		/// nothing from stored skills. The value is assigned, not summed, so if the id is equipped
		/// more than once the last match wins. Returns 0 if nothing matches.
		/// </summary>
		public long GetSkillFromExatcArtifactID( string skill, int artifactId)
		{
			long skillValue = 0;
			List<int> artikulId = UserEquipmentStorage.Get.GetEquipment();
			if (artikulId != null)
			{
				ArtikulData artikul =  null;
				UserArtikulData userDatart = null;
			

				for (int i = 0; i < artikulId.Count; i ++)
				{
					artikul = ArtikulsStorage.Get.artikul(EquipmentStorage.Get.GetObjectById(artikulId[i]).ArtikulId);
					
					if (artikul != null)
					{
						userDatart = UserArtikulsStorage.Get.GetArtikul(artikul.id);
					}
					else
					{
						userDatart = null;
					}
					
					int grade = 0;
					if (userDatart != null)
					{
						grade = userDatart.grade;
					}
					
					if (artikul != null && artikul.id == artifactId)
					{
						for(int k = 0; k < artikul.skills.Count; k ++)
						{
							if(artikul.skills[k].skillId == skill && artikul.skills[k].grade == grade)
							{
								skillValue = artikul.skills[k].value;
								break;
							}
						}
					}
				}
			}
			
			return skillValue;
		}
		/// <summary>
		/// Starts from 0, not the stored value, and walks every owned item that is currently
		/// equipped. It adds every entry matching the skill id and the owned grade, with no break,
		/// so duplicate entries all count. Count and expiry are not considered.
		/// </summary>
		public long GetSkillFromAllExistEquipment( string skill )
		{
			long skillValue = 0;
			UserArtikulData art;
			ArtikulData artikulData;
			
			for( int i = 0; i < UserArtikulsStorage.Get.Size(); ++i )
			{
				art = UserArtikulsStorage.Get.ObjectAt(i);
				artikulData = art.artikulData;
				
				if( PlayerEquipment.Get.IsEquipment( artikulData.id ) )
				{
					if( artikulData.skills == null )
						continue;
					
					for( int j = 0; j < artikulData.skills.Count; ++j )
					{
						if(artikulData.skills[j].skillId == skill && artikulData.skills[j].grade == art.grade)
						{
							skillValue += artikulData.skills[j].value;
						}
					}
				}
			}
			return skillValue;
		}
		
		/// <summary>
		/// Energy is updated before timed skills on each tick.
		/// </summary>
		void onTimerUpdate( EngineEvent eventType, EventData parametrs )
		{
			if( eventType != EngineEvent.TIMER_UPDATE )
				return;
			
			updateEnergy();
			updateTimeSkill();
		}
		
		/// <summary>
		/// While energy is full, this only restamps ENERGY_UPTIME when the full value changes, then
		/// returns. On the first tick below the maximum it restamps once more. After that, points
		/// are credited the same way as in restoreEnergy, except there is no early exit for a zero
		/// base.
		/// </summary>
		void updateEnergy()
		{
			
			long skill = getSkill("ENERGY");
			long maxEnergyVal = EnergyHelper.Get.GetMaxEnergyValue();
			
			if( skill >= maxEnergyVal )
			{
				if( _lastEnergy != skill )
				{
					SetSkill( "ENERGY_UPTIME", GameInfo.Get.systemTime );
					_lastEnergy = skill;
					_fullEnergy = true;
				}
				return;
			}
			
			if( _fullEnergy )
			{
				_fullEnergy = false;
				SetSkill( "ENERGY_UPTIME", GameInfo.Get.systemTime );
			}
			
			long acc = getSkill( "ENERGY_UPTIME" );
			
			long regenTime = SettingsStorage.Get.getInt(SETTING.ENERGY_RECOVER) + getSkillWithArtifacts( "ENERGY_RESTORE_T_MOD" );
			
			regenTime = (long)Mathf.Max( 1.0f, regenTime + regenTime *	getSkillWithArtifacts( "ENERGY_RESTORE_T_MODP" )*0.01f );
			long delta = GameInfo.Get.systemTime - acc;
			int restoresCount = 0;
			
			// calculate count of recovered energy 
			while( delta > regenTime )
			{
				delta -= regenTime;
				++restoresCount;
			}
			
			// restore energy
			
			if( restoresCount > 0 )
			{
				// ENERGY_UPTIME moves only when at least one point is earned, so leftover seconds
				// keep accumulating across ticks. The event flush sends out what energyUpdate
				// fired.
				SetSkill( "ENERGY_UPTIME",  GameInfo.Get.systemTime - delta );
				AddSkill( "ENERGY", Math.Min( restoresCount, maxEnergyVal - skill ) );
				EventManager.Get.CommitSyncEvents();
			}
		}
		
		/// <summary>
		/// Seconds until the next energy point. When energy is full it returns the whole period.
		/// Otherwise it returns the period minus the time elapsed since ENERGY_UPTIME. For example,
		/// a period of 300 with 120 elapsed gives 180. The result can be zero or negative if ticks
		/// have not yet credited the point.
		/// </summary>
		public int energyTimeOut()
		{
			long energyUT = getSkill( "ENERGY_UPTIME" );
			
			long regenTime = SettingsStorage.Get.getInt(SETTING.ENERGY_RECOVER) + getSkillWithArtifacts( "ENERGY_RESTORE_T_MOD" );
			
			regenTime = (long)Mathf.Max( 1.0f, regenTime + regenTime * getSkillWithArtifacts( "ENERGY_RESTORE_T_MODP" ) * 0.01f );
			
			
			if( Get.getSkill("ENERGY") >= EnergyHelper.Get.GetMaxEnergyValue() )
			{
				return (int)regenTime;
			}
			else
			{
				return (int)(regenTime - ( GameInfo.Get.systemTime - energyUT ));
			}
			
		}
		
		/// <summary>
		/// A missing skill reads as 0. Convert.ToInt64 rounds a fractional value to the nearest
		/// integer, with ties going to the even one: 2.5 gives 2 and 3.5 gives 4.
		/// </summary>
		public long getSkill( string skill )
		{
			UserSkillData skillData;
			if( !UserSkillsStorage.Get.skills.TryGetValue( skill, out skillData ))
			{
				return 0;
			}
			
			return Convert.ToInt64(skillData.sValue);
		}
		
		/// <summary>
		/// Creates the storage object with eTime 0 if the skill is missing, writes and saves the
		/// value, and only then runs the updater, so the updater's getSkill reads the new value.
		/// The returned object lets the timed overloads attach an expiry.
		/// </summary>
		public UserSkillData SetSkill( string skillId, long val )
		{
			UserSkillData skill = null;
			
			if( !UserSkillsStorage.Get.skills.TryGetValue( skillId, out skill ) )
			{
				skill 			= UserSkillsStorage.Get.MakeNewObject();
				skill.skillId 	= skillId;
				skill.eTime 	= 0;
				
				UserSkillsStorage.Get.skills[skillId] = skill;
			}

			skill.sValue = val;
			
			UserSkillsStorage.Get.SaveObject( skill );
			
			if( skillUpdaters.ContainsKey( skillId ) )
			{
				skillUpdaters[ skillId ]( skill );
			}

			return skill;
		}

		/// <summary>
		/// Zeroes and saves without running any updater. That is why the updaters use it to reset
		/// their own skills. Does nothing if the skill is missing.
		/// </summary>
		public void ClearSkillValue(string skillId)
		{
			if( !UserSkillsStorage.Get.skills.ContainsKey( skillId ) )
				return;
			
			UserSkillData skill;
			skill = UserSkillsStorage.Get.skills[skillId];
			skill.sValue = 0;
			
			UserSkillsStorage.Get.SaveObject( skill );
		}
		
		/// <summary>
		/// A missing skill counts as 0. The sum has a floor of 0: for example, 3 plus -5 stores 0.
		/// The result then goes through SetSkill, so updaters run.
		/// </summary>
		public UserSkillData AddSkill( string skillId, long val )
		{
			UserSkillData skill = null;
			
			if( UserSkillsStorage.Get.skills.TryGetValue( skillId, out skill ) )
			{
				val = Convert.ToInt64( skill.sValue ) + val;
			}
			
			if (val < 0)
			{
				val = 0;
			}
			
			return SetSkill( skillId, val );
		}
		
		/// <summary>
		/// Sets the expiry to now plus timeSec, replacing any earlier expiry. A timeSec of zero or
		/// less just sets the value and leaves any existing timer entry as it was.
		/// </summary>
		public void SetSkill( string skillId, long val, int timeSec )
		{
			UserSkillData skill = SetSkill( skillId, val );
			
			if( timeSec <= 0 )
				return;
			
			skill.eTime = GameInfo.Get.systemTime + timeSec;
			_skillsOnTime[skillId] = skill;
		}
		
		/// <summary>
		/// Extends the expiry rather than replacing it. An untracked skill starts from now, then
		/// timeSec is added. For example, a skill expiring at now+30 with 20 added ends at now+50.
		/// </summary>
		public void AddSkill( string skillId, long val, int timeSec )
		{
			UserSkillData skill = AddSkill( skillId, val );
			
			if( timeSec <= 0 )
				return;
			
			if( !_skillsOnTime.ContainsKey( skillId ) )
			{
				skill.eTime = GameInfo.Get.systemTime;
				_skillsOnTime[skillId] = skill;
			}
			
			_skillsOnTime[skillId].eTime += timeSec;
		}
		
		/// <summary>
		/// Removes the skill from persistent storage and from the dictionary. _skillsOnTime is not
		/// touched, so updateTimeSkill removes its own entry first.
		/// </summary>
		public void removeSkill( string skillId )
		{
			UserSkillData skill = null;
			if( !UserSkillsStorage.Get.skills.TryGetValue( skillId, out skill ) )
			{
				return;
			}
			
			UserSkillsStorage.Get.RemoveObject( UserSkillsStorage.Get.skills[ skillId ] );
			UserSkillsStorage.Get.skills.Remove( skillId );
		}
		
		public UserSkillData skillObject( string skillID )
		{
			if (UserSkillsStorage.Get.skills.ContainsKey( skillID ))
			{
				return UserSkillsStorage.Get.skills[ skillID ];
			}
			else
				return null;
		}

		public bool hasSkill( string skillId )
		{
			return UserSkillsStorage.Get.skills.ContainsKey( skillId );
		}
		
		/// <summary>
		/// Walks keys by position so entries can be removed during the walk. After a removal, index
		/// and count both step back so the next key, which shifts into the same position, is
		/// checked. For example, with keys A (expired) and B, A is removed, the index returns to 0,
		/// and B is checked next. The first storage writer is opened only when something expires,
		/// and it is committed once at the end.
		/// </summary>
		public void updateTimeSkill()
		{
			IStorageWriter writer = null;
			
			for(int index = 0, count = _skillsOnTime.Keys.Count; index < count; ++index) 
			{
				var key = _skillsOnTime.Keys.ElementAt(index);
				
				if( _skillsOnTime[key].eTime > GameInfo.Get.systemTime )
				{
					continue;
				}

				if( writer == null )
				{
					writer = StorageManager.Get.StorageWriters[0];
					writer.Begin();
				}
				
				_skillsOnTime.Remove( key );
				removeSkill( key );
				--index;
				--count;
			}
			
			if( writer != null )
			{
				writer.Commit();
				EventManager.Get.FireEvent( EngineEvent.PLAYER_INFO_UPDATED );
				EventManager.Get.CommitSyncEvents();
			}
		}

		//skills --------------------------------------

		public int Energy
		{
			get { return (int)getSkill("ENERGY"); }
			// Negative values have a floor of 0 before the save, so energyUpdate's negative check
			// is not hit through this setter.
			set 
			{
				if (value <= 0)
				{
					value = 0;
				}
				SetSkill( "ENERGY", value );
			}
		}

		public int EnergyMax
		{
			get { return (int)EnergyHelper.Get.GetMaxEnergyValue();}
		}
		public int Exp
		{
			get{ return (int)getSkill( "EXP" );}
			set{ SetSkill( "EXP", value );}
		}
		
		public int Score
		{
			get{ return (int)getSkill( "SCORE" );}
			set{ SetSkill( "SCORE", value );}
		}
		
		public int CurrentStars
		{
			get { return (int)getSkill( "CURRENT_STAR" );}
			// Clamps to 0 through MaxStars, which includes artifact bonuses.
			set{ SetSkill( "CURRENT_STAR", Mathf.Clamp( value, 0, MaxStars ) ); }
		}
		
		public int MaxStars
		{
			get{ return (int)getSkillWithArtifacts( "STAR_MAX" );}
		}
		
		public int HitPointMax
		{
			// GetSkillByEquipedArtifacts starts from the stored value and adds the worn items'.
			get { return (int)Get.GetSkillByEquipedArtifacts("MAX_HIT_POINTS");}
		}
		public int ManaMax
		{
			get { return (int)getSkill( "MANA_MAX" );}
		}
		
		public int MaxRage
		{
			get{ return (int)getSkill( "MAX_RAGE" );}
		}
		
		public int HealthCost
		{
			get{ return SettingsStorage.Get.getInt(SETTING.DEFAULT_HEALTH_BOTTLE);}
		}
		
		public int ManaCost
		{
			get{ return SettingsStorage.Get.getInt(SETTING.DEFAULT_MANA_BOTTLE);}
		}
		
		public int RageCost
		{
			get{ return SettingsStorage.Get.getInt(SETTING.DEFAULT_RAGE_BOTTLE);}
		}

		/// <summary>
		/// HealthUpdate clears HIT_POINTS, so once a SetSkill on HIT_POINTS returns, this reads 0.
		/// </summary>
		public int HealthModifier
		{
			get { return (int)getSkill("HIT_POINTS"); }
		}
		
		/// <summary>
		/// Likewise reads 0 once a SetSkill on MANA returns, because ManaUpdate clears it.
		/// </summary>
		public int Mana
		{
			get { return (int)getSkill("MANA"); }
		}

		public int Rage
		{
			get { return (int)getSkill("RAGE"); }
		}
		
		public int CurrentMana 
		{
			get { return (int)getSkill("MANA_CURRENT"); }
			set { SetSkill( "MANA_CURRENT", value ); }
		}
		
		public int CurrentRage
		{
			get { return (int)getSkill("RAGE_CURRENT"); }
			set { SetSkill("RAGE_CURRENT", value); }
		}
		
		public int RageSlowDownTime
		{
			get { return SettingsStorage.Get.getInt(SETTING.RAGE_SPEED_DOWN_TIME); }
		}
		
		/// <summary>
		/// Run-mode duration skills, which ResetAllRunModeTimers sets to zero. Each set is saved at
		/// once.
		/// </summary>
		public int durationEagle
		{
			get{ return (int)getSkill( "DURATION_EAGLE" );}
			set{ SetSkill( "DURATION_EAGLE", value );}
		}
		
		public int durationInvulnerability
		{
			get{ return (int)getSkill( "DURATION_INVULNERABILITY" );}
			set{ SetSkill( "DURATION_INVULNERABILITY", value );}
		}
		
		public int durationMagnet
		{
			get{ return (int)getSkill( "DURATION_MAGNET" );}
			set{ SetSkill( "DURATION_MAGNET", value );}
		}
		
		public int durationShield
		{
			get{ return (int)getSkill( "DURATION_SHIELD" );}
			set{ SetSkill( "DURATION_SHIELD", value );}
		}
		public int durationDreamSoul
		{
			get{ return (int)getSkill( "DURATION_DREAM_SOUL" );}
			set{ SetSkill( "DURATION_DREAM_SOUL", value );}
		}
		public int durationShadowDance
		{
			get{ return (int)getSkill( "DURATION_SHADOW_DANCE" );}
			set{ SetSkill( "DURATION_SHADOW_DANCE", value );}
		}
		public int addToSpeedPlayer
		{
			get{ return (int)getSkill( "ADD_TO_SPEED" );}
			set{ SetSkill( "ADD_TO_SPEED", value );}
		}
		
		public int speedMagnet
		{
			get{ return (int)getSkill( "SPEED_MAGNET" );}
			set{ SetSkill( "SPEED_MAGNET", value );}
		}
		
		public int radiusMagnet
		{
			get{ return (int)getSkill( "RADIUS_MAGNET" );}
			set{ SetSkill( "RADIUS_MAGNET", value );}
		}
		
		public int absorbDamage
		{
			get{ return (int)getSkill( "ABSORB_DAMAGE" );}
			set{ SetSkill( "ABSORB_DAMAGE", value );}
		}
		
		public int decreaserMaxPlayerSpeed
		{
			get{ return (int)getSkill( "DEC_MAX_SPEED" );}
			set{ SetSkill( "DEC_MAX_SPEED", value );}
		}
		
		public int decreaserLevelIncrementSpeed
		{
			get{ return (int)getSkill( "DEC_LEVEL_INC_SPEED" );}
			set{ SetSkill( "DEC_LEVEL_INC_SPEED", value );}
		}
		
		public int increaserMaxHp
		{
			get{ return (int)getSkill( "INC_MAX_HP" );}
			set{ SetSkill( "INC_MAX_HP", value );}
		}
		
		public int increaserMaxMana
		{
			get{ return (int)getSkill( "INC_MAX_MANA" );}
			set{ SetSkill( "INC_MAX_MANA", value );}
		}
		
		public int increaserRage
		{
			get{ return (int)getSkill( "INC_RAGE" );}
			set{ SetSkill( "INC_RAGE", value );}
		}
		
		public int InvulnerabilityWorkDistance
		{
			get{ return (int)getSkill( "INVULNERABILITY_WORK_DISTANCE" );}
			set{ SetSkill( "INVULNERABILITY_WORK_DISTANCE", value );}
		}
		
		public int InvulnertabilityOnEffect
		{
			get{ return (int)getSkill( "INVULNERABILITY_ON_EFFECT" );}
			set{ SetSkill( "INVULNERABILITY_ON_EFFECT", value );}
		}
		
		public int OnEnemyHelpArrow
		{
			get { return (int)getSkill("ENEMY_HELP_ARROW_ON");}
			set { SetSkill("ENEMY_HELP_ARROW_ON", value);}
		}
		
		public int EagleWorkDistance
		{
			get{ return (int)getSkill( "EAGLE_WORK_DISTANCE" );}
			set{ SetSkill( "EAGLE_WORK_DISTANCE", value );}
		}

		/// <summary>
		/// True only for the three modifier ids listed.
		/// </summary>
		public bool IsSkillIgnoreGrade(string skillId)
		{
			return skillId == "MODIFIER_EXP" || skillId == "MODIFIER_GOLD" || skillId == "MODIFIER_MANA";
		}

		/// <summary>
		/// Builds a pair of texts: element 0 shows the current values and element 1 shows value
		/// plus gain. The key list comes from diffNext. If any key is missing from either
		/// dictionary, it returns two empty strings at once, discarding lines already built. Keys
		/// whose gain is not positive, or that have no pattern, are skipped. For example, current
		/// 10 and next 15 give "[CC3300]10[-]" and "[CC3300]10[-][397D02]+5[-]".
		/// </summary>
		public static string[] GetNextGradeDescriptionByDiff(Dictionary<string, int> diff, Dictionary<string, int> diffNext)
		{

			const string myargsPlus			= "[CC3300]{0}[-][397D02]+{1}[-]";
			const string myargs				= "[CC3300]{0}[-]";
			
			
			StringBuilder descr				= new StringBuilder(1000);
			StringBuilder descrNext			= new StringBuilder(1000);
			
			string[] retString = { string.Empty , string.Empty };
			
			var sortArr = new List<string>(diffNext.Keys);
			for(int i = 0;i<sortArr.Count;i++)
			{
				string deltaValueStr		= string.Empty;
				string deltaValueStrNext	= string.Empty;
				
				if((diff.ContainsKey(sortArr[i]) == false) || (diffNext.ContainsKey(sortArr[i]) == false))
					return retString;
				
				int deltaN = diffNext[sortArr[i]] - diff[sortArr[i]];
				
				
				if (diff.ContainsKey(sortArr[i]) && deltaN > 0)
				{
					deltaValueStr	= string.Format(myargs, diff[sortArr[i]]);					
					
					// When PlayerHouse returns a percent string for both the value and the gain,
					// those strings replace the raw numbers in the next-grade text.
					string str		= PlayerHouse.GetPercentProgressSkill(sortArr[i] , diff[sortArr[i]]);
					string strNext	= PlayerHouse.GetPercentProgressSkill(sortArr[i] ,deltaN);
					
					if (str != string.Empty && strNext != string.Empty)
						deltaValueStrNext = string.Format(myargsPlus, str,strNext);
					else
						deltaValueStrNext = string.Format(myargsPlus, diff[sortArr[i]],deltaN);
					
				}
				else
				{
					continue;
				}
				
				string pattern = GetPatternBySkill(sortArr[i]);
				if (string.IsNullOrEmpty(pattern)) continue;
				
				List<Pair<string, string>> list = new List<Pair<string, string>>();
				list.Add(new Pair<string,string>("%delta_value%", deltaValueStr) );
				
				var list2 = new List<Pair<string, string>>();
				list2.Add(new Pair<string,string>("%delta_value%", deltaValueStrNext) );
				
				// The newline depends on the key's position, not on whether a line was already
				// written.
				if (i != 0)
				{
					descr.Append('\n');
					descrNext.Append('\n');
				}
				descr.Append( LocalizationStorage.tokenText(pattern,list) );
				descrNext.Append( LocalizationStorage.tokenText(pattern,list2) );
				
			}
			
			retString[0] = descr.ToString();
			retString[1] = descrNext.ToString();
			
			return retString;

		}

		/// <summary>
		/// Produces one line per changed skill. Positive values get the colour tag and an optional
		/// plus sign. Negative values are plain, for example "-3". Zero values and skills with no
		/// pattern are skipped. Each line is wrapped in a black tag. If no line is produced, the
		/// localized text for equal grades is returned instead.
		/// </summary>
		public static string GetDescriptionByDiff(Dictionary<string, int> diff , bool needPlus = true)
		{

			string myargs = needPlus == true ? "[CC3300]+{0}[-]" : "[CC3300]{0}[-]" ;
			StringBuilder descr = new StringBuilder(1000);
			var sortArr = new List<string>(diff.Keys);
			
			var list = new List<Pair<string, string>>();
			
			for(int i = 0 ; i < sortArr.Count ; ++i)
			{
				list.Clear();
				string deltaValueStr;
				int increase = diff[sortArr[i]];
				
				if (increase > 0)
				{
					deltaValueStr = string.Format(myargs, increase);
				}
				else if (increase < 0)
				{
					deltaValueStr = string.Format("{0}", increase);
				}
				else
				{
					continue;
				}
				
				list.Add( new Pair<string,string>("%delta_value%",deltaValueStr) );
			
				string pattern = GetPatternBySkill(sortArr[i]);
				
				if ( string.IsNullOrEmpty( pattern ) ) 
					continue;
				
				if (i != 0) descr.Append('\n');
				descr.Append( "[000000]" + LocalizationStorage.tokenText(pattern,list) + "[-]" );
			}
			string str =  descr.ToString();
			return string.IsNullOrEmpty(str) == true ?LocalizationStorage.text("equipment.grade_is_equal") : str;
		}
		
		/// <summary>
		/// Returns null for ids not listed. Both description builders skip those ids. Several ids
		/// share a pattern key.
		/// </summary>
		public static string GetPatternBySkill(string skill)
		{
			string result = null;
			
			switch(skill)
			{
			case "MANA_MAX": 			
				result = TextPatternStorage.Get.GetPattern(MAX_MP);
				break;
			case "MAX_HIT_POINTS": 		
				result = TextPatternStorage.Get.GetPattern(MAX_HP);
				break;
			case "MAX_RAGE": 			
				result = TextPatternStorage.Get.GetPattern(MAX_RP);
				break;
			case "Rage_damage": 		
				result = TextPatternStorage.Get.GetPattern(MAX_RAGE_BY_KILL);
				break;
			case "RESISTANCE_PHYSICS": 	
				result = TextPatternStorage.Get.GetPattern(DEF_PHYSIC);
				break;
			case "RESISTANCE_FIRE":
				result = TextPatternStorage.Get.GetPattern(DEF_FIRE);
				break;
			case "RESISTANCE_ICE":
				result = TextPatternStorage.Get.GetPattern(DEF_ICE);
				break;
			case "RESISTANCE_POISON":
				result = TextPatternStorage.Get.GetPattern(DEF_POISON);
				break;
			case "ENERGY_MAX":
				result = TextPatternStorage.Get.GetPattern(MAX_ENERGY);
				break;
			case "MODIFIER_MANA":
				result = TextPatternStorage.Get.GetPattern(MANA_MODIFIER);
				break;
			case "MODIFIER_GOLD":
				result = TextPatternStorage.Get.GetPattern(GOLD_MODIFIER);
				break;
			case "MODIFIER_EXP":
				result = TextPatternStorage.Get.GetPattern(EXP_MODIFIER);
				break;
			case "STAR_MAX":
				result = TextPatternStorage.Get.GetPattern(MAX_STARS);
				break;
			case "PVP_LEVEL_LENGHT":
				result = TextPatternStorage.Get.GetPattern(LEVEL_LENGTH);
				break;
			case "PVP_DIFFICULT":
				result = TextPatternStorage.Get.GetPattern(LEVEL_DIFFICULTY);
				break;
			case "PVP_PLAYER_SPEED_START":
				result = TextPatternStorage.Get.GetPattern(PERSEQUTOR_SPEED_START);
				break;
			case "PVP_PLAYER_SPEED_MAX":
				result = TextPatternStorage.Get.GetPattern(PERSEQUTOR_SPEED);
				break;
			case "PVP_PERSEQUTOR":
				result = TextPatternStorage.Get.GetPattern(PERSEQUTOR_SPEED);
				break;
			case "PVP_PERSEQUTOR_TIME":
				result = TextPatternStorage.Get.GetPattern(PERSEQUTOR_TIME);
				break;
			case "PVP_PERSEQUTOR_DAMAGE":
				result = TextPatternStorage.Get.GetPattern(PERSEQUTOR_DAMAGE);
				break;
			case "PVP_DAMAGE_BARREL":
				result = TextPatternStorage.Get.GetPattern(BARELL_DAMAGE);
				break;
			case "PVP_DAMAGE_BOOM_BARREL":
				result = TextPatternStorage.Get.GetPattern(RED_BARELL_DAMAGE);
				break;
			case "PVP_DAMAGE_ROCK":
				result = TextPatternStorage.Get.GetPattern(ROCK_DAMAGE);
				break;
			case "PVP_DAMAGE_CHEST":
				result = TextPatternStorage.Get.GetPattern(CHEST_DAMAGE);
				break;
			case "PVP_DAMAGE_COLUMN":
				result = TextPatternStorage.Get.GetPattern(COLUMN_DAMAGE);
				break;
			case "PVP_DAMAGE_SPIKES":
				result = TextPatternStorage.Get.GetPattern(SPIKES_DAMAGE);
				break;
			case "PVP_DAMAGE_CAVE":
				result = TextPatternStorage.Get.GetPattern(CAVE_DAMAGE);
				break;
			case "PVP_DAMAGE_DRAGON":
				result = TextPatternStorage.Get.GetPattern(DRAGON_DAMAGE);
				break;
			case "PVP_DAMAGE_ROLLER":
				result = TextPatternStorage.Get.GetPattern(ROLLER_DAMAGE);
				break;
			case "PVP_DAMAGE_ENEMY":
				result = TextPatternStorage.Get.GetPattern(ENEMIES_DAMAGE);
				break;
			case "PVP_DAMAGE_ELITE_ENEMY":
				result = TextPatternStorage.Get.GetPattern(NEPHILIM_DAMAGE);
				break;
			case "PVP_INFO_HOUSE_SAFETY":
				result = TextPatternStorage.Get.GetPattern(HOUSE_SAFETY);
				break;
			case "PVP_INFO_HOUSE_DIFFICULT":
				result = TextPatternStorage.Get.GetPattern(LEVEL_DIFFICULTY);
				break;
			case "PVP_INFO_HOUSE_TRAPS":
				result = TextPatternStorage.Get.GetPattern(TRAP_DAMAGE);
				break;
			case "PVP_INFO_HOUSE_SENTINEL":
				result = TextPatternStorage.Get.GetPattern(ENEMIES);
				break;
			default:
				break;
			}
			
			return result;
		}
		
		/// <summary>
		/// MODIFIER_MANA shares the mana label with MANA_MAX. Any other id not listed returns null.
		/// </summary>
		public static string GetSkillName(string skill)
		{
			string result = null;
			
			switch(skill)
			{
			case "MANA_MAX": 
			case "MODIFIER_MANA":
				result = LocalizationStorage.text("player_skill.mana_max_label");
				break;
			case "MAX_HIT_POINTS": 		
				result = LocalizationStorage.text("player_skill.health");
				break;
			case "MAX_RAGE": 			
				result = LocalizationStorage.text("player_skill.rage_max_label");
				break;
			case "Rage_damage": 		
				result = LocalizationStorage.text("player_skill.rage_kill_label");
				break;
			case "RESISTANCE_PHYSICS": 	
				result = LocalizationStorage.text("player_skill.defence");
				break;
			case "ENERGY_MAX": 	
				result = LocalizationStorage.text("player_skill.energy_max");
				break;
			default:
				return null;
			}
			return result;
		}
	}

}
