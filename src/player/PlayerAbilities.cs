/*
 * Works out which abilities the player may use and applies the effects when one is used. Static
 * methods trim ability lists in place. They check mana or rage cost, a check against the current
 * elite mob, and regeneration abilities that would have no effect. Other static methods build the
 * list from equipped, unexpired artifacts. The singleton spends resources, applies the ability's
 * bonus and fires ABILITY_USED. It also turns an ability's AfterMode bits into rage-sourced buffs
 * on the player's PlayerBuffsContainer. That container is looked up again on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using evbenia;
using evbenia.network;

namespace player {
	/// <summary>
	/// Event payload for ABILITY_USED: Data holds the AbilityData and bonusResult holds the applied
	/// bonus outcome; the base gets null and Data is filled in on each use.
	/// </summary>
	public sealed class UseAbilityEventResult:EventData
	{
		public CommandResult bonusResult;
		public UseAbilityEventResult(): base(null){}
	}
	
	public class PlayerAbilities  
    {
		/// <summary>
		/// GameManager.Get is read once here. If it is null at that moment the field stays null for
		/// good, and the speed code falls back to its fixed defaults of 25 or -25.
		/// </summary>
		private PlayerAbilities()
		{
            if(_gameManager == null)
            {
                _gameManager = GameManager.Get;
            }
        }
		private static PlayerAbilities _instance = null;
		public static PlayerAbilities Get
		{
			get
			{
				if (_instance==null){
					_instance = new PlayerAbilities();
				}
				return _instance;
			}
		}
		private PlayerMotor _playerMotor;
        private GameManager _gameManager;
        /// <summary>
        /// One instance is reused for every ABILITY_USED event, so a listener that keeps the object
        /// will see it overwritten by the next ability use.
        /// </summary>
        private UseAbilityEventResult _useAbilityEventData = new UseAbilityEventResult();

        ///Вернуть способности из списка id
        public static List<AbilityData> GetAbilitiesForUseByIds( List<int> abilityIds, bool isTutorialAbility = false )
        {
            // The list returned by AbilityStorage is filtered in place and then returned, so the
            // caller gets the same list object.
            List<AbilityData> abilitiesForUse = AbilityStorage.Get.GetAbilities(abilityIds);
            GetAbilitiesForUse(abilitiesForUse,isTutorialAbility);
            return abilitiesForUse;
        }

        ///Отфильтровать способности для использования
        public static void GetAbilitiesForUse(List<AbilityData> abilitiesForUse, bool isTutorialAbility)
        {
            // Tutorial abilities skip every filter. Otherwise the filters run in order: cost,
            // elite-mob check, then full resource.
            if (!isTutorialAbility)
            {
                FilterAbilitiesByMana( abilitiesForUse);
                FilterAbilitiesByWeapon( abilitiesForUse);
                FilterByFullResource(abilitiesForUse);
            }
        }

        ///Если текущего элитного моба не убить, оставляем только способности, требующие ярость
        private static void FilterAbilitiesByWeapon( List<AbilityData> abilitiesForUse )
        {
            // When IsNotKillCurrentEliteMob() returns false the list is left unchanged. When it
            // returns true, every ability with NeedRage == 0 is removed.
            bool isCanKillElite = PlayerEquipment.Get.IsNotKillCurrentEliteMob();
            if (!isCanKillElite)
            {
                return;
            }
            for( int i = 0; i < abilitiesForUse.Count; i++ )
            {
                AbilityData ability = abilitiesForUse[i];
                if (ability.NeedRage == 0)
                {
                    abilitiesForUse.RemoveAt(i);
                    // Stepping i back after RemoveAt makes the loop check the element that has
                    // just shifted into slot i; the same pattern is used in each filter below.
                    i--;
                }
            }
        }

        /// <summary>
        /// Maps a regeneration ability type to a full-resource check. For example, with HitPoints
        /// 100 of HitPointMax 100, a REGEN_HP ability returns true and is dropped. Any other type
        /// returns false and is kept.
        /// </summary>
        private static bool IsRemoveAbilityByTypeData(int abilityType)
        {
		    switch ((AbilityDataType) abilityType)
			{
		        case AbilityDataType.REGEN_HP:
                    return PlayerLevelInfo.Get.HitPoints == PlayerLevelInfo.Get.HitPointMax;
			    case AbilityDataType.REGEN_MANA:
                    return PlayerLevelInfo.Get.currentMana == PlayerLevelInfo.Get.maxMana;
			    case AbilityDataType.REGEN_RAGE:
			        return PlayerLevelInfo.Get.currentRage == PlayerLevelInfo.Get.MaxRage;
			}
            return false;
        }

        ///фильтруем способности: регенерация жизни/маны/ярости не нужна при полном запасе
        private static void FilterByFullResource(List<AbilityData> abilities)
        {
            // A list of exactly one ability is left alone, so this filter never removes a single
            // remaining ability.
            if (abilities.Count == 1)
            {
                return;
            }
            for (int i = 0; i < abilities.Count; i++)
            {
                AbilityData ability = abilities[i];
                // Only Combat abilities are tested; abilities of any other type stay whatever
                // their regeneration kind.
                if (ability.Type != AbilityStorage.AbilityType.Combat)
                {
                    continue;
                }
                if (IsRemoveAbilityByTypeData(ability.AbilityType))
                {
                    abilities.RemoveAt(i);
                    i--;
                }
            }
		}



        /// <summary>
        /// Получить список доступных способностей игрока (в текущий момент)
        /// Считается по способностям на надетых артефактах и времени действия артефакта
        /// </summary>
        public static void GetAvailableAbilities(List<AbilityData> abilities)
        {
            // The caller owns the list and it is cleared first. Each early return below therefore
            // leaves it empty rather than holding stale entries.
            if (abilities == null) return;

            abilities.Clear();

            List<UserArtikulData> userArtikulsWithAbilities = PlayerInventory.Get.ArtikulsBySkill("ABILITY");

            if (userArtikulsWithAbilities == null) return;

            List<UserEquipmentData> userEquipments = PlayerInventory.Get.EquipedArtifacts();

            if ( userEquipments == null ) return;

            ArtikulData artikul;

            for (int i = 0; i < userArtikulsWithAbilities.Count; i++)
            {
                // Expired artifacts are skipped before the slower equipment scan.
                if ( userArtikulsWithAbilities[i].isExpire ) continue;

                bool isUserHaveArtikul = false;
                for (int j = 0; j < userEquipments.Count; j++)
                {
                    // Equipment entries hold a gear id, so each one is resolved through
                    // EquipmentStorage to its ArtikulId before matching against the inventory
                    // artifact.
                    int oArtikulId = EquipmentStorage.Get.GetObjectById(userEquipments[j].GearId).ArtikulId;
                    if (userArtikulsWithAbilities[i].artikulId == oArtikulId)
                    {
                        isUserHaveArtikul = true;
                        break;
                    }
                }

                if (!isUserHaveArtikul) continue;

                artikul = userArtikulsWithAbilities[i].artikulData;

                for (int j = 0; j < artikul.skills.Count; j++)
                {
                    // Each ABILITY skill's value is used as an ability id. One artifact can add
                    // several abilities, and nothing stops the same ability being added twice from
                    // two artifacts.
                    if (artikul.skills[j].skillId.Equals("ABILITY")) 
					{
                        AbilityData ability = AbilityStorage.Get.GetAbility( artikul.skills[j].value );
                        if ( IsAbilityAvailableByResource(ability) )
                        {
                            abilities.Add( ability );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null ability counts as unavailable. An ability with any rage cost is checked on rage
        /// alone, otherwise on mana. NeedManaRelative is passed as the relative flag in both cases.
        /// </summary>
        public static bool IsAbilityAvailableByResource( AbilityData ability )
        {
            if ( ability == null )
            {
                return false;
            }
            if ( ability.NeedRage != 0 )
            {
                return Need.CheckNeed(Need.NeedsType.NeedRage, ability.NeedRage, ability.NeedManaRelative);
            }
            return Need.CheckNeed( Need.NeedsType.NeedMana, ability.NeedMana , ability.NeedManaRelative );
        }

        /// <summary>
        /// Removes, in place, every entry that fails IsAbilityAvailableByResource, null entries
        /// included.
        /// </summary>
        public static void FilterAbilitiesByMana(List<AbilityData> abilities)
        {
            for (int i = 0; i < abilities.Count; i++)
            {
                AbilityData ability = abilities[i];
                if (!IsAbilityAvailableByResource(ability))
                {
                    abilities.RemoveAt( i );
                    i--;
                }
            }
        }

        /// <summary>
        /// Keeps in abilitiesA only entries that IndexOf also finds in abilitiesB; abilitiesB is
        /// not changed.
        /// </summary>
        public static void IntersectAbilities( List<AbilityData> abilitiesA, List<AbilityData> abilitiesB)
        {
            for (int i = 0; i < abilitiesA.Count; i++)
            {
                if (abilitiesB.IndexOf( abilitiesA[i] ) == -1) 
				{
                    abilitiesA.RemoveAt(i);
                    i--;
                }
            }
        }
		
		/// <summary>
		/// Returns false with nothing spent if the ability is missing or unaffordable. Otherwise
		/// both mana and rage costs are taken, the bonus is applied, and ABILITY_USED is fired and
		/// committed before returning true.
		/// </summary>
		public bool UseAbilityById(int abilityId)
		{
			AbilityData ability = AbilityStorage.Get.GetAbility(abilityId); 
			if ( !IsAbilityAvailableByResource(ability) )
			{
				return false;
			}
			Need.PickupNeed(Need.NeedsType.NeedMana, ability.NeedMana , ability.NeedManaRelative );
			Need.PickupNeed(Need.NeedsType.NeedRage, ability.NeedRage, ability.NeedManaRelative );

			CommandResult bonusCommandResult = BonusesStorage.Get.apply( ability.BonusId, -1);
			bonusCommandResult.apply(CommandResult.defaultApplyParams);
            _useAbilityEventData.Data = ability;
            _useAbilityEventData.bonusResult = bonusCommandResult;
            EventManager.Get.FireEvent(EngineEvent.ABILITY_USED, _useAbilityEventData);
            EventManager.Get.CommitSyncEvents();

			return true;
		}
		
		public void CheckAbilityApplyGameBonus(AbilityData ability, bool rageMode = false)
		{
			if (ability == null)
            {
                return;
            }

			// AfterMode is a bit mask: 1 invulnerability, 2 magnet, 4 kill-all, 8 speed. For
			// example AfterMode = 10 (8 + 2) gives a magnet and a speed buff and nothing else.
			float abilityDuration = ability.Duration;
			int isSetInvulnerability = ability.AfterMode & 1;
			int isSetMagnet = ability.AfterMode & 2;
			int isSetKillAll = ability.AfterMode & 4;
			int isSetSpeedBonus = ability.AfterMode & 8;

			PlayerBuffsContainer playerModifiers = GetPlayerModifier();

			if (playerModifiers == null)
			{
				return;
			}

			if (isSetInvulnerability > 0)
			{
				Invulnerability newInvulnerableBuff = new Invulnerability(false, abilityDuration, BuffType.Cooldown);
				// Each buff added here is tagged with the Rage source, the tag RemoveRageModifiers
				// relies on when it calls CancelRageBuffs.
				newInvulnerableBuff.Source = Buff.BuffSource.Rage;
				playerModifiers.AddBuff(newInvulnerableBuff);
			}
			
			if (isSetMagnet > 0)
			{
				// The magnet always uses a positive speed: SpeedForRage, or 25 without a
				// GameManager, made positive and then doubled, so the default gives 50.
				float speed = _gameManager == null ? 25 : _gameManager.SpeedForRage;
				if (speed < 0)
				{
					speed = -speed;
				}
				Magnet newMagnet = new Magnet(abilityDuration, speed*2, 8, BuffType.Cooldown);
				newMagnet.Source = Buff.BuffSource.Rage;
				playerModifiers.AddBuff(newMagnet);
			}
			
			if (isSetKillAll > 0)
			{
				KillAllBonus killAll = new KillAllBonus(abilityDuration, BuffType.Cooldown);
				killAll.Source = Buff.BuffSource.Rage;
				playerModifiers.AddBuff(killAll);
			}

			if (isSetSpeedBonus > 0)
			{
				// The speed buff always gets a negative value: SpeedForRage, or -25 without a
				// GameManager, with its sign forced negative.
				float speed = _gameManager == null ? -25 : _gameManager.SpeedForRage;
				if (speed > 0)
				{
					speed = -speed;
				}
			
				var t = new IncreaserSpeed(abilityDuration, speed, BuffType.Cooldown);
				t.Source = Buff.BuffSource.Rage;
				playerModifiers.AddBuff(t);
			}
		}
		
		public void RemoveRageModifiers()
		{
			PlayerBuffsContainer playerModifiers = GetPlayerModifier();
			if (playerModifiers == null)
			{
				return;
			}
			// Does nothing when the player motor cannot be found.
			playerModifiers.CancelRageBuffs();
		}
		
		public void AddSpeedSlow(float speedModify, float time)
		{

			PlayerBuffsContainer playerModifiers = GetPlayerModifier();
			if (playerModifiers == null)
			{
				return;
			}

			// The slow is added with no Rage source tag, so it is a separate buff from the ones
			// above.
			playerModifiers.AddBuff( new SmoothDecreaserSpeed( time, speedModify, BuffType.Cooldown ) );
		}

        public float GetRageSpeedModifier()
        {
            // Returns SpeedForRage with its sign unchanged, or 25 when there is no GameManager.
            return _gameManager == null ? 25 : _gameManager.SpeedForRage;
        }

		private PlayerBuffsContainer GetPlayerModifier()
		{
			// The motor is looked up again on each call and the field is overwritten each time, so
			// the field only holds the last result.
			_playerMotor = PlayerMotor.Get.GetComponent<PlayerMotor>();
			if (_playerMotor == null)
			{
				return null;
			}
			return _playerMotor.transform.GetComponent<PlayerBuffsContainer>();
		}
		
	}
}
