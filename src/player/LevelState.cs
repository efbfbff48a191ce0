/*
 * Gathers the statistics of the current level run in one lazily created shared instance and packs
 * them into a "level_stat_save" command. The constructor subscribes to ARTIFACT_USED, so every use
 * event raises a per-artikul counter, and Death counts deaths under the current quest id. Reset
 * unsubscribes the old instance before replacing it, so only the newest instance keeps counting.
 * The remaining fields are filled in from outside and sent as they stand. EnergyEnterLevel is
 * static, so it survives Reset, and it is added to EnergyInsideLevel in the command.
 */
using UnityEngine;
using System.Collections.Generic;
using Amf;

/**
 * @namespace
 */
namespace player {
	using evbenia;

	/**
	 * State of run level
	 * @class LevelState
	 */
	public class LevelState {
		private static LevelState _instance;

		public int QuestId;

		public int LevelId;

		public int Result;
		
		public int Gold;
		
		public int GoldBonus;
		
		public int GoldCollect;
		
		public float RunTime;
		
		public int Score;
		
		public int TotalScore;
		
		public int Stars;
		
		public int DamageCnt;
		
		public Dictionary<int, int> ArtikulUse;
		
		public Dictionary<int, int> QuestGoalToDeath;

		public int FpsMin;

		public int FpsMax;

		public int FreezeCount;
		
		public int EnergyInsideLevel;
		
		/// <summary>
		/// Being static, this value is untouched when Reset builds a new instance.
		/// </summary>
		public static int EnergyEnterLevel; // don't reset in level!

		public static float RADIUS_TOTAL_SCORE = 15f;

		public LevelState() {
			ArtikulUse = new Dictionary<int, int>();
			QuestGoalToDeath = new Dictionary<int, int>();
			
			EventManager.Get.AddListener(EngineEvent.ARTIFACT_USED, OnArtikulUsed);
		}

		public static LevelState Get {
			get {
				if (_instance == null) {
					_instance = new LevelState();
				}
				
				return _instance;
			}

			// A value assigned here replaces the instance without calling RemoveEvent on the
			// previous one.
			set { _instance = value; }
		}
		
		/// <summary>
		/// The old instance must drop its ARTIFACT_USED listener first. Otherwise both the old and
		/// the new dictionaries count every use.
		/// </summary>
		public static void Reset() {
			if(_instance != null) {
				_instance.RemoveEvent();
			}
			
			Get = new LevelState();
		}
		
		public void RemoveEvent() {
			EventManager.Get.RemoveListener(EngineEvent.ARTIFACT_USED, OnArtikulUsed);
		}
		
		private void OnArtikulUsed(EngineEvent eventType, EventData parameters) {
			// The event payload is unboxed as an int. Any other payload type throws
			// InvalidCastException.
			int artikulId = (int)parameters.Data;
			
			// The first use of an id seeds 0, so the increment below leaves 1.
			if(!ArtikulUse.ContainsKey(artikulId)) {
				ArtikulUse.Add(artikulId, 0);
			}
			
			ArtikulUse[artikulId]++;
		}
		
		/// <summary>
		/// Deaths are keyed by whatever quest id MissionsManager reports at the moment of death.
		/// </summary>
		public void Death() {
			int questId = MissionsManager.instance.GetCurrentQuestId();
			if(!QuestGoalToDeath.ContainsKey(questId)) {
				QuestGoalToDeath.Add(questId, 0);
			}
			QuestGoalToDeath[questId]++;
		}

		public OfflineCmdEndLevelStatistic GetCommand() {
			var command = new OfflineCmdEndLevelStatistic();

			command.field("cmd", "level_stat_save");
			command.field("quest_id", QuestId);
			command.field("level_id", LevelId);
			command.field("result", Result);
			command.field("gold", Gold);
			command.field("gold_bonus", GoldBonus);
			command.field("gold_collect", GoldCollect);
			// Run time is sent as whole units. For example, 12.6 becomes 13.
			command.field("run_time", Mathf.RoundToInt(RunTime));
			command.field("score", Score);
			command.field("stars", Stars);
			command.field("damage_cnt", DamageCnt);

			command.field("fps_max", FpsMax);
			command.field("fps_min", FpsMin);

			command.field("freeze_count", FreezeCount);
			// Energy sent is the in-level amount plus the static entry amount. For example, 3 + 5
			// gives 8.
			command.field("energy", EnergyInsideLevel + EnergyEnterLevel);


			// The list keys are written only when they have entries, so an empty run sends no
			// "artikul_use" or "deaths" field. Each entry becomes an associative item such as
			// artikul_id 7, used 2.
			if (ArtikulUse.Count > 0) {
				var list = new Amf3Array();
				foreach (var pair in ArtikulUse) {
					var item = new Amf3Array();

					item.AssociativeArray["artikul_id"] = pair.Key;
					item.AssociativeArray["used"] = pair.Value;

					list.DenseArray.Add(item);
				}
				command.field("artikul_use", list);
			}

			if (QuestGoalToDeath.Count > 0) {
				var list = new Amf3Array();
				foreach (var pair in QuestGoalToDeath) {
					var item = new Amf3Array();

					item.AssociativeArray["goal_id"] = pair.Key;
					item.AssociativeArray["death_on_goal"] = pair.Value;

					list.DenseArray.Add(item);
				}
				command.field("deaths", list);
			}

			return command;
		}
	}
}
