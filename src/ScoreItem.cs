/*
 * Pickup that grants coins, mana, rage, health or experience. On pool activation a missing
 * ScoreCost is filled from settings, chosen by the first positive cost among mana, rage, health
 * and experience, or gold otherwise. As the item approaches, its ScoreCost is added once to the
 * level total. On collection each non-zero cost raises its stat, adds score and fires
 * ARTIFACTS_DROP_SCORE_ADD_GREEN with the new amount. The base pickup and mission credit follow.
 */
using evbenia;
using player;
using UnityEngine;

public class ScoreItem : Item
{
	public int ManaCost;
	public int RageCost;
	public int HealthCost;
	public int ExpCost;

	public int ScoreCost;
	public int ForcedObjectId;
	
	/// <summary>
	/// Settings values cached for all instances. A value of 0 means not loaded yet, so a setting
	/// that is 0 is read again on every activation.
	/// </summary>
	private static int _manaCostDef = 0;
	private static int _rageCostDef = 0;
	private static int _lifeCostDef = 0;
	private static int _goldCostDef = 0;
	private static int _expCostDef = 0;
	private bool isScoreAddToTotal = false;
	private PlayerLevelInfo playerLevelInfo;
	/// <summary>
	/// Holds the original SpeedAcceleration while a scaled value is in use; -1 means there is
	/// nothing to restore.
	/// </summary>
	private float _speedAccelerationSaved = -1f;
	
	private EventData _eventData = new EventData();
	/// <summary>
	/// One payload object is reused for every event, and each event is committed synchronously
	/// before its fields are overwritten for the next one.
	/// </summary>
	private ArtifactsDropScoreEvent _eventParam = new ArtifactsDropScoreEvent();
	
	protected override void AffectPlayer()
	{
		if (_state == State.Complete)
		{
			return;
		}
		playerLevelInfo = PlayerLevelInfo.Get;
		
		int id = ForcedObjectId;
		
		if (_mazeObj != null)
		{
			// A nonzero ForcedObjectId wins over the maze record's id; it is cleared at the end of
			// the pickup.
			id = (ForcedObjectId == 0) ? _mazeObj.ObjectId : ForcedObjectId;
		}
		
		// Coins are recognised by id, not by a cost field, so one item can grant a coin and a stat
		// at once.
		if (UniversalBonusWave.COIN_ID == id)
		{
			GoldDropManager.Get.earnedGold++;
			playerLevelInfo.AddScoreBySource(ScoreCost, PlayerLevelInfo.ScoreSource.COIN);
			_eventParam.elementType = ArtifactsDropScoreEvent.ElementType.Money;
			_eventParam.count = GoldDropManager.Get.earnedGold;
			_eventParam.artikulId = -1;
			_eventData.Data = _eventParam;
			EventManager.Get.FireEvent(EngineEvent.ARTIFACTS_DROP_SCORE_ADD_GREEN, _eventData);
			EventManager.Get.CommitSyncEvents();
		}
		
		if (ManaCost != 0)
		{
			playerLevelInfo.currentMana += playerLevelInfo.ManaCost;
			playerLevelInfo.AddScoreBySource(ScoreCost, PlayerLevelInfo.ScoreSource.MANA);
			_eventParam.elementType = ArtifactsDropScoreEvent.ElementType.Mana;
			_eventParam.count = playerLevelInfo.currentMana;
			_eventParam.artikulId = -1;
			_eventData.Data = _eventParam;
			EventManager.Get.FireEvent(EngineEvent.ARTIFACTS_DROP_SCORE_ADD_GREEN, _eventData);
			EventManager.Get.CommitSyncEvents();
		}
		
		if(RageCost != 0)
		{
			PlayerLevelInfo.Get.currentRage += playerLevelInfo.RageCost;
			playerLevelInfo.currentScore += ScoreCost;
			_eventParam.elementType = ArtifactsDropScoreEvent.ElementType.Rage;
			_eventParam.count = PlayerLevelInfo.Get.currentRage;
			_eventParam.artikulId = -1;
			_eventData.Data = _eventParam;
			EventManager.Get.FireEvent(EngineEvent.ARTIFACTS_DROP_SCORE_ADD_GREEN, _eventData);
			EventManager.Get.CommitSyncEvents();
		}
		
		if(HealthCost != 0)
		{
			PlayerLevelInfo.Get.HitPoints += playerLevelInfo.HealthCost;
			playerLevelInfo.AddScoreBySource(ScoreCost, PlayerLevelInfo.ScoreSource.HEALTH);
			_eventParam.elementType = ArtifactsDropScoreEvent.ElementType.Health;
			_eventParam.count = PlayerLevelInfo.Get.HitPoints;
			_eventParam.artikulId = -1;
			_eventData.Data = _eventParam;
			EventManager.Get.FireEvent(EngineEvent.ARTIFACTS_DROP_SCORE_ADD_GREEN, _eventData);
			EventManager.Get.CommitSyncEvents();
		}
		
		if (ExpCost != 0)
		{
			ExperienceDropController.Get.earnedExperience++;
			playerLevelInfo.currentScore += ScoreCost;
			_eventParam.elementType = ArtifactsDropScoreEvent.ElementType.Experience;
			_eventParam.count = ExperienceDropController.Get.earnedExperience;
			_eventParam.artikulId = -1;
			_eventData.Data = _eventParam;
			EventManager.Get.FireEvent(EngineEvent.ARTIFACTS_DROP_SCORE_ADD_GREEN, _eventData);
			EventManager.Get.CommitSyncEvents();
		}
		
		// Base AffectPlayer runs after the stat events, then hides the container.
		base.AffectPlayer();
		_state = State.Complete;
		MissionsManager.instance.OnCollectPoint(id);

		ForcedObjectId = 0;
	}
	
	protected override void OnPoolActivate()
	{
		base.OnPoolActivate();
				
		if (ScoreCost <= 0)
		{
			if (ManaCost > 0)
			{
				if (_manaCostDef == 0)
				{
					// int.Parse throws if the setting is not an integer.
					_manaCostDef = int.Parse(SettingsStorage.Get.getString(SETTING.MANA_SCORE));
				}
				ScoreCost = _manaCostDef;
			}
			else if (RageCost > 0)
			{
				if (_rageCostDef == 0)
				{
					_rageCostDef = int.Parse(SettingsStorage.Get.getString(SETTING.RAGE_SCORE));
				}
				ScoreCost = _rageCostDef;
			}
			else if (HealthCost > 0)
			{
				if (_lifeCostDef == 0)
				{
					_lifeCostDef = int.Parse(SettingsStorage.Get.getString(SETTING.LIFE_SCORE));
				}
				ScoreCost = _lifeCostDef;
			}
			else if (ExpCost > 0)
			{
				if (_expCostDef == 0)
				{
					_expCostDef = int.Parse(SettingsStorage.Get.getString(SETTING.EXP_SCORE));
				}
				ScoreCost = _expCostDef;
			}
			else
			{
				if (_goldCostDef == 0)
				{
					_goldCostDef = int.Parse(SettingsStorage.Get.getString(SETTING.GOLD_SCORE));
				}
				
				ScoreCost = _goldCostDef;
			}
		}

		isScoreAddToTotal = false;
	}
	
	protected override void UpdateItem()
	{
		// если монета дошла до игрока(не забрана, а примерно дошла), то подсчитываем очки
		if (!isScoreAddToTotal && PlayerMotor.Get != null)
		{
			float dx = Mathf.Abs(transform.position.x - PlayerMotor.Get.transform.position.x);
			float dz = Mathf.Abs(transform.position.z - PlayerMotor.Get.transform.position.z);
			// This is the Manhattan distance on X and Z: e.g. dx 0.3 and dz 0.4 give 0.7, checked
			// against RADIUS_TOTAL_SCORE. It can fire before the pickup box is reached, and the
			// flag limits it to once per activation.
			if (dx + dz <= LevelState.RADIUS_TOTAL_SCORE)
			{
				isScoreAddToTotal = true;
				AddTotalScoreByScoreCost(ScoreCost);
				LevelState.Get.TotalScore += ScoreCost;
			}
		}
		base.UpdateItem();
	}
	
	void AddTotalScoreByScoreCost(int scoreCost)
	{
		if (ManaCost > 0)
		{
			PlayerLevelInfo.Get.AddTotalScoreBySource(scoreCost, PlayerLevelInfo.ScoreSource.MANA);
		}
		else if (HealthCost > 0)
		{
			PlayerLevelInfo.Get.AddTotalScoreBySource(scoreCost, PlayerLevelInfo.ScoreSource.HEALTH);
		}
		else if (RageCost <= 0 && ExpCost <= 0)
		{
			PlayerLevelInfo.Get.AddTotalScoreBySource(scoreCost, PlayerLevelInfo.ScoreSource.COIN);
		}
	}
	
	void OnPoolDeactivate()
	{
		ForcedObjectId = 0;
		if (_speedAccelerationSaved != -1f)
		{
			SpeedAcceleration = _speedAccelerationSaved;
			_speedAccelerationSaved = -1f;
		}
	}
	
	public void SetSpeedAccelerationByPlayerSpeed(float playerSpeed)
	{
		_speedAccelerationSaved = SpeedAcceleration;
		// Example: an acceleration of 4 with a player speed of 16 becomes 8. The original is
		// restored in OnPoolDeactivate.
		SpeedAcceleration = SpeedAcceleration * playerSpeed / 8;
	}
}
