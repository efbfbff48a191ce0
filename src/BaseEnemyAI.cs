/*
 * Drives a pooled enemy's per-frame logic, health, death and rewards. OnPoolActivate, which Start
 * also calls, resets per-life flags and caches the player and sibling components, and
 * OnObjectActivate copies health and type from the tracked maze object. Update counts down the
 * lifetime and attack cooldown, then hands off to the subclass hook CheckPlayer, which can use
 * CheckPositionAndDirection and CheckPlayerStrafePosition. Damage, Kill and OnMOBDamage lower
 * Life, and Damage and OnMOBKill share isScoreDone and isKillBonusDone so score and bonus drops
 * are granted at most once per activation. The weak-sword icon goes back to the pool on
 * deactivation, and the floor plane and health bar go back on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using player;
using evbenia.network;

public class BaseEnemyAI : MonoBehaviour {
	
	/// <summary>
	/// Beyond this world distance from the player, CheckPositionAndDirection returns false before
	/// any alignment test.
	/// </summary>
	public const float ActivateDistance = 40.0f;
	
	public static float AttackDistance = 12.0f;
	public static float ContrAttackDistance = 9.0f;
	
	public bool isAIEnabled = true;
	
	/// <summary>
	/// Current and maximum health, copied from the maze object in OnObjectActivate; Damage clamps
	/// Life at 0 on death.
	/// </summary>
	public int Life;
	public int MaxLife;
	public bool isIgnoreLifeTime;
	/// <summary>
	/// Seconds left before CheckLifeTime removes the enemy; reduced each Update unless
	/// isIgnoreLifeTime, and reset to 6 whenever CheckPositionAndDirection finds the enemy aligned
	/// with the player.
	/// </summary>
	public float LifeTime;

	public bool isCheckPlayerStrafePosition = false;
	
	protected GameObject Player;
	protected PlayerMotor playerMotor;
	protected PlayerInput playerController;
	protected BaseEnemyMotor enemyMotor;
	protected BaseEnemyAnimation enemyAnimation;
	protected BaseEnemyAIPersecutor enemyPersecutor;
	protected CharacterController mobController;

	protected bool didAttack = false;
	protected bool isCorrectCheck = false;
	
	/// <summary>
	/// Attack cooldown in seconds: set to 1 by each applied Damage and counted down to 0 in Update.
	/// </summary>
	protected float CannotAttack = 0;
	
	public bool isCanAttack = false;
	public bool isCanNearAttack = false;
	
	public bool isStopOnActivate = false;
	
	public GameObject HitEffect; //Prefab
	public GameObject CollectObject; //Prefab
	
	public bool CollectItem = false;
	
	public int enemyType = 0;
	
	protected MazeObj _mazeObj;

	protected float PersecutionOffset = 3.0f;
	
	/// <summary>
	/// Damage multipliers indexed by the integer value of PlayerDamageType; CalcDamage applies them
	/// and Kill divides by them.
	/// </summary>
	public float[] DamageTypeModificator = new float[]{1.0f, 1.0f, 1.0f, 1.0f};

	public EnemyKillType EKillType = EnemyKillType.Swipe;
	
	public bool isCanPersecute = false; 
	public bool isReadyForPersecute = false; 
	
	public GameObject MOBFloorPlaneCurrent = null;
	public MOBHealthBar MOBHealthBar = null;
	
	public int CinematicId = 0;
	
	public int needWeaponPower = 0;
	/// <summary>
	/// -1 means none; otherwise OnMOBKill activates rage with this ability id.
	/// </summary>
	public int killedByRageAbilityId = -1;
	
	private GameObject _levelGO = null;
	private bool _missionChecked = false;

	/// <summary>
	/// Set once the player comes within LevelState.RADIUS_TOTAL_SCORE, so the total score counts
	/// this enemy only once per activation.
	/// </summary>
	private bool isScoreAddToTotal = false;

	private GameObject _weakSwordIcon = null;
	
	/// <summary>
	/// Guards so the score and bonus drop are not granted twice when both Damage and OnMOBKill run
	/// for the same death.
	/// </summary>
	private bool isKillBonusDone = false;
	private bool isScoreDone = false;

	/// <summary>
	/// Set by OnMOBKill; later calls to it return immediately.
	/// </summary>
	private bool _isDead = false;
	
	#region General
	
	protected virtual void Start(){ 
		OnPoolActivate();
	}
	
	/// <summary>
	/// Resets per-life state when the pooled object is reused; it must run before Update relies on
	/// playerMotor, enemyAnimation and the other cached components.
	/// </summary>
	protected virtual void OnPoolActivate()
	{
		isScoreDone = false;
		
		isKillBonusDone = false;
		_isDead = false;
		Player = PlayerMotor.Get;
		_levelGO = GameManager.Get.Level;
		
		playerMotor = Player.GetComponent<PlayerMotor>();
		playerController = Player.GetComponent<PlayerInput>();
		
		enemyMotor = GetComponent<BaseEnemyMotor>();
		enemyAnimation = GetComponent<BaseEnemyAnimation>();
		enemyPersecutor = GetComponent<BaseEnemyAIPersecutor>();
		mobController = GetComponent<CharacterController>();
		
		// Reads enemy data through GetEnemyData and may start the weak-weapon icon coroutine.
		InitEnemyNeedWeaponPower();
		
		didAttack = false;
		CannotAttack = 0.0f;
		isCorrectCheck = false;
		_missionChecked = false;
		
		if(isStopOnActivate)
			enemyAnimation.Idle();
		else
			enemyAnimation.Run();
		
		isScoreAddToTotal = false;
	}
	
	protected virtual void OnPoolDeactivate()
	{
		if (_weakSwordIcon != null)
		{
			LevelResourcePool.HideItemPrefab(_weakSwordIcon);
			_weakSwordIcon = null;	
		}
	}
	
	#endregion
	
	protected virtual void CheckPlayer(){}
	
	/// <summary>
	/// Uses Manhattan distance on X and Z: an enemy at (10,0,5) and the player at (4,0,1) give 6 +
	/// 4 = 10, compared with the radius. Elite enemies (enemyType 1) are credited under the elite
	/// source, others under the normal one.
	/// </summary>
	private void CheckScoreToTotal()
	{
		if (!isScoreAddToTotal && PlayerMotor.Get != null)
		{
			float disX = Mathf.Abs(transform.position.x - PlayerMotor.Get.transform.position.x);
			float disZ = Mathf.Abs(transform.position.z - PlayerMotor.Get.transform.position.z);
			
			if (disX + disZ <= LevelState.RADIUS_TOTAL_SCORE)
			{
				isScoreAddToTotal = true;
			
				if (_mazeObj != null)
				{
					EnemiesData killedEnemyData = EnemiesStorage.Get.GetEnemiesDataById(_mazeObj.ObjectId);
					if (killedEnemyData != null)
					{
						if (enemyType == 1)
						{
							PlayerLevelInfo.Get.AddTotalScoreBySource(killedEnemyData.score, PlayerLevelInfo.ScoreSource.ELITE_ENEMY);	
						}else{
							PlayerLevelInfo.Get.AddTotalScoreBySource(killedEnemyData.score, PlayerLevelInfo.ScoreSource.ENEMY);
						}
						
						LevelState.Get.TotalScore += killedEnemyData.score;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Order matters: lifetime and player health are checked before anything else moves, and
	/// cinematics or a dead player stop processing before the cooldown is reduced, so CannotAttack
	/// freezes during them.
	/// </summary>
	private void Update(){
		
		if (!isAIEnabled)
		{
			return;
		}
		
		CheckScoreToTotal();
		
		// Re-fetches the player if it was missing at activation; nothing else runs this frame
		// until one exists.
		if (Player == null)
		{
			Player = PlayerMotor.Get;
			if (Player == null)
			{
				return;
			}
			playerMotor = Player.GetComponent<PlayerMotor>();
			playerController = Player.GetComponent<PlayerInput>();
		}
		
		if(!CheckLifeTime())
			return;
		
		if(PlayerLevelInfo.Get.HitPoints <= 0)
			return;
		
		if(PlayerMotor.isCinematic)
		{
			enemyAnimation.Idle();
			return;
		}
		
		CannotAttack -= Time.deltaTime;
		if(CannotAttack < 0) CannotAttack = 0;
        
		CheckPlayer();
	}
	
	/// <summary>
	/// Requires a MazeObjTracker sibling with a non-null MObj; overwrites Life, MaxLife and
	/// enemyType from it.
	/// </summary>
	protected virtual void OnObjectActivate()
	{
		MazeObjTracker tr = GetComponent<MazeObjTracker>();
		_mazeObj = tr.MObj;
		
		Life = _mazeObj.Life;
		MaxLife = _mazeObj.MaxLife;
		enemyType = _mazeObj.enemyType;
	}
	
	/// <summary>
	/// Returns true only within ActivateDistance when the Y headings differ by 180 or 0. Both
	/// headings are shifted first: enemy 90 becomes 450, player 270 becomes -90, |-90 - 450| = 540,
	/// and the loop reduces it to 180. The difference is rounded to a whole degree, so 179.6 counts
	/// as 180 but 179.4 returns false.
	/// </summary>
	protected bool CheckPositionAndDirection()
	{
		if (Vector3.Distance(transform.position, Player.transform.position) > ActivateDistance)
		{
			return false;
		}
		
		float selfAngle = gameObject.transform.eulerAngles.y;
		if (selfAngle > 180) { selfAngle = selfAngle - 360; }
		else if (selfAngle <= 180) { selfAngle = selfAngle + 360; }
		
		float friendAngle = Player.gameObject.transform.eulerAngles.y;
		if (friendAngle > 180) { friendAngle = friendAngle - 360; } 
		else if (friendAngle <= 180) { friendAngle = friendAngle + 360; }
		
		float difference = Mathf.Round(Mathf.Abs(friendAngle - selfAngle));
		
		while(difference > 180) difference -= 360;
		
		// While the persecutor component exists but is disabled, the enemy gets a pooled floor
		// plane and, if one sword hit would not kill it, a health bar showing Life as a percentage
		// of MaxLife, e.g. 30 of 120 shows 25.
		BaseEnemyAIPersecutor _c = GetComponent<BaseEnemyAIPersecutor>();
		if (_c && !_c.isEnabled)
		{
			if (MOBFloorPlaneCurrent == null)
			{
                MOBFloorPlaneCurrent = LevelResourcePool.GetItemPrefabByType(PrefabStorage.Get.GetPrefabByName("MOBFloorPlane").Id.ToString(CultureInfo.InvariantCulture),
																				null);
				MOBFloorPlaneCurrent.SetActive(true);
				MOBFloorPlaneCurrent.transform.parent = gameObject.transform;
				MOBFloorPlaneCurrent.transform.localPosition = new Vector3(0, .07f, 0);
				MOBFloorPlaneCurrent.transform.localScale = Vector3.one;
			}
			
			if(!CanPlayerKillMOB())
			{
				if(MOBHealthBar == null){
		            MOBHealthBar = (MOBHealthBar)LevelResourcePool.GetItemPrefabByType(PrefabStorage.Get.GetPrefabByName(
																					"MOBHealthBar").Id.ToString(CultureInfo.InvariantCulture),
                                                                                    null).GetComponent<MOBHealthBar>();
					MOBHealthBar.gameObject.SetActive(true);
					MOBHealthBar.transform.parent = gameObject.transform;
					MOBHealthBar.transform.localPosition = new Vector3(0, .07f, 0);
					MOBHealthBar.transform.localScale = new Vector3(1, 1, MOBHealthBar.transform.localScale.z);
					MOBHealthBar.transform.localEulerAngles = new Vector3(90, -90, 0);
				}
				MOBHealthBar.Health = (int)( 100 * ( (float)Life / (float)MaxLife ) );
			}
		}
		
		if (difference == 180)
		{
			if (MOBFloorPlaneCurrent != null)
			{
				MOBFloorPlaneCurrent.GetComponent<MOBFloorPlane>().GlobalYDirection = gameObject.transform.eulerAngles.y;
			}
			
			LifeTime = 6.0f;
			return true;
		}else if (difference == 0)
		{
			// Same heading as the player: the enemy is turned 180 degrees so it ends up with the
			// opposite heading, as in the case above.
			gameObject.transform.eulerAngles += new Vector3(0, 180.0f, 0);
			
			if (MOBFloorPlaneCurrent != null)
			{
				MOBFloorPlaneCurrent.GetComponent<MOBFloorPlane>().GlobalYDirection = gameObject.transform.eulerAngles.y;
			}
			LifeTime = 6.0f;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the floor plane and health bar, which are parented to this object, to the pool.
	/// </summary>
	private void OnDestroy()
	{
		if (MOBFloorPlaneCurrent != null)
		{
			LevelResourcePool.HideItemPrefab(MOBFloorPlaneCurrent);
			MOBFloorPlaneCurrent = null;
		}
		if(MOBHealthBar != null)
		{
			LevelResourcePool.HideItemPrefab(MOBHealthBar.gameObject);
			MOBHealthBar = null;
		}
	}
	
	//Return true if Enemy not dead out his alive time
	protected bool CheckLifeTime()
	{
		if(isIgnoreLifeTime)
			return true;
		
		LifeTime-= Time.deltaTime;
		// On expiry the enemy is de-initialised through its maze object or hidden directly, and
		// re-initialised at once only if the player is alive, the maze object still has a parent
		// element and Life is above 0. Returning false stops the rest of Update for this frame.
		if (LifeTime <= 0)
		{
			if(_mazeObj != null)
			{
				_mazeObj.DeInitObj(false);
			}else
			{
				LevelResourcePool.HideItemPrefab(gameObject);
			}
			
			if(PlayerLevelInfo.Get.HitPoints > 0
				&& _mazeObj != null
			  && _mazeObj.ParentMazeElement != null
			  && Life > 0)
			{
				_mazeObj.InitObj();
			}
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Truncates toward zero: 25 damage with multiplier 0.5 gives 12, and a multiplier of 0 makes
	/// Damage reject the hit.
	/// </summary>
	protected int CalcDamage(int damage, PlayerDamageType playerDamageType)
	{
		return (int)((float)damage * DamageTypeModificator[(int)playerDamageType]);
	}
	
	//-----Kill section-----
	public void Kill( PlayerDamageType playerDamageType = PlayerDamageType.Sword)
	{
		// Divides by the multiplier so that CalcDamage inside Damage yields at least MaxLife:
		// MaxLife 100 with multiplier 0.3 gives ceil(333.3) = 334, and 334 × 0.3 truncates to 100.
		int mobDamage = Mathf.CeilToInt( MaxLife / DamageTypeModificator[(int)playerDamageType] );
		Damage(mobDamage, playerDamageType);
		
		MOBEffects ef = GetComponent<MOBEffects>();
		// During rage, if the enemy has a rage-kill effect, that effect plays under the level
		// object at the enemy's pose and the enemy is deactivated at once.
		if ((PlayerLevelInfo.Get.IsRageActive)
			&& ef != null
			&& ef.killedByRageFx)
		{
			GameObject rageFx = EffectManager.GetEffect(ef.killedByRageFx);
			rageFx.transform.parent = _levelGO.transform;
			rageFx.transform.localScale = transform.localScale;
			EffectManager.ActivateEffect(rageFx,
										 transform.position,
										 transform.rotation,
										 0.8f);
			
			gameObject.SetActive(false);
		}
	}
	
	//Return true if the damage was applied
	public bool Damage(int iDamage, PlayerDamageType iPlayerDamageType = PlayerDamageType.Sword)
	{
		// Dead enemies and hits that compute to zero or less are ignored and return false, leaving
		// the cooldown and hit effect untouched.
		if (Life <= 0)
		{
			return false;
		}
		
		int newDamage = CalcDamage(iDamage, iPlayerDamageType);
		if (newDamage <= 0)
		{
			return false;
		}
		
		Life -= newDamage;
		// The maze object's Life is synced only while alive, so it keeps its last positive value
		// after death.
		if (_mazeObj != null && Life > 0)
		{
			_mazeObj.Life = Life;
		}
		
		if(Life <= 0)
		{
			// On death: leave the player's enemy list, set the motor state, stop re-init on this
			// level, and clear the player's attack target if it was this enemy.
			playerMotor.Enemies.Remove(this);
			
			Life = 0;
			enemyMotor.State = 4;
			
			if(_mazeObj != null) _mazeObj.isReInitOnThisLevel = false;
			
			if(playerMotor.TargetForAttack == gameObject)
			{
				playerMotor.TargetForAttack = null;
				playerController.EKillType = EnemyKillType.Swipe;
				PlayerInput.ApplyMode = 1;
			}
			
			if (_mazeObj != null)
			{
				EnemiesData killedEnemyData = EnemiesStorage.Get.GetEnemiesDataById(_mazeObj.ObjectId);
				
				// Only non-elite kills score here; elite score is granted in OnMOBKill, and
				// isScoreDone stops a second grant.
				if (killedEnemyData != null && enemyType != 1 && !isScoreDone)
				{
					isScoreDone = true;
					PlayerLevelInfo.Get.AddScoreBySource(killedEnemyData.score, PlayerLevelInfo.ScoreSource.ENEMY);
				}
			}


			if(CollectItem && CollectObject != null)
			{
				// The collectable spawns one unit toward the player's left and is magnetised with
				// a push scaled from the player's sideways movement.
				GameObject fx = GameObject.Instantiate(CollectObject, transform.position + playerMotor.transform.TransformDirection(Vector3.left), Quaternion.identity) as GameObject;
				fx.name = CollectObject.name;
				CollectionItem item = fx.GetComponentInChildren<CollectionItem>();
				item.startMagnet(15, playerMotor.transform.TransformDirection(new Vector3(playerMotor.MoveVector.x * 10, 0, 0)));
			}

			CheckMissionKillTypedEnemy();

			// Bonus drops are skipped while the player is in Eagle view.
			if ((playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle))
			{
				CommandResult resultBonus = GetDropFromMob();
				if (resultBonus != null && !isKillBonusDone)
				{
					RunModeBonusManager.Get.SaveResultByBonus(resultBonus, true, true);
					isKillBonusDone = true;
				}
			}
		}
		
		// Every applied hit, lethal or not, restarts the 1-second cooldown and plays the hit
		// effect 2 units along the enemy's local X and 1.5 up.
		CannotAttack = 1.0f;
		if(HitEffect != null)
		{
			GameObject hitFx = EffectManager.GetEffect(HitEffect);
			EffectManager.ActivateEffect(hitFx, 
				transform.position + transform.TransformDirection(new Vector3(2, 1.5f, 0)), transform.rotation,
				0.8f); 
		}
		return true;
	}
	
	#region MissionSection

    /// <summary>
    /// Runs at most once per activation. Elite difficulties (7 to 9) report attack type 0; others
    /// need a GuardAI on the maze object's GameObject and return early, without marking as checked,
    /// if it is missing.
    /// </summary>
    private void CheckMissionKillTypedEnemy()
    {
        if (_mazeObj == null || _missionChecked) return;

		EnemiesData killedEnemyData = EnemiesStorage.Get.GetEnemiesDataById(_mazeObj.ObjectId);
        if (killedEnemyData == null) return;

        int guardType;
        if (IsTypedEnemyElite(killedEnemyData.Difficulty))
			guardType = 0; //for elite enemies - any attack
			else
			{
				if (_mazeObj.go == null) return;

				GuardAI guardAI = _mazeObj.go.GetComponent<GuardAI>();
				if (guardAI == null) return;

				guardType = guardAI.GetAttackType();
			}	

		MissionsManager.instance.CheckUnmarkedQuestObject(_mazeObj);
		
        int abilityId = GetLastAbilityId();
        MissionsManager.instance.CheckMissionKillTypedEnemy(killedEnemyData.Difficulty,
															killedEnemyData.SettingId,
															guardType,
															abilityId);
		
        _missionChecked = true;
    }
	
	/// <summary>
	/// Inclusive range: 7, 8 and 9 are elite; 6 and 10 are not.
	/// </summary>
	private bool IsTypedEnemyElite(int difficult)
	{
		if (difficult < 7) return false;
		
		if (difficult > 9) return false;
		
		return true;
	}

	/// <summary>
	/// Same 7 to 9 rule as IsTypedEnemyElite; other difficulties need _mazeObj and its GameObject
	/// to be non-null, and fall back to 0 without a GuardAI.
	/// </summary>
	public int GetAttackClassEnemy(int difficult)
	{
		if (difficult >= 7
			&& difficult <= 9)
			return 0;
		
		GuardAI guardAI = _mazeObj.go.GetComponent<GuardAI>();
		if (guardAI == null) return 0;
		return guardAI.GetAttackType();
	}

    #endregion

	/// <summary>
	/// True when one sword hit at the player's current damage would bring Life to 0 or below;
	/// decides whether CheckPositionAndDirection shows a health bar.
	/// </summary>
	public bool CanPlayerKillMOB()
	{
		return (CalcDamage(playerMotor.GetPlayerDamage(), PlayerDamageType.Sword) >= Life);
	}
	#region MovementSection
	
	/// <summary>
	/// Returns false only when the Z gap lies within 95% to 120% of StrafeDelta: with StrafeDelta
	/// 2, gaps from 1.9 to 2.4 return false and all others true.
	/// </summary>
	protected bool IsPlayerEqualPosition(Vector3 iSelfNormalPosition, Vector3 iPlayerNormalPosition){
		
		float zz = iPlayerNormalPosition.z - iSelfNormalPosition.z; 
		return !(Mathf.Abs(zz) >= LevelResourceManager.PlayerParams.StrafeDelta * 0.95f
				  && Mathf.Abs(zz) <= LevelResourceManager.PlayerParams.StrafeDelta * 1.2f);
	}
	
	/// <summary>
	/// Acts only in motor state 3 with the flag set, while the looped attack animation plays
	/// outside a transition and the rounded headings differ by exactly 180.
	/// </summary>
	protected void CheckPlayerStrafePosition()
	{
		if(enemyMotor.State != 3)
			return;
		
		if(isCheckPlayerStrafePosition == false)
			return;
		
		if(!enemyAnimation.isPlayingAnimation(BaseEnemyAnimation.ActionAnimations[(int)EnemyActions.AttackLoop]))
			return;
		
		if(enemyAnimation.animatorController.IsInTransition(0))
			return;
		
		int difference = Mathf.Abs(Mathf.RoundToInt(Player.transform.eulerAngles.y) - Mathf.RoundToInt(transform.eulerAngles.y));
		if (difference != 180)
		{
			return;
		}
		
		// Both points go through InverseTransformDirection, so they are rotated into the enemy's
		// axes without translation; only their differences are used.
		Vector3 playerNormalPosition = transform.InverseTransformDirection(Player.transform.position);
		Vector3 selfNormalPosition = transform.InverseTransformDirection(transform.position);
		
		float zz = playerNormalPosition.x - selfNormalPosition.x;
		
		bool bb = IsPlayerEqualPosition(selfNormalPosition, playerNormalPosition);
		if(!bb && Mathf.Abs(zz) > 4.0f)
		{
			// Strafes toward the player's local Z rounded to one decimal, e.g. 3.46 becomes 3.5,
			// when the Z gap is outside the StrafeDelta band and the local X gap exceeds 4.
			enemyMotor.SlowStrafe(Mathf.Round(playerNormalPosition.z * 10.0f) / 10.0f);
			
		}
	}
	#endregion
	
	/// <summary>
	/// Cinematic kill callback guarded by _isDead. Elite kills add their score and animate the
	/// ability's resource icon; the rage refill flag is true only for non-elite enemies.
	/// </summary>
	public void OnMOBKill(CinematicCallbackParams iParam)
	{
		if (_isDead)
		{
			return;
		}
		
		if (_mazeObj != null)
		{
			EnemiesData killedEnemyData = EnemiesStorage.Get.GetEnemiesDataById(_mazeObj.ObjectId);
			
			int abilityId = GetLastAbilityId();
			
			if (enemyType == 1)
			{
				if (!isScoreDone)
				{
					PlayerLevelInfo.Get.AddScoreBySource(killedEnemyData.score, PlayerLevelInfo.ScoreSource.ELITE_ENEMY);	
					isScoreDone = true;
				}
				ShowAnimationDropFromEliteMob(abilityId);
			}
			//rage replenish True only for normal, others - later
			enemyMotor.DropRage(!(enemyType == 1));
			_mazeObj.isReInitOnThisLevel = false;
			
			MissionsManager.instance.onKillEnemyMission(_mazeObj, abilityId);
			
			CheckMissionKillTypedEnemy();
			
			// A first parameter equal to "true" requests the bonus drop.
			bool isDropBonus = (iParam.Params != null) && (iParam.Params.Length > 0) && (iParam.Params[0] == "true");
			CommandResult resultBonus = null;
			if (isDropBonus)
			{
				resultBonus = GetDropFromMob();
			}

			// -1 skips rage activation.
			if (killedByRageAbilityId != -1)
			{
				AbilityData abilityData = AbilityStorage.Get.GetAbility(killedByRageAbilityId);
				PlayerLevelInfo.Get.ActivateRage(abilityData);
			}

			if (resultBonus != null && !isKillBonusDone)
			{
				RunModeBonusManager.Get.SaveResultByBonus(resultBonus, true, true);
				isKillBonusDone = true;
			}
		}
		
		_isDead = true;
		
		if(MOBHealthBar != null)
			MOBHealthBar.Health = 0;
	}
	
	/// <summary>
	/// Animates resource collection only for HP, mana and rage regeneration abilities; other types,
	/// a missing screen or a missing ability do nothing.
	/// </summary>
	private void ShowAnimationDropFromEliteMob(int abilityId)
	{
		if (RunModeScreen.Get == null)
		{
			return;
		}
		
		AbilityData tmpAbilityData = AbilityStorage.Get.GetAbility(abilityId);
		if (tmpAbilityData == null)
		{
			return;
		}
		
		switch((AbilityDataType)tmpAbilityData.AbilityType)
		{
			case AbilityDataType.REGEN_HP:
				RunModeScreen.Get.AnimateResourceCollect(QuestIconStorage.HEALTH_ICON);
				break;
			case AbilityDataType.REGEN_MANA:
				RunModeScreen.Get.AnimateResourceCollect(QuestIconStorage.MANA_ICON);
				break;
			case AbilityDataType.REGEN_RAGE:
				RunModeScreen.Get.AnimateResourceCollect(QuestIconStorage.RAGE_ICON);
				break;
		}
	}
	
	/// <summary>
	/// -1 when no CinematicScoreGestureActivator is found on this object or its children.
	/// </summary>
	private int GetLastAbilityId()
	{
		CinematicScoreGestureActivator actGesture = gameObject.transform.GetComponentInChildren<CinematicScoreGestureActivator>();
       	if (actGesture == null)
		{
			return -1;
		}
		
		return actGesture.LastCombatAbilityId;
	}

	/// <summary>
	/// Applies one sword hit at the player's damage and updates the health bar with integer math:
	/// Life 45 of 120 shows 4500 / 120 = 37.
	/// </summary>
	void OnMOBDamage()
	{
		int mobDamage = CalcDamage(playerMotor.GetPlayerDamage(), PlayerDamageType.Sword);
		
		if (mobDamage <= 0)
        {
            return;
        }

		Life -= mobDamage;

		if (_mazeObj != null && Life > 0)
        {
			_mazeObj.Life = Life;
		}
		
		if(MOBHealthBar != null)
			MOBHealthBar.Health = (100 * Life) / MaxLife;
	}
	
	/// <summary>
	/// True only if a TrickSetup child carries a CinematicOnTrap whose trick holder has a non-empty
	/// name.
	/// </summary>
	public bool CheckForTrickPresent()
	{
		Transform t = transform.FindChild("TrickSetup");
		
		if ( t != null
			&& t.GetComponent<CinematicOnTrap>() != null
			&& t.GetComponent<CinematicOnTrap>().trickHolder != null
			&& t.GetComponent<CinematicOnTrap>().trickHolder.TrickName != null
			&& t.GetComponent<CinematicOnTrap>().trickHolder.TrickName.Length > 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Needs _mazeObj; a bonus id of 0 means no drop, otherwise BonusesStorage.run produces the
	/// result.
	/// </summary>
	private CommandResult GetDropFromMob()
	{
		EnemiesData tmpEnemiesData = EnemiesStorage.Get.GetEnemiesDataById(_mazeObj.ObjectId);
		if (tmpEnemiesData == null)
		{
			return null;
		}
		
		int bonusId = tmpEnemiesData.Bonus;
		if (bonusId == 0)
		{
			return null;
		}
		
		return BonusesStorage.Get.run(bonusId);
	}
	
	/// <summary>
	/// Projects a point 1.5 units above the enemy into screen coordinates of the camera
	/// controller's camera.
	/// </summary>
	Vector3 EnemyPositionToScreenPosition()
	{
		var position = gameObject.transform.position;
		return CameraController.Get.camera.WorldToScreenPoint(new Vector3(position.x, position.y + 1.5f, position.z));
	}
	
	/// <summary>
	/// Without a maze object, the persecutor id from the MazeGenerator on the GameManager is used.
	/// </summary>
	public EnemiesData GetEnemyData()
	{
		MazeGenerator mGen = GameManager.Get.GetComponent<MazeGenerator>();
		return EnemiesStorage.Get.GetEnemiesDataById(_mazeObj != null ? _mazeObj.ObjectId : mGen.PersecutorId);
	}
	
	/// <summary>
	/// If the equipped weapon power is below the enemy's requirement, schedules the weak-weapon
	/// icon.
	/// </summary>
	private void InitEnemyNeedWeaponPower()
	{
		needWeaponPower = 0;
		EnemiesData enemyData = GetEnemyData();
		if (enemyData != null)
		{
			needWeaponPower = enemyData.GetNeedWeaponPower();
		}
		
		int localWeaponPower = PlayerEquipment.Get.WeaponPower();
		if (localWeaponPower < needWeaponPower)
		{
			StartCoroutine(ShowIcon());	
		}
	}
	
	/// <summary>
	/// Waits three frames before looking up MOBEffects, then parents a pooled icon to its elite
	/// effect anchor at zero local offset and rotation; exits without an icon if MOBEffects is
	/// absent.
	/// </summary>
	private IEnumerator ShowIcon()
	{
		yield return null;
		yield return null;
		yield return null;
		
		MOBEffects effects = GetComponent<MOBEffects>();
		if (effects == null)
		{
			yield break;
		}
		
		_weakSwordIcon = LevelResourcePool.GetItemPrefabByType("1622", null);
		_weakSwordIcon.transform.parent = effects.eliteFxParent;
		_weakSwordIcon.SetActive(true);
		_weakSwordIcon.transform.localPosition = Vector3.zero;
		_weakSwordIcon.transform.localEulerAngles = Vector3.zero;
	}
}
