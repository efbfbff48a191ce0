/*
 * Holds the player's per-level state in a singleton created on first access: mana, rage, hit
 * points, score with per-source breakdowns, and timed ability modifiers. The constructor
 * subscribes to ability-use and timer events. An ability use turns each nonzero followed skill
 * into a modifier entry, and each timer tick adds those entries into mana, hit points or rage and
 * ages the oldest entry. Reset must run at level start to load limits and starting values from
 * PlayerSkills and equipped artifacts. GetResultScore turns the final score into a star count and
 * reward multipliers.
 */
using System;
using System.Collections.Generic;
using evbenia;
using player.tricks;
using UnityEngine;

namespace player
{
	public sealed class PlayerLevelInfo
	{
		private float _currentMana;
		private int _currentRage;
		private bool _rageIsActive;
		private bool _rageIsReady;
		private int _currentScore;
		private int _hitPoints;

		private int _lastQuestId;

		private Action<EngineEvent, EventData> _onAbilityUseDelegate;
		private Action<EngineEvent, EventData> _onTimerUpdate;

		/// <summary>
		/// Listener registration happens here, so it runs once per instance, and Get creates only
		/// one instance.
		/// </summary>
		private PlayerLevelInfo()
		{
			_onAbilityUseDelegate = OnAbilityUse;
			EventManager.Get.AddListener(EngineEvent.SKillS_USE, _onAbilityUseDelegate);

			_onTimerUpdate = OnTimerUpdate;
			EventManager.Get.AddListener(EngineEvent.TIMER_UPDATE, _onTimerUpdate);
		}

		private static PlayerLevelInfo _instance = null;
		/// <summary>
		/// The first read builds the instance, and with it the event subscriptions, so nothing
		/// reacts to ability or timer events before this is touched.
		/// </summary>
		public static PlayerLevelInfo Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayerLevelInfo();
				}
				return _instance;
			}
		}

		public bool IsShowHelpArrowForEnemy { get; set; }

		public enum ScoreSource
		{
			OTHER = 0,
			ENEMY,          //= 1,
			ELITE_ENEMY,    //= 2,
			BARREL,			//= 3,
			BONUS,			//= 4,
			COIN,			//= 5,
			MANA,			//= 6
			HEALTH,			//= 7,
			TRICK			//= 8
		}

		/// <summary>
		/// Clears isScoreChanged, picks the star table from the current quest or else from the
		/// location, turns the thresholds into absolute scores, and grades _currentScore against
		/// them.
		/// </summary>
		public ResultScore GetResultScore()
		{
			isScoreChanged = false;

			ResultScore resultScore = new ResultScore();

			QuestData questData = null;

			LocationData currentLocation = LocationsStorage.Get.getLocation(CurrentLocationId);
			UserLocationData currentUserLocation = UserLocationsStorage.Get.getLocation(CurrentLocationId);

			Mission currentMission = MissionsManager.instance.GetCurrentMission();
			// With an active mission the quest comes from the goal of the current quest and
			// mission, and its id is remembered even when its star table is unused. Without a
			// mission, the remembered id is preferred, then the location's saved quest.
			if (currentMission != null)
			{
				int missionID = currentMission.getID();
				var questGoalData = PlayerQuest.Instance.GetQuestGoalData(MissionsManager.instance.GetCurrentQuestId(), missionID);
				if (questGoalData != null)
				{
					questData = QuestsStorage.Get.getQuest(questGoalData.questId);
					if (questData != null)
					{
						_lastQuestId = questData.id;
						if (questData.star1_score == 0)
						{
							questData = null;
						}
					}
				}
			}
			else if (currentUserLocation != null)
			{
				questData = QuestsStorage.Get.getQuest(_lastQuestId > 0 ? _lastQuestId : currentUserLocation.SaveQuestId);
			}
			else
			{
				questData = QuestsStorage.Get.getQuest(_lastQuestId);
			}
			// A quest whose star1_score is zero counts as having no star table, so every value
			// below falls back to the location data.
			if (questData != null && questData.star1_score == 0)
			{
				questData = null;
			}

			resultScore.Star0ExpModifier = questData != null ? questData.star0_exp : currentLocation.star0_exp;
			resultScore.Star0GoldModifier = questData != null ? questData.star0_gold : currentLocation.star0_gold;

			resultScore.Star1Score = questData != null ? questData.star1_score : currentLocation.star1_score;
			resultScore.Star1ExpModifier = questData != null ? questData.star1_exp : currentLocation.star1_exp;
			resultScore.Star1GoldModifier = questData != null ? questData.star1_gold : currentLocation.star1_gold;

			resultScore.Star2Score = questData != null ? questData.star2_score : currentLocation.star2_score;
			resultScore.Star2ExpModifier = questData != null ? questData.star2_exp : currentLocation.star2_exp;
			resultScore.Star2GoldModifier = questData != null ? questData.star2_gold : currentLocation.star2_gold;

			resultScore.Star3Score = questData != null ? questData.star3_score : currentLocation.star3_score;
			resultScore.Star3ExpModifier = questData != null ? questData.star3_exp : currentLocation.star3_exp;
			resultScore.Star3GoldModifier = questData != null ? questData.star3_gold : currentLocation.star3_gold;

            // A stored threshold above 1 is replaced by a fixed fraction (0.5, 0.75, 0.9);
            // otherwise the stored value is itself the fraction of LevelState TotalScore. The
            // result is rounded to a multiple of 10, e.g. TotalScore 1234 at 0.5 gives 61.7,
            // rounded to 62, then 620.
            resultScore.Star1Score = resultScore.Star1Score > 1
                                         ? Mathf.RoundToInt(0.5f * LevelState.Get.TotalScore * 0.1f) * 10
                                         : Mathf.RoundToInt((resultScore.Star1Score) * LevelState.Get.TotalScore * 0.1f) * 10;
            resultScore.Star2Score = resultScore.Star2Score > 1
                                         ? Mathf.RoundToInt(0.75f * LevelState.Get.TotalScore * 0.1f) * 10
                                         : Mathf.RoundToInt((resultScore.Star2Score) * LevelState.Get.TotalScore * 0.1f) * 10;
            resultScore.Star3Score = resultScore.Star3Score > 1
                                         ? Mathf.RoundToInt(0.9f * LevelState.Get.TotalScore * 0.1f) * 10
                                         : Mathf.RoundToInt((resultScore.Star3Score) * LevelState.Get.TotalScore * 0.1f) * 10;

			// Tiers are tested from highest down, and the stored percentages are scaled by 0.01,
			// so 150 becomes 1.5. With thresholds 620/930/1110, a score of 700 earns one star.
			if (_currentScore >= resultScore.Star3Score)
			{
				resultScore.ExpModifier = resultScore.Star3ExpModifier * 0.01f;
				resultScore.GoldModifier = resultScore.Star3GoldModifier * 0.01f;
				resultScore.StarCount = 3;
			}
			else if (_currentScore >= resultScore.Star2Score)
			{
				resultScore.ExpModifier = resultScore.Star2ExpModifier * 0.01f;
				resultScore.GoldModifier = resultScore.Star2GoldModifier * 0.01f;
				resultScore.StarCount = 2;
			}
			else if (_currentScore >= resultScore.Star1Score)
			{
				resultScore.ExpModifier = resultScore.Star1ExpModifier * 0.01f;
				resultScore.GoldModifier = resultScore.Star1GoldModifier * 0.01f;
				resultScore.StarCount = 1;
			}
			else
			{
				resultScore.ExpModifier = resultScore.Star0ExpModifier * 0.01f;
				resultScore.GoldModifier = resultScore.Star0GoldModifier * 0.01f;
				resultScore.StarCount = 0;
			}

			return resultScore;
		}

		/// <summary>
		/// Each followed skill with a nonzero value becomes a modifier and is then zeroed, so one
		/// granted value is consumed by a single ability use. The event data is cast only when such
		/// a skill exists.
		/// </summary>
		private void OnAbilityUse(EngineEvent eventType, EventData eventData)
		{
			for (int i = 0; i < _listFollowSkills.Length; i++)
			{
				long skillValue = PlayerSkills.Get.getSkill(_listFollowSkills[i]);
				if (skillValue != 0)
				{
					
					UseAbilityEventResult result = (UseAbilityEventResult)eventData;
					AddModifiers(_listFollowSkills[i], skillValue, (AbilityData)result.Data);
					PlayerSkills.Get.SetSkill(_listFollowSkills[i], 0);
				}
			}
		}

		/// <summary>
		/// Lists are created on first use and entries are appended, so index 0 is always the oldest
		/// entry. The ability's Duration is the entry's count of timer ticks.
		/// </summary>
		private void AddModifiers(string skillId, long skillValue, AbilityData abilityData)
		{
			if (!_listModifiers.ContainsKey(skillId))
			{
				_listModifiers[skillId] = new List<ModifierLevelInfo>();
			}

			ModifierLevelInfo modifier = new ModifierLevelInfo((int)skillValue, abilityData.Duration, abilityData.Id);
			_listModifiers[skillId].Add(modifier);
		}

		/// <summary>
		/// While paused, modifiers are neither applied nor aged. Only positive totals are applied,
		/// and they go through the property setters, so clamping, the mana multiplier and change
		/// events all apply.
		/// </summary>
		private void OnTimerUpdate(EngineEvent eventType, EventData eventData)
		{
			if (isPauseModifier)
			{
				return;
			}

			int modifier = GetModifier("ABILITY_MANA");
			if (modifier > 0)
			{
				currentMana += modifier;
			}

			modifier = GetModifier("ABILITY_HP");
			if (modifier > 0)
			{
				HitPoints += modifier;
			}

			modifier = GetModifier("ABILITY_RAGE");
			if (modifier > 0)
			{
				currentRage += modifier;
			}
		}

		public bool isPauseModifier { get; set; }

		/// <summary>
		/// Reused for every ability-end event, so its Data is overwritten on each send.
		/// </summary>
		private EventData _stopEffectEvent = new EventData();

		/// <summary>
		/// Sums every active entry for the skill, then ages only the entry at index 0. The summing
		/// happens before removal, so an expiring entry still counts on its last tick. For example,
		/// entries worth 2 and 3 yield 5.
		/// </summary>
		private int GetModifier(String skillId)
		{
			int totalModifier = 0;

			if (!_listModifiers.ContainsKey(skillId))
			{
				return totalModifier;
			}

			List<ModifierLevelInfo> listModifiers = _listModifiers[skillId];
			if (listModifiers.Count == 0)
			{
				return totalModifier;
			}

			for (int i = 0; i < listModifiers.Count; i++)
			{
				totalModifier += listModifiers[i].modifier;
			}

			ModifierLevelInfo modifier = listModifiers[0];
			if (--modifier.time <= 0)
			{
				// The end event fires only when the last entry for this skill expires. It carries
				// that entry's ability id, so overlapping uses of one skill produce a single end
				// event.
				if (listModifiers.Count == 1)
				{
					_stopEffectEvent.Data = listModifiers[0].abilityId;
					EventManager.Get.FireEvent(EngineEvent.SKIll_USE_END, _stopEffectEvent);
					EventManager.Get.CommitSyncEvents();
				}
				listModifiers.RemoveAt(0);
			}
			return totalModifier;
		}

		/// <summary>
		/// Keyed by followed skill id; each list keeps entries in the order they were added.
		/// </summary>
		private Dictionary<string, List<ModifierLevelInfo>> _listModifiers = new Dictionary<string, List<ModifierLevelInfo>>();

		/// <summary>
		/// These ids must match the keys OnTimerUpdate reads through GetModifier.
		/// </summary>
		private readonly string[] _listFollowSkills = {"ABILITY_MANA", "ABILITY_HP", "ABILITY_RAGE"};

		/// <summary>
		/// Writes the fields directly rather than through the setters, so no change events fire and
		/// no clamping happens during reset. ModifyAllPlayerStats runs first because the hit point
		/// setup below reads _hitPointsMax.
		/// </summary>
		public void Reset()
		{
			// Clear level state.
			LevelState.Reset();
			_listModifiers.Clear();

			IsShowHelpArrowForEnemy = false;

			ModifyAllPlayerStats();

			// A nonzero stored Mana takes precedence; otherwise the player's carried CurrentMana
			// is used. Rage follows the same rule below.
			if (PlayerSkills.Get.Mana != 0)
			{
				_currentMana = PlayerSkills.Get.Mana;
			}
			else
			{
				_currentMana = PlayerSkills.Get.CurrentMana;
			}
			_manaCost = PlayerSkills.Get.ManaCost;

			if (PlayerSkills.Get.Rage != 0)
			{
				_currentRage = PlayerSkills.Get.Rage;
			}
			else
			{
				_currentRage = PlayerSkills.Get.CurrentRage;
			}
			_rageCost = PlayerSkills.Get.RageCost;

			_rageIsReady = false;
			_rageIsActive = false;

			_lastQuestId = 0;

			_currentScore = 0;

            _detailedScore.Clear();
            _detailedTotalScore.Clear();
            _detailedAmount.Clear();

			_scoreFactor = 1.0f;
			_damageFactor = 1.0f;

			// The artifact bonus is a percentage, so 20 gives a multiplier of 1.2 on every later
			// mana change.
			_manaModifier = 1.0f + (PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_MANA", true) / 100.0f);

			_hitPoints = _hitPointsMax;
			// A nonzero HealthModifier replaces the maximum as the starting hit points, with a
			// floor of 1 either way.
			int hpNewValue = PlayerSkills.Get.HealthModifier;
			if (hpNewValue != 0)
			{
				_hitPoints = Mathf.Max(hpNewValue, 1);
			}
			else
			{
				_hitPoints = Mathf.Max(_hitPointsMax, 1);
			}
			_healthCost = PlayerSkills.Get.HealthCost;
			_speedFactor = 1.0f;

			CurrentMeters = 0;

			// reset pause status
			isPauseModifier = false;
		}

		public void UpdateManaModifier()
		{
			_manaModifier = 1.0f + (PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_MANA", true) / 100.0f);
		}

		#region PlayerStats
	
		/// <summary>
		/// This modifiers are kept for whole level(Leveling doesn't have effect on them).
		/// </summary>
		private readonly string[] _listSkillsEquipmentModifier = {"MANA_MAX", "MAX_RAGE", "MAX_HIT_POINTS"};
		private int _maxMana = 100;
		private int _manaCost = 1;
		private int _maxRage = 100;
		private int _rageCost = 1;
		private EventData _rageActiveEvent = new EventData();
		private float _scoreFactor = 1.0f;
        private Dictionary<ScoreSource, int> _detailedScore = new Dictionary<ScoreSource, int>();
        private Dictionary<ScoreSource, int> _detailedTotalScore = new Dictionary<ScoreSource, int>();
        private Dictionary<ScoreSource, int> _detailedAmount = new Dictionary<ScoreSource, int>();
		private float _damageFactor = 1.0f;
		private int _hitPointsMax = 100;
		private int _healthCost = 1;
		private float _speedFactor = 1.0f;
		private float _manaModifier = 1.0f;

		/// <summary>
		/// Loads the maximum mana, rage and hit points from equipped artifacts. The long skill
		/// values are narrowed to int.
		/// </summary>
		public void ModifyAllPlayerStats()
		{
			for (int i = 0; i < _listSkillsEquipmentModifier.Length; i++)
			{
				string skillId = _listSkillsEquipmentModifier[i];
				long newValue = PlayerSkills.Get.GetSkillByEquipedArtifacts(skillId, false);
				ModifyLevelSkill(skillId, (int)newValue);
			}
		}

		/// <summary>
		/// Unknown ids are ignored, so a skill id added to the list above needs a matching case
		/// here.
		/// </summary>
		private void ModifyLevelSkill(string skillId, int value)
		{
			switch (skillId)
			{
				case "MANA_MAX":
					_maxMana = value;
					break;
				case "MAX_RAGE":
					_maxRage = value;
					break;
				case "MAX_HIT_POINTS":
					_hitPointsMax = value;
					break;
				default:
					return;
			}
		}

		public float damageFactor
		{
			get { return _damageFactor; }
			set { _damageFactor = value; }
		}

		public float speedFactor
		{
			get { return _speedFactor; }
			set { _speedFactor = value; }
		}

		public float scoreFactor
		{
			get { return _scoreFactor; }
			set { _scoreFactor = value; }
		}

		/// <summary>
		/// Set by the score setter when the value differs and cleared by GetResultScore, so it
		/// reports changes since the last result query.
		/// </summary>
		public bool isScoreChanged;
		public int currentScore
		{
			get { return _currentScore; }
			// The flag is set before clamping at zero. The update event and screen refresh run on
			// every assignment, even when the value is unchanged.
			set
			{
				if (_currentScore != value)
				{
					isScoreChanged = true;
				}

				_currentScore = Math.Max(0, value);

				EventManager.Get.FireEvent(EngineEvent.UPDATE_SCORE);
				EventManager.Get.CommitSyncEvents();

				if(ScreenManager.Get.runModeScreen != null)
					ScreenManager.Get.runModeScreen.UpdateScore(_currentScore);
			}
		}
		
		/// <summary>
		/// Add score
		/// </summary>
		/// <param name="value">score value</param>
		/// <param name="source">source of score (source use as key)</param>
		public void AddScoreBySource(int value, ScoreSource source)
		{
			if (_detailedAmount.ContainsKey(source))
			{
				_detailedAmount[source]++;
			}
			else
			{
				_detailedAmount.Add(source, 1);
			}

			if (_detailedScore.ContainsKey(source))
			{
				_detailedScore[source] += value;
			}
			else
			{
				_detailedScore.Add(source, value);
			}

			currentScore += value;
		}
        /// <summary>
        /// Add Total score. Суммирует все очки общего типа(награда за моб, за трюк) создаются в LevelState
        /// </summary>
        /// <param name="value"></param>
        /// <param name="source"></param>
        public void AddTotalScoreBySource(int value, ScoreSource source)
        {
            if (!_detailedTotalScore.ContainsKey(source))
            {
                _detailedTotalScore.Add(source, 0);
            }

            _detailedTotalScore[source] += value;
        }

	    /// <summary>
	    /// Function which return detailed score statistics.
	    /// </summary>
	    /// <returns></returns>
	    public Dictionary<ScoreSource, int> GetDetailedAmount()
	    {
	        return _detailedAmount;
	    }

		/// <summary>
		/// Function which return detailed score statistics.
		/// </summary>
		/// <returns></returns>
		public Dictionary<ScoreSource, int> GetDetailedScore()
		{
			int sum = 0;
			foreach (var item in _detailedScore)
			{
				if (item.Key != ScoreSource.OTHER)
				{
					sum += item.Value;
				}
			}

			if (_detailedScore.ContainsKey(ScoreSource.OTHER))
			{
				_detailedScore[ScoreSource.OTHER] = currentScore - sum;
			}
			else
			{
				_detailedScore.Add(ScoreSource.OTHER, currentScore - sum);
			}


			return _detailedScore;
		}

        /// <summary>
        /// Same remainder rule as GetDetailedScore, but measured against LevelState TotalScore.
        /// </summary>
        public Dictionary<ScoreSource, int> GetTotalDetailedScore()
        {
            int sum = 0;
            foreach (var item in _detailedTotalScore)
            {
                if (item.Key != ScoreSource.OTHER)
                {
                    sum += item.Value;
                }
            }

            if (_detailedTotalScore.ContainsKey(ScoreSource.OTHER))
            {
                _detailedTotalScore[ScoreSource.OTHER] = LevelState.Get.TotalScore - sum;
            }
            else
            {
                _detailedTotalScore.Add(ScoreSource.OTHER, LevelState.Get.TotalScore - sum);
            }

            return _detailedTotalScore;
        }

	    public int maxMana
		{
			get { return _maxMana; }
			set { _maxMana = value; }
		}

		/// <summary>
		/// Mana is defined as floating point because of artifact which gives mps.
		/// So shard and power mana need be a floating point too.
		/// </summary>
		public int currentMana
		{
			get { return (int)_currentMana; }
			set
			{
				float deltaValue = (value - currentMana) * _manaModifier;

				_sendDeltaPoint.Data = (int)deltaValue;

				_currentMana = Mathf.Clamp(_currentMana + deltaValue, 0, _maxMana);

				EventManager.Get.FireEvent(EngineEvent.MANA_CHANGE, _sendDeltaPoint);
				EventManager.Get.CommitSyncEvents();
			}
		}

		public float CurrentMeters { get; set; }

		public int ManaCost
		{
			get { return _manaCost; }
		}
		public int RageCost
		{
			get { return _rageCost; }
		}
		public int HealthCost
		{
			get { return _healthCost; }
		}


		/// <summary>
		/// Shared by mana, rage and hit point events, so each send overwrites the previous Data.
		/// </summary>
		private EventData _sendDeltaPoint = new EventData();

		/// <summary>
		/// The delta is taken before clamping. PlayerSkills.CurrentRage is updated before
		/// CheckRageReady because that check reads PlayerSkills, not this field.
		/// </summary>
		public int currentRage
		{
			get { return _currentRage; }
			set
			{
				_sendDeltaPoint.Data = value - _currentRage;

				_currentRage = Mathf.Clamp(value, 0, _maxRage);

				PlayerSkills.Get.CurrentRage = _currentRage;

				CheckRageReady();

				EventManager.Get.FireEvent(EngineEvent.RAGE_CHANGE, _sendDeltaPoint);

				EventManager.Get.CommitSyncEvents();
			}
		}

		public int MaxRage
		{
			get { return _maxRage; }
		}

		/// <summary>
		/// The reported delta is the requested change before clamping to the range from zero to
		/// _hitPointsMax.
		/// </summary>
		public int HitPoints
		{
			get { return _hitPoints; }
			set
			{
				_sendDeltaPoint.Data = value - _hitPoints;

				_hitPoints = Mathf.Clamp(value, 0, _hitPointsMax);

				EventManager.Get.FireEvent(EngineEvent.HIT_POINT_UPDATE, _sendDeltaPoint);

				EventManager.Get.CommitSyncEvents();
			}
		}

		public int HitPointMax
		{
			get { return _hitPointsMax; }
			set { _hitPointsMax = value; }
		}

		#endregion

		public int CurrentLocationId { get; set; }
		public int CurrentQuestId { get; set; }



		public bool IsRageReady
		{
			get { return _rageIsReady; }
		}
		public bool IsRageActive
		{
			get { return _rageIsActive; }
		}

		/// <summary>
		/// Fires RAGE_READY on every call, even when rage is already ready.
		/// </summary>
		private void SetReadyToRage()
		{
			_rageIsReady = true;

			EventManager.Get.FireEvent(EngineEvent.RAGE_READY);
			EventManager.Get.CommitSyncEvents();
		}

		/// <summary>
		/// Activation needs rage to be ready and not active, and the ability to need rage. It
		/// consumes the ready state before applying the ability's bonuses and announcing the
		/// activation.
		/// </summary>
		public void ActivateRage(AbilityData abilityData)
		{
			if (abilityData == null)
			{
				return;
			}

			if (_rageIsActive || !_rageIsReady || abilityData.NeedRage <= 0)
			{
				return;
			}

			_rageIsReady = false;
			_rageIsActive = true;
			PlayerAbilities.Get.CheckAbilityApplyGameBonus(abilityData, true);

			_rageActiveEvent.Data = abilityData;

			EventManager.Get.FireEvent(EngineEvent.RAGE_ACTIVATE, _rageActiveEvent);
			EventManager.Get.CommitSyncEvents();
		}

		/// <summary>
		/// Only ever sets the ready state and never clears it. Each call made while rage is at
		/// maximum fires the ready event again.
		/// </summary>
		public void CheckRageReady()
		{
			if (PlayerSkills.Get.CurrentRage >= _maxRage)
			{
				SetReadyToRage();
			}
		}

		/// <summary>
		/// Does nothing unless rage is active. Callers choose whether the rage modifiers are
		/// removed along with the active flag.
		/// </summary>
		public void TurnOffRage(bool turnOffModifiers)
		{
			if (!_rageIsActive)
			{
				return;
			}

			if (turnOffModifiers)
			{
				PlayerAbilities.Get.RemoveRageModifiers();
			}

			_rageIsActive = false;

			EventManager.Get.FireEvent(EngineEvent.RAGE_DEACTIVATE);

			EventManager.Get.CommitSyncEvents();
		}
	}
}
