/*
 * Drives the player character in a Unity runner level. Update advances the PlayerController and
 * probes the floor with downward raycasts. It also tracks run distance for missions, fires sword
 * attacks armed earlier by SwordAttack and eases time scale in and out of attack slow motion,
 * while FixedUpdate applies gravity and detects landings. Movement lives in MoveVector in the
 * player's local space, where running goes along negative local x (speeds are stored negated), and
 * UpdateMotor feeds it to the CharacterController. Damage scales a hit, lets skills, minimum
 * damage and shields shape it, then lowers hit points and animates the hit or calls Dead, which
 * starts the revival flow, while tutorial hits roll the player back instead. Until Start creates
 * the PlayerController, Update, FixedUpdate and UpdateMotor return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

using Holoville.HOTween;

using System.Linq;

public class PlayerMotor : MonoBehaviour
{
    public float speedChange = 3.0f;
    public float speedResurrectDecraceCoof = 1.0f;
    public float DamageTime = 1.0f;
    public float DamageShakeRadius = 0.2f;
    public float DamageShakeDuration = 0.5f;
    public float DamageShakeFrequency = 20;
    /// <summary>
    /// Colliders the player currently overlaps; addCollider skips an entry that Equals one already
    /// listed. SwordAttack refuses to attack while a Corner or Corner_Prepare entry is present.
    /// </summary>
    public List<ColliderStruct> CurrentColliders = new List<ColliderStruct>();
    /// <summary>
    /// Capsule height and centre used while sub-rolling; AttackSubRoll switches to SubRollHeight
    /// and SubRollCenter, and resetCharacterController puts back NormalHeight and NormalCenter.
    /// </summary>
    public float SubRollHeight = 0.4f;
	public float NormalHeight = 1.9f;
	public float SubRollCenter = 0.35f;
	public float NormalCenter = 1.05f;
	/// <summary>
	/// Floor hit points from CalcFloorPoint. The code here only reads and writes index 0; Start
	/// replaces this array with a two-element one.
	/// </summary>
	public Vector3[] FloorPoint = new Vector3[1];
    /// <summary>
    /// One payload object reused by setInvulnerability; its Data is overwritten before each event
    /// is fired.
    /// </summary>
    evbenia.EventData _eventData = new evbenia.EventData(null);
    private PlayerController _playerController;
    public PlayerController PlayerController { get { return _playerController; } }

    public int armor;	
	public int RedMana;
	public Vector3 MoveVector { get; set; }
    public bool isKillAllMode { get; set; }
    /// <summary>
    /// Static, so it is shared by every instance and outlives this component; while it is set,
    /// Damage returns at once and hit points never change.
    /// </summary>
    public static bool isGodMode = false;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; GetMotor and Get read it, so both yield null once the
    /// player is destroyed.
    /// </summary>
    private static PlayerMotor _instance = null;
    AudioPointer audioPointer;
    /// <summary>
    /// Damage value taken from the last ClimbUp collider that the floor probe in CalcFloorPoint
    /// passed through.
    /// </summary>
    int DamageFromPitfall;
    /// <summary>
    /// Static multiplier applied to every hit in Damage. With a value of 0 a positive hit scales to
    /// 0, and Damage returns without counting it.
    /// </summary>
    public static float DamageModifier;
    public float StrafeSpeed;
	

	
	/// <summary>
	/// Получение точек пола впереди игрока
	/// </summary>
	bool CalcFloorPoint(float iAddHeight, float iDistance)
	{
        // Casts one ray straight down from CinematicFollowObject, raised iAddHeight along the
        // player's up axis, for iDistance units. It keeps the nearest hit on a collider named
        // ColliderFloor and reports whether one was found. OnForceField is cleared first and set
        // again only after a full pass over the hits.
        OnForceField = false;
		bool floorResult = false;
        bool forceFieldFound = false;
		// The loop starts at 0 and counts down while a is at least 0, so it runs once with a equal
		// to 0; only FloorPoint[0] is written and the a == 0 branch is the one taken.
		for (int a = 0; a >= 0; a--)
		{
			// The offset is made with TransformDirection, so iAddHeight follows the player's up
			// axis rather than the world's.
			Ray ray = new Ray(CinematicFollowObject.transform.position + transform.TransformDirection(new Vector3(-a, iAddHeight, 0)), Vector3.down);
            RaycastHit[] hits;
            hits = Physics.RaycastAll(ray, iDistance);
			if (hits.Length == 0)
            {
                // An empty hit list returns before OnForceField is restored, so it stays false
                // this frame, and FloorPoint and FloorScale keep their previous values.
                return false;
            }
			
			// Starts one past the ray length so any real hit is nearer; each closer ColliderFloor
			// hit replaces the stored point, leaving the nearest one in FloorPoint[0].
			float rayToFloorDistance = iDistance + 1;
			for (int i = 0; i < hits.Length; i++)
			{
				if (hits[i].collider != null && hits[i].collider.name == "ColliderFloor" && hits[i].distance < rayToFloorDistance)
				{
					rayToFloorDistance = hits[i].distance;
					FloorPoint[a] = hits[i].point;
					if (a == 0)
					{
						floorResult = true;
						// The floor collider's z Euler angle is stored in the x component of
						// FloorDirection.
						FloorDirection = new Vector3(hits[i].collider.gameObject.transform.eulerAngles.z, 0, 0);
					}
				}
                else if (hits[i].collider.name =="ClimbUp")
                {
                    // A ClimbUp hit counts as standing on the force field even with no floor hit,
                    // and Update then skips its fallback probe.
                    forceFieldFound = true;
                    DamageFromPitfall = hits[i].collider.gameObject.GetComponent<ClimbUpFromFireHall2>().GetDamageValue();
                }
				
			}       
		}
        OnForceField = forceFieldFound;
        // Keeps only the floor height. x and z come from the follow object itself; if no floor was
        // hit this pass, the previous height is reused.
        FloorPoint[0] = new Vector3(CinematicFollowObject.transform.position.x,FloorPoint[0].y, CinematicFollowObject.transform.position.z);
		// Half the player's height above the floor. Standing 2 units up gives delta 1 and
		// FloorScale 1 / (1 + 1) = 0.5, standing on the floor gives 1, and below the floor the old
		// FloorScale is kept.
		float delta = (transform.position.y - FloorPoint[0].y) * 0.5f;
		if (delta >= 0)
		{
			FloorScale = 1f / (1f + delta);
		}
        
		return floorResult;
	}
	/// <summary>
	/// True once the current jump or fall has had its landing passed to PlayerAnimation.JumpLand;
	/// resetBeforeJump clears it, and LandingUpdate and ApplyGravity only call JumpLand while it is
	/// false.
	/// </summary>
	bool wasLanding = false;
    void OnDestroy()
    {
        // Clearing the static instance makes GetMotor and Get return null. The listener removals
        // below match each AddListener made in Awake, plus the one made in SetStartHealth at the
        // end of the method.
        _instance = null;
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.BONUS_TYPE_RECEIVED, OnBonusReceived);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.BONUS_HEALTH_RECEIVED, OnHealthReceived);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.BONUS_MANA_RECEIVED, OnManaReceived);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.BONUS_RAGE_RECEIVED, OnRageReceived);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.BONUS_EXPERIENCE_RECEIVED, OnExperienceReceived);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.BONUS_ENERGY_RECEIVED, OnEnergyReceived);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.CLICK_ATTACK_BUTTON, onClickAttackButton);

        // Leaves the shared camera black plane transparent and disabled, since it belongs to the
        // camera and outlives this player.
        if (BlackPlaneRender != null)
        {
            BlackPlaneRender.material.color = Color.clear;
            BlackPlaneRender.enabled = false;
        }

        // A looping damage-plane state would otherwise carry over to the next run.
        if (_fireDamageState == FireDamageState.Loop)
            _fireDamageState = FireDamageState.None;

        // The tween targets the shared damage-plane sprite, so it is killed here and the sprite's
        // alpha reset below.
        if (damagePlaneTweener != null && !damagePlaneTweener.destroyed)
        {
            damagePlaneTweener.Kill();
            damagePlaneTweener = null;
        }

        if (_damagePlaneSprite != null)
            _damagePlaneSprite.alpha = 0f;

        //для того что бы dumb убивался вместе с уровнем
        this.transform.parent = null;

        evbenia.EventManager.Get.RemoveListener((evbenia.EngineEvent)evbenia.LogicGameEvent.GAME_LOGIC_EVENT_CHANGE_PARAMETER, OnEvent);
    }

    void Awake ()
	{
		// The bonus and attack-button handlers are registered here, before any Start runs; the
		// parameter-change handler is added later from Start through SetStartHealth.
		_instance = this;

        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.BONUS_TYPE_RECEIVED, OnBonusReceived);
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.BONUS_HEALTH_RECEIVED, OnHealthReceived);
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.BONUS_MANA_RECEIVED, OnManaReceived);
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.BONUS_RAGE_RECEIVED, OnRageReceived);
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.BONUS_EXPERIENCE_RECEIVED, OnExperienceReceived);
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.BONUS_ENERGY_RECEIVED, OnEnergyReceived);
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.CLICK_ATTACK_BUTTON, onClickAttackButton);

        // isCinematic is static, so this resets any value left behind by an earlier player object.
        isCinematic = false;
    }
	
    private void OnBonusReceived(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
    {
        // Each handler checks the event type again and ignores any other type.
        if (eventType != evbenia.EngineEvent.BONUS_TYPE_RECEIVED)
            return;

        // Data carries the bonus as an int cast of BonusType, and values with no case do nothing.
        // Shield passes four explicit flags to applyEffect, while the other cases use its
        // defaults.
        switch ((int)eventParams.Data)
        {
            case (int)BonusType.Shield:
                eManager.applyEffect(eHolder.ShieldEffect, effectPoints.UpperPoint, "Shield", "Shield", false, true, true, false);
                    break;

            case (int)BonusType.Invincibility:
                eManager.applyEffect(eHolder.InvulnerabilityEffect, effectPoints.UpperPoint, "Invulnerability", "Bonuse");
                break;

            case (int)BonusType.Magnetic:
                eManager.applyEffect(eHolder.MagnetEffect, effectPoints.UpperPoint, "Magnet", "Bonuse");
                break;

            case (int)BonusType.Slowmotion:
                eManager.applyEffect(eHolder.BulletTimeEffect, effectPoints.UpperPoint, "Bullettime", "Bonuse");
                break;

            case (int)BonusType.Key:
                 eManager.applyEffect(eHolder.KeyEffect, effectPoints.UpperPoint, "Key", "KeyBonuse");
                break;
            
            case (int)BonusType.AbilityLimitRage:
                 eManager.applyEffect(eHolder.EagleAbilityRageEffect, effectPoints.UpperPoint, "Eagle", "RageAbility");
                break;

            case (int)BonusType.DreamSoul:
                 eManager.applyEffect(eHolder.DreamSoul, effectPoints.UpperPoint, "DreamSoul", "Bonuse");
                break;

            case (int)BonusType.ShadowDance:
                eManager.applyEffect(eHolder.ShadowDance, effectPoints.UpperPoint, "ShadowDance", "Bonuse");
                // Shadow dance also swaps the puppet's material set, besides the effect.
                SetPupetMaterialShadowDance();
                break;
                
            case (int)BonusType.DragonShield:
                eManager.applyEffect(eHolder.DragonShield, effectPoints.UpperPoint, "DragonShield", "Bonuse");
                break;

        }
    }

    private void SetPupetMaterialShadowDance()
    {
        // Null when Start found no PlayerPuppetMaterials component on this object.
        if(_playerPuppetMaterials == null)
        {
            return;
        }

        _playerPuppetMaterials.ShowMaterialFromSet(PlayerMatSetType.ShadowDance);
    }

    private void OnHealthReceived(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
    {
        if (eventType != evbenia.EngineEvent.BONUS_HEALTH_RECEIVED)
            return;

        eManager.applyEffect(eHolder.HealthDotEffect, effectPoints.UpperPoint, "Rage", "Bounce", false, false, false, true);
    }

    private void OnManaReceived(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
    {
        if (eventType != evbenia.EngineEvent.BONUS_MANA_RECEIVED)
            return;
        
        // Data is a string for mana bonuses: Cash and Bag pick their own effects, and any other
        // string, or null, gets the plain mana effect.
        if ((string)eventParams.Data == "Cash")
            eManager.applyEffect(eHolder.CashEffect, effectPoints.UpperPoint, "Mana", "Bonuse", false, false, false, true);
        else if ((string)eventParams.Data == "Bag")
            eManager.applyEffect(eHolder.BagEffect, effectPoints.UpperPoint, "Mana", "Bonuse", false, false, false, true);
        else
            eManager.applyEffect(eHolder.ManaEffect, effectPoints.UpperPoint, "Mana", "Bonuse", false, false, false, true);
    }

    private void OnRageReceived(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
    {
        if (eventType != evbenia.EngineEvent.BONUS_RAGE_RECEIVED)
            return;

        eManager.applyEffect(eHolder.RageEffect, effectPoints.UpperPoint, "Rage", "Bounce", false, false, false, true);
    }

    private void OnExperienceReceived(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
    {
        if (eventType != evbenia.EngineEvent.BONUS_EXPERIENCE_RECEIVED)
            return;

        eManager.applyEffect(eHolder.ExperienceEffect, effectPoints.UpperPoint, "Experience", "Bounce", false, false, false, true);
    }

    private void OnEnergyReceived(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
    {
        if (eventType != evbenia.EngineEvent.BONUS_ENERGY_RECEIVED)
            return;
        
        eManager.applyEffect(eHolder.EnergyEffect, effectPoints.UpperPoint, "Energy", "Bounce", false, false, false, true);
    }

    /// <summary>
    /// Plays the health effect with the same tag arguments that the Key bonus uses.
    /// </summary>
    public void healthBatlleItemEffect()
    {
        eManager.applyEffect(eHolder.HealthEffect, effectPoints.UpperPoint, "Key", "KeyBonuse");
    }

    /// <summary>
    /// Found among the children in Start; CheckAttack gives it the target to kill just before the
    /// attack animation starts.
    /// </summary>
    public DamageForwardEnemy damageForwardEnemy;
    public Vector3 CenterVector { get; set; }

    public enum StrafePosition
    {
        Left,
        Center,
        Right
    }

    public enum ModelViewType
    {
        Hero,
        Eagle
    }

    /// <summary>
    /// Aliases that let callers write Human for the Hero view.
    /// </summary>
    public static class ViewType
    {
        public const ModelViewType Human = ModelViewType.Hero;
        public const ModelViewType Eagle = ModelViewType.Eagle;
    }

    public enum MovementType
    {
        IdleNormal,
        IdleThief,
        Tiptoes,
        Walk,
        Run,
        Sprint
    }

    /// <summary>
    /// Lane the player runs in. turnBack and TranslatePlayerToTutorial treat it as an int, Left 0,
    /// Center 1 and Right 2, so the enum order matters.
    /// </summary>
    public StrafePosition CurrentStrafePosition { get; set; }
    #region Checkpoint
    /// <summary>
    /// Сохранение чекпойнта
    /// </summary>
    public void saveCheckpoint()
    {
        // Only when checkpoints are enabled. CenterVector, a position, is stored in the static
        // CheckPointDirection, which StartFromCheckpoint later uses as the spawn position; both
        // values survive this instance.
        if (isCheckPointEnable)
        {
            CheckPointDirection = CenterVector;
            CheckPointRotation = transform.eulerAngles;
        }
    }

    //Выбор точки рождения игрока
	public void StartFromCheckpoint()
	{
		// A debug start set on MazeGenerator overrides both the checkpoint and the default spawn.
		if (MazeGenerator.DebugStart != null)
		{
			transform.eulerAngles = MazeElement.GetVectorDirection(MazeGenerator.DebugStart.Direction);
			transform.position = MazeGenerator.DebugStart.Position;
            CenterVector = transform.position;
			return;
		}
        if (isCheckPointEnable)
        {
            transform.position = CheckPointDirection;
            transform.eulerAngles = CheckPointRotation;
        }
        else
        {
            // Without a checkpoint the player spawns at the origin turned 90 degrees about y.
            transform.position = new Vector3(0, 0, 0);
            transform.eulerAngles = new Vector3(0, 90, 0);
        }
        // CenterVector follows the spawn so the next saveCheckpoint stores it.
        CenterVector = transform.position;
	}

    /// <summary>
    /// Получение ширины от одного края до другого
    /// </summary>
    public float characterControllerSize()
    {
        // Full width of the capsule: twice the radius, so a radius of 0.5 gives 1.
        return characterController.radius * 2f;
    }
    #endregion

    #region Checkpoint
    /// <summary>
    /// isStrafeEnable is cleared by SideView when entering side view and restored by Resurrection
    /// as the opposite of the side-view flag.
    /// </summary>
    public bool isStrafeEnable = false;
    public bool isStrafeColliderEnable = false;
    public float runToWalkDec = 0;
    public float spickeKickDec = 0;
    public float gravityAcceleration = 0;
    public float gravitySpeed = 0;
    public float deltaError = 0;
    #endregion
    #region RenderEffects
    private float verticalSpeed = 0;
    /// <summary>
    /// Seconds of damage blinking left; Damage sets it to 1 and UpdateMotor counts it down.
    /// </summary>
    public float blinkTime = 0;
    /// <summary>
    /// Phase of the blink sine wave; reset to 0 when blinking ends.
    /// </summary>
    private float sn;
    #endregion

   #region NotifyTexture
    /// <summary>
    /// Notification texture on display; showNotify and hideNotify set it, and an armed sword attack
    /// clears it.
    /// </summary>
    public Texture currentTexture = null;

    public Texture upTexture = null;
    public Texture downTexture = null;
    public Texture leftTeture = null;
    public Texture rightTexture = null;
    public Texture bothTexture = null;
    public Texture backTexture = null;
    public Texture spaceTexture = null;
    #endregion

    /// <summary>
    /// ApplyGravity does nothing while this is false. Start turns it on, offGravity turns it off,
    /// onGravity turns it back on after a delay, and dying on a crossbar turns it on.
    /// </summary>
    public bool gravity = false;

    public float decreaseNiche = 0;

    public MovementType Movement;
   
    /// <summary>
    /// Speeds are negated because running is along local negative x. Start sets currentSpeed to
    /// -Speeds[0] and destinationSpeed to -Speeds[4], and a more negative value is faster.
    /// </summary>
    public float currentSpeed = 0;
    public float destinationSpeed = 0;
    /// <summary>
    /// Set through SaveLastSpeed; Resurrection falls back to it when destinationSpeed is 0, then
    /// clears it.
    /// </summary>
    private float lastSpeed = 0;

    /// <summary>
    /// Index 0 gives the starting speed and index 4 the default run target and the floor for
    /// MaxSpeed during play-up tuning, so the array needs at least five entries.
    /// </summary>
    public float[] Speeds; // необходимо соотносить скорости перемещения с необходимой анимацией
    /// <summary>
    /// Upward MoveVector.y given by JumpMedium and JumpSmall; gravity then pulls it down in
    /// ApplyGravity.
    /// </summary>
    public static float JumpForceMedium = 10.5f;
    public static float JumpForceSmall = 5.5f;
    /// <summary>
    /// -1 marks that play-up tuning has not run yet; Start sets both to -1 and
    /// ModifierSpeedsParamsByPlayUp then stores the values it applied.
    /// </summary>
    float _lastMinSpeedPlayUp;
    float _lastMaxSpeedPlayUp;

    public float DamageInSpeed;
    public float DamageOutSpeed;
    public float DamageSpeed;
	public float MaxSpeed;

    /// <summary>
    /// Each time the run distance in currentIncrementDistance passes SpeedIncrementDistance,
    /// UpdateMotor makes destinationSpeed more negative by SpeedPercentageIncrement, bounded by
    /// -MaxSpeed.
    /// </summary>
    public float SpeedPercentageIncrement;
    public float SpeedIncrementDistance;
    public float currentIncrementDistance;
    float lastPositionForIncrementDistance;

    public Vector3 targetVector = new Vector3(0, 0, 0);
	
    PlayerAnimation playerAnimation;
	
	public CharacterController characterController;

    CameraController cameraController;
	
	PlayerBuffsContainer PlayerBuffs;
	
	uint score = 0;
			
    bool isLockJumpToCrossbar;
    bool prepareForAction = false;
	
    public bool dead = false;
    
    public enum StateType
    {
		None,
        PrepareForAction,
    	TurnLeft,
    	TurnRight,
    	TurnLeftWithDamage,
    	TurnRightWithDamage,
    	TurnLeftWithoutAnimation,
    	TurnRightWithoutAnimation,
		TurnBack,
		TurnBackWithDamage,
		TurnBackWithoutAnimation,
        CrossBarSlow,
    	CrossBar2PrepareJump,
    	CrossBar,
    	CrossBarSlide,
        Stop,
        Dead,
        Reborn,
        JumpFromFireHall
    }

    public StateType State = StateType.None;

	
	public bool isTrickGodMode;
    /// <summary>
    /// Counts frames in a row in which neither floor nor force field was found; reaches the
    /// fallback probe after more than 10.
    /// </summary>
    private int _floorFailCount = 0;
    /// <summary>
    /// Обновление координат игрока
    /// </summary>
    public void Update()
	{
		if (_playerController == null)
			return;

        // Run time collects scaled delta time, so it grows more slowly during slow motion.
        player.LevelState.Get.RunTime += Time.deltaTime;

        _playerController.update(Time.deltaTime);

        LandingUpdate();

        // After 11 such frames in a row, a probe from 20000 units up over 25000 units looks for
        // any floor below and, on success, puts the player 0.1 above it and resets the count.
        if (!CalcFloorPoint(1, 10) && !OnForceField)
        {
            _floorFailCount++;
            if (_floorFailCount > 10 && CalcFloorPoint(20000, 25000))
            {
                _floorFailCount = 0;
                transform.position = new Vector3(transform.position.x, FloorPoint[0].y + 0.1f, transform.position.z);
            }
        }
        else
        {
            _floorFailCount = 0;
        }

        // Position along the player's local x. A jump of more than 5 units in one frame, such as a
        // teleport, moves _lastPosition up to m first, so it reports 0; m = 100 after 90 gives 10,
        // which resets to 0, while a normal frame from 90 to 90.2 reports 0.2.
        float m = transform.InverseTransformDirection(transform.position).x;
        CountRunningMeters = Mathf.Abs(m - _lastPosition);

        if (CountRunningMeters > 5)
        {
            _lastPosition = m;
        }
        CountRunningMeters = Mathf.Abs(m - _lastPosition);
        
        MissionsManager.instance.CheckRunDistanceInMission(CountRunningMeters);
        _lastPosition = m;

        // In a cinematic the crossbow countdown, armed attacks and time-scale easing are all
        // paused.
        if (isCinematic)
        {
       		return;
        }

		// attackByCrossbow sets this to 0.5 seconds; when it runs out the bolt is fired once, and
		// it stays at or below 0 until the next shot.
		if (TimeToFireCrossbow>0)
        {
        	TimeToFireCrossbow-=Time.deltaTime;
        	if (TimeToFireCrossbow<=0)
        	{
        		FireByCrossbow();
	        }
        }
        
		CheckAttack();
		CheckTimeScale();
	}
	
	private void CheckTimeScale()
	{
		// Nothing happens while paused at time scale 0, which also keeps the divisions below off
		// zero.
		if (Time.timeScale>0)
		{
			if (isAttackSlowMotion)
			{
				isCheckAttackSlowMotion = true;
				// Time.deltaTime is already scaled, so dividing by timeScale counts SlowMotionTime
				// in roughly real seconds: at scale 0.5 a 0.01 delta becomes 0.02.
				SlowMotionTime-=Time.deltaTime / Time.timeScale;
				// The scale drops by the same real-time step each frame until it reaches the floor
				// of 0.2.
				if (Time.timeScale>0.2f)
					Time.timeScale-=Time.deltaTime / Time.timeScale;
				else
					Time.timeScale = 0.2f;
                
                if (SlowMotionTime<=0)
                {
                    isAttackSlowMotion = false;
                }
			}
			else if (isCheckAttackSlowMotion)
			{
				if (Time.timeScale<1.0f)
				{
					// Recovery is four times the slowdown rate; once the scale reaches 1 it is
					// pinned there and the check flag clears, ending the cycle.
					Time.timeScale+=Time.deltaTime / Time.timeScale*4f;
				}
				else
				{
					Time.timeScale = 1.0f;
					isCheckAttackSlowMotion = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Fires the attack armed by SwordAttack once TargetForAttack comes close; the armed flag is
	/// cleared first, so each arming attacks once.
	/// </summary>
	private void CheckAttack()
	{
		if (isReadyForAttack == true)
		{
			if (TargetForAttack != null)
			{
				float distance = (TargetForAttack.transform.position - transform.position).sqrMagnitude;
				// Squared distance, so the trigger range is about 9.1 units, and no square root is
				// taken.
				if (distance <= 83f)
				{
					isReadyForAttack = false;
                    // Range(0, 100) gives 0 to 99, so a setting of 30 starts slow motion for 30 of
                    // the 100 values and a setting of 100 always does.
                    if (UnityEngine.Random.Range(0, 100) < SettingsStorage.Get.getInt(SETTING.PROBABILITY_ATTACK_SLOW_MOTION))
                    {
						SlowMotionTime = 1.0f;
						isAttackSlowMotion = true;
                    }
					damageForwardEnemy.NeedKill = TargetForAttack;
                    // A tap state of 0 means the stored swipe picks the attack; any other value
                    // plays the simple tap attack.
                    switch(GlobalTapState)
                    {
                        case 0: AttackBySwipe(GlobalSwipeX, GlobalSwipeY); break;
                        default: AttackByTap(GlobalSwipeX, GlobalSwipeY); break;
                    }
				}
			}
		}
	}
    
    /// <summary>
    /// isAttackSlowMotion slows time while SlowMotionTime lasts, and isCheckAttackSlowMotion keeps
    /// easing back to normal speed afterwards. While SlowMotionTime is above 0, sub-roll and jump
    /// sounds are skipped.
    /// </summary>
    public bool isAttackSlowMotion;
    bool isCheckAttackSlowMotion;
    float SlowMotionTime;
	/// <summary>
	/// Фиксированное обновление координат игрока
	/// </summary>
	void FixedUpdate()
	{
        // The cinematic check comes before the null check, so no gravity is applied during
        // cinematics.
        if (isCinematic)
        {
            return;
        }
		
		if (_playerController == null)
		{
			return;
		}
		
		// The controller gets Time.fixedTime, the time since start, and not the step length;
		// gravity runs after it.
		_playerController.FixedUpdate(Time.fixedTime);
        ApplyGravity();
    }

    public void UpdateMotor()
    {
        if (_playerController == null)
        {
            return;
        }

        // Camera animation runs at normal speed in a cinematic, on a crossbar, or while running or
        // turning and stopping; otherwise it follows the current speed factor.
        if (isCinematic || _playerController.State == PlayerState.CrossBar || 
            (_playerController.State == PlayerState.Run || 
            _playerController.State == PlayerState.Turning) && _playerController.isStopping())
        {

            cameraController.resetAnimationSpeed(1f, -1);
        }
        else
        {
            cameraController.resetAnimationSpeed(getCurrentSpeedPercentageIncrement(), -1);
        }

        if (isCinematic)
        {
            return;
        }

        // Stopped, dead, falling, dying or niche animations freeze forward motion but keep the
        // vertical part, so gravity still acts.
        if (State == StateType.Stop || State == StateType.Dead ||
               playerAnimation.isPlayingAnimation(PlayerAnimation.fallIdle, 0) ||
               playerAnimation.isPlayingAnimation(PlayerAnimation.deathIn, 0) ||
               playerAnimation.isPlayingAnimation(PlayerAnimation.deathOut, 0) ||
               playerAnimation.isPlayingAnimation(PlayerAnimation.walkToNiche, 0) ||
               playerAnimation.isPlayingAnimation(PlayerAnimation.nicheIdle, 0) ||
               playerAnimation.isPlayingAnimation(PlayerAnimation.nicheToWalk, 0))
        {

            if (MoveVector.x != 0)
            {
                MoveVector = new Vector3(0, MoveVector.y, MoveVector.z);
            }
        }


        if (blinkTime > 0)
        {
            blinkTime -= Time.deltaTime;
            if (blinkTime <= 0)
            {
                sn = 0f;
                Transform varTransform = transform;
                // Only direct children tagged transparentCharacterElements blink; deeper
                // descendants keep their colour.
                for (int i = 0, l = varTransform.childCount; i < l; ++i)
                {
                    Transform t = varTransform.GetChild(i);
                    if (t.tag == "transparentCharacterElements")
                    {
                        // At the end of the blink the tagged parts go back to mid grey.
                        t.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    }
                }
            }
            else
            {
                sn += Time.deltaTime * Mathf.PI;
                // The sine keeps the grey level between 0.5 and 1.0, flickering at about five
                // cycles per second.
                float value = 0.5f + (Mathf.Sin(sn * 10) + 1f) * 0.25f;
                Transform varTransform = transform;
                for (int i = 0, l = varTransform.childCount; i < l; ++i)
                {
                    Transform t = varTransform.GetChild(i);
                    if (t.tag == "transparentCharacterElements")
                    {
                        t.renderer.material.color = new Color(value, value, value, 1f);
                    }
                }
            }
        }

        // MoveVector is local, so TransformDirection turns it into a world move along the player's
        // facing.
        characterController.Move(transform.TransformDirection(MoveVector) * Time.deltaTime);
        // The persecutor gets a run event each motor step at the floor point under the player,
        // building the trail it follows.
        AddPersecutorEvent(PersecutorEventType.Run, FloorPoint[0], transform.eulerAngles);


        // The speed ramp runs only for the hero running normally, never for the eagle view.
        if (_playerController.State == PlayerState.Run && Movement == MovementType.Run && _modelView == ModelViewType.Hero)
        {
            // Example: destinationSpeed -10, SpeedPercentageIncrement 0.5 and MaxSpeed 10.2 give
            // -10.5, which is clamped to -10.2.
            if (currentIncrementDistance > SpeedIncrementDistance)
            {
                currentIncrementDistance = 0;
                destinationSpeed -= SpeedPercentageIncrement;
                if (destinationSpeed < -MaxSpeed)
                    destinationSpeed = -MaxSpeed;
            }
            else
            {
                // On the step that resets the counter, lastPositionForIncrementDistance is not
                // updated, so the next step's distance also covers that step.
                float nowx = transform.InverseTransformDirection(transform.position).x;
                currentIncrementDistance += Mathf.Abs(lastPositionForIncrementDistance - nowx);
                lastPositionForIncrementDistance = nowx;
            }
        }
    }
    
    /// <summary>
    /// Runs from FixedUpdate. Airborne steps pull MoveVector.y down and count time in the air;
    /// grounded steps count toward a landing and play the landing effects.
    /// </summary>
    private void ApplyGravity()
    {
    	if (gravity)
    	{
    		if (!characterController.isGrounded)
			{
				MoveVector -= new Vector3(0, gravityAcceleration * Time.fixedDeltaTime, 0);

                // Falling faster than 4 units per second marks the player as in the air, so small
                // drops do not count.
                if (MoveVector.y < -4)
                {
                    inAir = true;
                }

                if (!isCinematic)
                {
                    if (inAir) _airCount++;
					// After three such steps, if the previous jump had already landed, the landing
					// trackers reset so a fall without a jump still gets a landing.
					if (_airCount == 3 && wasLanding == true)
					{
						resetBeforeJump();
					}
                }
                else
                {
                    // A cinematic pushes the air counter far below 3 so the reset above cannot
                    // fire soon after it ends.
                    _airCount = -100;
                    inAir = false;
                }
			}
			else
			{
				_airCount = 0;
				if (wasLanding == false)
				{
					// Three grounded steps in a row trigger a landing even without a recorded
					// fall.
					_landingCount++;
					if (_landingCount >= 3)
                    {
						// JumpLand is told whether the player is no lower than 0.1 below the jump
						// start height.
						wasLanding = playerAnimation.JumpLand(transform.position.y >= _jumpPointY-0.1f);
					}
				}
                // A real fall forces a landing now, then plays splash and step audio on non-iron
                // footing, or dust on iron.
                if (inAir == true)
                {
                    inAir = false;
                    if (wasLanding == false)
					{
						wasLanding = playerAnimation.JumpLand(transform.position.y >= _jumpPointY-0.1f);
					}
					if (PlayerAnimation.FootPlace != PlayerAnimation.FootType.Iron)
					{
                        GameObject WaterEffect = EffectManager.GetEffect(WaterObject);
						EffectManager.ActivateEffect(WaterEffect, transform.position, transform.rotation, 0.5f);
						audioPointer.Play(PlayerAnimation.FootPlayStepAudio[(int)PlayerAnimation.FootPlace]+"JumpEnd", -1);
					}
					else
					{
                        GameObject DustEffect = EffectManager.GetEffect(DustObject);
						EffectManager.ActivateEffect(DustEffect, transform.position, transform.rotation, 0.5f);
					}
                }                
				// Leaves MoveVector.y as it is and only clears gravitySpeed.
				gravitySpeed = 0;
			}
    	}
    }
	
	/// <summary>
	/// Отключение гравитации при спуске с крыши.
	/// </summary>
	public void offGravity()
    {
		// In the air, with a legacy animation present, gravity stays on and only the animation
		// stops; otherwise vertical speed is zeroed and gravity turns off.
		if (!characterController.isGrounded && playerAnimation.animatorController.animation != null)
		{
			playerAnimation.animatorController.animation.Stop();
		}
		else
		{
        	MoveVector = new Vector3(MoveVector.x, 0, MoveVector.z);
        	gravity = false;
		}
    }
	
	/// <summary>
	/// Отложенное включение гравитации после отключения.
	/// </summary>
	public IEnumerator onGravity(float time)
	{
		// Run as a coroutine; gravity comes back after the given delay.
		yield return new WaitForSeconds(time);
		gravity = true;
	}

	public void JumpSmall()
    {
		JumpWithForce(JumpForceSmall);
    }

    public void JumpMedium()
    {
		JumpWithForce(JumpForceMedium);
    }

	/// <summary>
	/// True while the last floor probe passed through a ClimbUp collider.
	/// </summary>
	public bool OnForceField { get; private set; }

    private void resetBeforeJump()
    {
        // The jump start height, used later to tell a higher or level landing from a lower one,
        // and the landing trackers are reset so a new landing can be detected.
        _jumpPointY = transform.position.y;
        _deltaToFloor = 0;
        wasLanding = false;
        _landingCount = 0;
    }

    private void JumpWithForce(float verticalSpeed)
    {
		resetBeforeJump();
        // Only the vertical part changes; forward speed carries through the jump.
        MoveVector = new Vector3(MoveVector.x, verticalSpeed, MoveVector.z);
        AddPersecutorEvent(PersecutorEventType.Jump, FloorPoint[0], transform.eulerAngles);
    }

	#region Level

	/// <summary>
	/// Пересоздание уровня
	/// </summary>
	private void RebuildLevel(MazeElement iParentMazeElement, Vector3 iPosition)
	{
		// Unlimited levels are rebuilt from the given parent element, or from the first generated
		// element when none is given.
		if (MazeGen.isUnlimLevel)
		{
			if (iParentMazeElement != null)
			{
				MazeGen.SetupMaze(iParentMazeElement, 10, true);
			}
			else
			{
				MazeElement element = MazeGen.MazeElements[0];
				MazeGen.SetupMaze(element, 10, true);
			}
		}
		else
		{
			// Otherwise every initialised element is taken down by reading index 0 once per
			// element counted before the loop, and the maze is set up again from the parent.
			int c = MazeGen.MazeInitElements.Count;
			for (int i = 0; i < c; i++)
			{
				MazeElement me = MazeGen.MazeInitElements[0];
				me.DeInitElement(false);
			}
			MazeGen.SetupMaze(iParentMazeElement, 10, true);
		}
	}
	#endregion

	/// <summary>
	/// Показ текстуры сообщения об ожидаемом движении
	/// </summary>
	public void showNotify(Texture texture)
    {
        currentTexture = texture;
    }

    /// <summary>
    /// Скрытие текстуры сообщения об ожидаемом движении
    /// </summary>
    public void hideNotify()
    {
        currentTexture = null;
    }


    public void ChangeMovement(MovementType movement, float speedAcceleration = 3.0f)
    {   
        // Hands the change to the PlayerController; speedAcceleration defaults to 3.0.
        _playerController.ChangeMovement(movement, speedAcceleration);
    }
  
    public void RollbackTutorial(int distance = 6, bool isFromMob = false)
    {
        // Only in a tutorial with a recorded gesture. Clearing isTutorial blocks a second
        // rollback, while isDuringReinitTutorial keeps Damage capping hits until the teleport is
        // done.
        if (!isTutorial || TutorialGesture.LastTutorialGesture == null)
            return;

        isTutorial = false;
        isDuringReinitTutorial = true;
        StartCoroutine(rollbackEnumerator(distance, isFromMob));
    }

    System.Collections.IEnumerator rollbackEnumerator(int distance, bool isFromMob)
    {
        // Delay shrinks at higher speed: a speed factor of 2 gives 0.11 seconds, and factors below
        // 1 are held at 0.22.
        float timeToRessurection = Mathf.Min(0.22f/getCurrentSpeedPercentageIncrement(), 0.22f);
        float blackPlaneTime = 0.4f;
        yield return new WaitForSeconds(timeToRessurection - blackPlaneTime*0.5f);
        // The teleport happens halfway through the black-plane coroutine's duration, 0.2 seconds
        // after it starts.
        StartCoroutine(CinematicRound.blackPlanEnumerator(blackPlaneTime));
        yield return new WaitForSeconds(blackPlaneTime*0.5f);
        TutorialResurrection(distance, isFromMob);
        yield return null;
        // The reinit flag clears one frame after the teleport.
        isDuringReinitTutorial = false;
    }

    public IEnumerator PlayPersecutorStartSound()
    {
        // Waits one second, then plays the persecutor's start sound if a persecutor exists.
        yield return new WaitForSeconds(1f);
        if (Persecutor != null)
        {
            AudioPointer ap = Persecutor.GetComponent<AudioPointer>();
            ap.Play("PersecutorStart", -1);
        }
    }
    int _landingCount = 0;
    int _airCount = 0;
    public bool isTutorial = false;
    public int nearTutorialCount = 0;
    public bool isDuringReinitTutorial = false;
    float _jumpPointY = 0;
    float _deltaToFloor = 0;
    /// <summary>
    /// Runs each frame until a landing is recorded. It tracks the peak height above the floor and
    /// lands once the player has dropped below that peak and is within 1 unit of the floor.
    /// </summary>
    public void LandingUpdate()
    {
        if (wasLanding == true)
        {
            return;
        }
        float delta = transform.position.y - FloorPoint[0].y;
        _deltaToFloor = Mathf.Max(_deltaToFloor, delta);
        // Example: a jump peaks 2.5 above the floor; at 0.8 above, delta is below both the peak
        // and 1, so JumpLand runs.
        if (delta < _deltaToFloor && delta < 1f)
        {
            wasLanding = playerAnimation.JumpLand(transform.position.y >= _jumpPointY - 0.1f);
        }
    }
    /// <summary>
    /// Смерть игрока
    /// </summary>
    public void Dead(int deadType, bool iPushBak = false, bool isCameraAnimDead = true)
    {
        // Records the death and zeroes hit points before any animation, so observers see the
        // player dead at once.
        player.LevelState.Get.Death();

        audioPointer.Play("Dead", -1);
        player.PlayerLevelInfo.Get.HitPoints = 0;
        
        if (isCameraAnimDead)
        {
            cameraController.playAnimation(CameraAnimations.Death, 0);
            cameraController.CameraViewState = ViewState.Death;
        }

        // On a crossbar the crossbar death plays and gravity is enabled so the body falls;
        // elsewhere the numbered death animation plays.
        if (_playerController.State == PlayerState.CrossBar)
        {
            playerAnimation.changeCrossBarState(CrossBarState.CrossBarDeath);
            gravity = true;
        }
        else
        {
            playerAnimation.DeathType(deadType);
        }
        
        _playerController.State = PlayerState.Dead;
        
        player.PlayerLevelInfo.Get.isPauseModifier = true;
        // Stops every coroutine running on this component, including a pending rollback or reborn
        // reset, before the death coroutines start.
        StopAllCoroutines();
        MoveVector = Vector3.zero;
        
        StartCoroutine(ShowRessurectionButton());
        
        StartCoroutine(PushBackOnDeath());
    }

    /// <summary>
    /// Pushes the body about 1 unit along local positive x, against the run direction, over 0.1
    /// seconds at 10 units per second.
    /// </summary>
    IEnumerator PushBackOnDeath()
    {
        float time = 0.1f;
        Vector3 addpos = transform.TransformDirection(new Vector3(1f, 0, 0) / time);
        while (time > 0)
        {
            time -= Time.deltaTime;
            transform.position = transform.position + addpos * Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Number of paid revivals; only Resurrection raises it, and it sets the exponent of the price.
    /// </summary>
    int resurrectionCount = 0;
    public Pair<int, int> GetResurrectionCost()
    {
        Pair<int, int> cost = new Pair<int, int>(0, 0);
        int startPrice = SettingsStorage.Get.getInt(SETTING.RESURECTION_START_PRICE);
        float increaseRatio = float.Parse(SettingsStorage.Get.getString(SETTING.RESURECTION_INCREASE_RATIO), CultureInfo.InvariantCulture);
        int articulId = SettingsStorage.Get.getInt(SETTING.RESURECTION_ARTIKUL);
        // The price grows geometrically with each revival. Start 10, ratio 1.5 and two earlier
        // revivals give 22.5, which Mathf.RoundToInt rounds to the even 22. float.Parse reads the
        // ratio in the invariant culture.
        int cost_token = Mathf.RoundToInt(startPrice * Mathf.Pow(increaseRatio, resurrectionCount));

        // First is the inventory item id paid with, Second the token cost.
        cost.First = articulId;
        cost.Second = cost_token;

        return cost;
    }
    /// <summary>
    /// Отображение кнопки воскрешения в главном экране
    /// </summary>
    IEnumerator ShowRessurectionButton()
    {
        int startPrice = SettingsStorage.Get.getInt(SETTING.RESURECTION_START_PRICE);
        int articulId = SettingsStorage.Get.getInt(SETTING.RESURECTION_ARTIKUL);
        float increaseRatio = float.Parse(SettingsStorage.Get.getString(SETTING.RESURECTION_INCREASE_RATIO), CultureInfo.InvariantCulture);
        float offerTime = float.Parse(SettingsStorage.Get.getString(SETTING.RESURECTION_OFFER_DURABILITY), CultureInfo.InvariantCulture);
        
        // Same price formula as GetResurrectionCost, computed again here.
        int cost = Mathf.RoundToInt(startPrice * Mathf.Pow(increaseRatio, resurrectionCount));
        int articulCount = player.PlayerInventory.Get.ItemCount(articulId);
        Debug.Log("Resurrection startPrice="+startPrice+" articulId="+articulId+" increaseRatio="+increaseRatio+" offerTime="+offerTime+" cost="+cost+" articulCount="+articulCount);

        // Holding fewer items than the price offers what is held: a price of 15 with 4 items shows
        // 4.
        if (articulCount < cost)
        {
            cost = articulCount;
        }
        
        // An offer time of 0 or less shows no revival button at all.
        if (offerTime > 0)
        {
            ScreenManager.Get.runModeScreen.ShowRevivalBtn(offerTime, cost, articulId);
        }

        // The body above runs on the first step of the coroutine, so the button appears in the
        // frame Dead started it.
        yield return null;
    }

    void TutorialResurrection(int distance, bool isFromMob)
    {
        // Restores run state without a death penalty: hit points, speeds and persecutor time come
        // back from the last tutorial gesture's snapshot.
        PlayerInput.ApplyMode = 1;
        
        isCinematic = false;
        playerAnimation.animatorController.SetInteger("CinematicId",0);
        playerAnimation.animatorController.SetInteger("CinematicInsideId",0);
        playerAnimation.animatorController.applyRootMotion = false;
        
        player.PlayerLevelInfo.Get.HitPoints = TutorialGesture.LastTutorialGesture.PlayerHitPoints;
        
        playerAnimation.DeathType(0);
        playerAnimation.PlayAction(Action.None, string.Empty, 0);
        _playerController.State = PlayerState.Run;
        if (_sideView)
            cameraController.CameraViewState = ViewState.Side;
        else
            cameraController.CameraViewState = ViewState.Normal;
        player.PlayerLevelInfo.Get.isPauseModifier = false;
        
        currentSpeed = TutorialGesture.LastTutorialGesture.CurrentSpeed;
        destinationSpeed = TutorialGesture.LastTutorialGesture.DestinationSpeed;
        
        // A tutorial revival leaves the revival speed coefficient at its neutral value of 1.
        speedResurrectDecraceCoof = 1f;
        playerAnimation.Reborn(true);
        // Reborn is cleared two frames later by SetRebornFalse.
        StartCoroutine(SetRebornFalse());

        if (PersecutorAI != null)
        {
            PersecutorAI.PersecutionTime = TutorialGesture.LastTutorialGesture.PersecutorTime;
        }
        
        TranslatePlayerToTutorial(distance, isFromMob);
    }

    private void OnResurrectArtikulApply(ArtikulData ad)
    {        
        // The cost is read before Resurrection raises resurrectionCount, so the next revival will
        // cost more.
        Pair<int, int> res = GetResurrectionCost();
        Resurrection(res.Second, res.First);
    }
    
    /// <summary>
    /// Воскрешение игрока (на текущий момент своя обработка)
    /// </summary>
    public void Resurrection(int iCost, int iArticulId = 0)
    {
        // Full revival after a paid offer: state is cleared, hit points go to maximum, speed is
        // rebuilt, invulnerability granted and the player moved forward to open ground.
        State = StateType.None;
        PlayerInput.ApplyMode = 1;
        isStrafeEnable = !_sideView;
        isCinematic = false;
        playerAnimation.animatorController.SetInteger("CinematicId", 0);
        playerAnimation.animatorController.SetInteger("CinematicInsideId", 0);
        playerAnimation.animatorController.applyRootMotion = false;
        resurrectionCount++;
        player.PlayerLevelInfo.Get.HitPoints = player.PlayerLevelInfo.Get.HitPointMax;

        if (BlackPlaneRender != null)
        {
            BlackPlaneRender.material.color = Color.clear;
            BlackPlaneRender.enabled = false;
        }

        playerAnimation.DeathType(0);
        playerAnimation.PlayAction(Action.None, string.Empty, 0);
        _playerController.State = PlayerState.Run;
        if (_sideView)
        {
            cameraController.CameraViewState = ViewState.Side;
        }
        else
        {
            cameraController.CameraViewState = ViewState.Normal;
        }
        player.PlayerLevelInfo.Get.isPauseModifier = false;
        // Restart from a slow -2 and let the controller accelerate toward destinationSpeed.
        currentSpeed = -2f;
        // When the current quest needs play-up, its speed tuning is applied before the fallback
        // below.
        if (player.PlayerQuest.Instance.IsQuestNeedPlayUp(MissionsManager.instance.GetCurrentQuestId()))
        {
            ModifierSpeedsParamsByPlayUp();
        }
        // A zero target falls back to the speed saved by SaveLastSpeed, then to the default run
        // speed -Speeds[4].
        if (destinationSpeed == 0)
        {
            destinationSpeed = lastSpeed;
            lastSpeed = 0;
            if (destinationSpeed == 0)
            {
                destinationSpeed = -Speeds[4];
            }
        }
        // Target -8 gives 0.3 / 1 = 0.3 and -24 gives 0.1; anything faster is held at 0.1.
        speedResurrectDecraceCoof = 0.3f / (-destinationSpeed / 8f);
        speedResurrectDecraceCoof = Mathf.Max(speedResurrectDecraceCoof, 0.1f);
        playerAnimation.Reborn(true);
        StartCoroutine(SetRebornFalse());
        
        // Invulnerability length comes from settings, read in the invariant culture.
        float invulnerabilityTime = float.Parse(SettingsStorage.Get.getString(SETTING.RESURECTION_INVULNERABILITY_TIME), CultureInfo.InvariantCulture);
        PlayerBuffs.AddBuff(new Invulnerability(true, invulnerabilityTime, BuffType.Cooldown));
        
        PlayerEffectPoints pep = GetComponent<PlayerEffectPoints>();
        if (pep.ResurrectFx != null)
        {
            GameObject ResurrectEffect = EffectManager.GetEffect(pep.ResurrectFx);
            if (ResurrectEffect != null)
            {
                // The effect is parented to the upper effect point so it follows the player.
                ResurrectEffect.transform.parent = pep.UpperPoint.transform;
                EffectManager.ActivateEffect(ResurrectEffect, transform.position, transform.rotation, 10f);
            }
        }
        
        // Moves the player forward to the first open maze element, and then maze objects near the
        // new position are taken down.
        TranslatePlayerToNormalBlock();
        
        MazeGen.DeinitObjNearPoint(transform.position, 256);
        ResetMagnetBonus();
        RunModeScreen runModeScreen = ScreenManager.Get.runModeScreen;
        if (runModeScreen != null)
        {
            runModeScreen.HideArrow();
        }

        // The window is hidden a few frames later by HideResurrectionWindow.
        StartCoroutine(HideResurrectionWindow());
    }
    
    private void ModifierSpeedsParamsByPlayUp()
    {
        // The first call sets destinationSpeed to the play-up minimum; later calls add the step
        // each time, as long as the result stays within the play-up maximum.
        if (_lastMinSpeedPlayUp == -1)
        {
            destinationSpeed = player.PlayerSettings.GetFloatParamByName(SETTING.PLAY_UP_MIN_SPEED);
            _lastMinSpeedPlayUp = destinationSpeed;
        }
        else
        {
            // Example: last 5, step 1, maximum 7 gives 6, then 7; an 8 would exceed the maximum,
            // leaving destinationSpeed and the stored value as they are.
            float newDestinationSpeed = _lastMinSpeedPlayUp + player.PlayerSettings.GetFloatParamByName(SETTING.PLAY_UP_MIN_SPEED_CNT);
            float playUpMaxSpeed = player.PlayerSettings.GetFloatParamByName(SETTING.PLAY_UP_MAX_SPEED);
            if (newDestinationSpeed <= playUpMaxSpeed)
            {
                destinationSpeed = newDestinationSpeed;
                _lastMinSpeedPlayUp = destinationSpeed;
            }
        }

        // MaxSpeed drops by the step each call, but never below Speeds[4]: with MaxSpeed 12, step
        // 1 and Speeds[4] 10 it goes 11, 10 and then stays.
        if (_lastMaxSpeedPlayUp == -1)
        {
            float newMaxSpeed = MaxSpeed - player.PlayerSettings.GetFloatParamByName(SETTING.PLAY_UP_MAX_SPEED_CNT);
            if (newMaxSpeed >= Speeds[4])
            {
                MaxSpeed = newMaxSpeed;
                _lastMaxSpeedPlayUp = MaxSpeed;
            }
        }
        else
        {
            float newMaxSpeed = _lastMaxSpeedPlayUp - player.PlayerSettings.GetFloatParamByName(SETTING.PLAY_UP_MAX_SPEED_CNT);
            if (newMaxSpeed >= Speeds[4])
            {
                MaxSpeed = newMaxSpeed;
                _lastMaxSpeedPlayUp = MaxSpeed;
            }
        }

        // Each call also lengthens the distance needed before the next speed step.
        SpeedIncrementDistance += player.PlayerSettings.GetFloatParamByName(SETTING.PLAY_UP_INCR_SPEED_DISTANCE);
    }

    /// <summary>
    /// прячет окно контрола рождения
    /// </summary>
    IEnumerator HideResurrectionWindow()
    {
        // Waits three frames before hiding the window.
        yield return null;
        yield return null;
        yield return null;
        RunWndSimple.TryToHide();
    }

    void ResetMagnetBonus()
    {
        // Only an active magnet is cancelled; a magnet in cooldown is left alone.
        Magnet h = (PlayerBuffs.GetBuff(typeof(Magnet))) as Magnet;
        if (h == null) return;
        if (h.Type == BuffType.Cooldown) return;
        h.Cancel();
    }

    IEnumerator SetRebornFalse()
    {
        // Reborn stays set for two frames so the animation side can see it.
        yield return null;
        yield return null;
        playerAnimation.Reborn(false);
    }

    /// <summary>
    /// Смещение игрока относительно центра в первый свободный блок
    /// </summary>
    private void TranslatePlayerToNormalBlock()
    {
        // Euler y is rounded and reduced modulo 360. Only exactly 0, 90, 180 or 270 match a case;
        // any other angle keeps the default of 4 along z.
        int direction = Mathf.RoundToInt(this.gameObject.transform.eulerAngles.y) % 360;
        MazeElement elmT = InitMaze.LastInitMaze.mazeElement;
        if (elmT == null)
        {
            return;
        }
        // Each vector is one 4-unit step along local negative x for that facing, so the search
        // below goes forward along the run.
        Vector3 directionVector = new Vector3(0, 0, 4);
        switch (direction)
        {
            case 0:
                directionVector = new Vector3(-4, 0, 0);
                break;
            case 90:
                directionVector = new Vector3(0, 0, 4);
                break;
            case 180:
                directionVector = new Vector3(4, 0, 0);
                break;
            case 270:
                directionVector = new Vector3(0, 0, -4);
                break;
        }
        MazeElement mazeelement=null;
        // Checks steps 1 to 9 ahead of the last initialised element, at the same height or 2 units
        // above or below.
        for (int i = 1; i < 10; i++)
        {
            Vector3 centerPos = elmT.Position + directionVector * (float)i;
            Vector3 posTop = centerPos + new Vector3(0, 2, 0);
            Vector3 posBottom = centerPos + new Vector3(0, -2, 0);

            int c = elmT.GenMaze.MazeInitElements.Count;
            for (int p = 0; p < c; ++p)
            {
                MazeElement el = elmT.GenMaze.MazeInitElements[p];
                // Skips the start element, elements without a game object, and those holding a
                // Turning or ClimbUpFromFireHall component.
                if (el == elmT || el.go == null || el.go.GetComponentInChildren<Turning>() != null || el.go.GetComponentInChildren<ClimbUpFromFireHall>() != null)
                {
                    continue;
                }
                if (el.Position == centerPos || el.Position == posBottom || el.Position == posTop)
                {
                    if (el.Position == posTop)
                        el.Position = new Vector3(el.Position.x, posTop.y, el.Position.z);
                    else if (el.Position == posBottom)
                        el.Position = new Vector3(el.Position.x, posBottom.y, el.Position.z);
                    mazeelement = el;
                    break;
                }
            }

            // The nearest step with a match wins, and within a step the first match in list order.
            if (mazeelement != null)
                break;
        }

        if (mazeelement != null)
        {
            // The player lands 0.2 above the element in the centre lane; nothing happens when no
            // element matches.
            transform.position = mazeelement.go.transform.position + new Vector3(0, 0.2f, 0);
            CurrentStrafePosition = StrafePosition.Center;
        }
    }

    private void TranslatePlayerToTutorial(int distance, bool isFromMob)
    {
        MazeElement elmT = InitMaze.LastInitMaze.mazeElement;
        if (TutorialGesture.LastTutorialGesture == null)
        {
            return;
        }
        // The gesture's own maze element, when it has a tracker, replaces the last initialised
        // element as the start point.
        MazeObjTracker mot = TutorialGesture.LastTutorialGesture.GetComponent<MazeObjTracker>();
        if (mot != null)
        {
            elmT = mot.MObj.ParentMazeElement;
        }
        // The facing comes from the gesture snapshot, not the current rotation, and uses the same
        // 4-unit step table as TranslatePlayerToNormalBlock.
        int direction = Mathf.RoundToInt(TutorialGesture.LastTutorialGesture.PlayerDirection);
        if (elmT == null)
        {
            return;
        }
        Vector3 directionVector = new Vector3(0, 0, 4);
        switch (direction)
        {
            case 0:
                directionVector = new Vector3(-4, 0, 0);
                break;
            case 90:
                directionVector = new Vector3(0, 0, 4);
                break;
            case 180:
                directionVector = new Vector3(4, 0, 0);
                break;
            case 270:
                directionVector = new Vector3(0, 0, -4);
                break;
        }
        MazeElement mazeelement=null;
           
        // Later matches overwrite earlier ones, so the search ends on the farthest match it
        // reached.
        for (int i = 1; i < distance; i++)
        {
        	if (!isFromMob)
            {
                // Without a mob hit it stops at the first step from 4 on with a match already
                // found; it settles on the farthest match within 3 steps, or else on the first
                // step beyond 3 that has one.
                if (i >= 4 && mazeelement != null)
                {
                    break;
                }
            }
            // Subtracting walks backward against the run direction.
            Vector3 centerPos = elmT.Position - directionVector * (float)i;
            Vector3 posTop = centerPos + new Vector3(0, 2, 0);
            Vector3 posBottom = centerPos + new Vector3(0, -2, 0);

            int c = elmT.GenMaze.MazeInitElements.Count;
            
            for (int p = 0; p < c; ++p)
            {
                MazeElement el = elmT.GenMaze.MazeInitElements[p];
                if (el == elmT || el.go == null || el.go.GetComponentInChildren<Turning>() != null || el.go.GetComponentInChildren<ClimbUpFromFireHall>() != null)
                {
                    continue;
                }
                if (el.Position == centerPos || el.Position == posBottom || el.Position == posTop)
                {
                    if (el.Position == posBottom)
                        el.Position = new Vector3(el.Position.x, posBottom.y, el.Position.z);
                    else if (el.Position == posTop)
                        el.Position = new Vector3(el.Position.x, posTop.y, el.Position.z);
                    mazeelement = el;
                    break;
                }
            }
        }

        if (mazeelement != null)
        {
            Vector3 newPosition = mazeelement.go.transform.position + new Vector3(0, 0.2f, 0);
            // The distance moved back is reported as negative run distance before moving.
            MissionsManager.instance.CheckRunDistanceInMission(-Vector3.Distance(newPosition, transform.position));
            transform.position = newPosition;
            MoveVector = new Vector3(MoveVector.x, MoveVector.y, 0);
            transform.eulerAngles = new Vector3(0, direction, 0);
            // Lateral shift by lane: Left, 0, gives minus StrafeDelta, Center none, Right plus
            // StrafeDelta, along local z.
            transform.position += transform.TransformDirection(new Vector3(0, 0, (((int)TutorialGesture.LastTutorialGesture.StrafePosition) - 1) * LevelResourceManager.PlayerParams.StrafeDelta));
            float nowx = transform.InverseTransformDirection(transform.position).x;
            // Resetting _lastPosition keeps Update from counting the teleport as run distance.
            _lastPosition = nowx;
            CurrentStrafePosition = TutorialGesture.LastTutorialGesture.StrafePosition;
            CenterVector = transform.position;
            mazeelement.go.GetComponentInChildren<InitMaze>().Recalc();
            DummyCameraObject.GetComponent<CameraDummy>().init();
        }
        // The gesture and the last maze element are reactivated whether or not a spot was found.
        TutorialGesture.LastTutorialGesture.OnPoolActivate();
        InitMaze.LastInitMaze.OnPoolActivate();
        CheckHideArrow();
    }

    void CheckHideArrow()
    {
        RunModeScreen runModeScreen = ScreenManager.Get.runModeScreen;
        if (runModeScreen == null)
        {
            return;
        }

        runModeScreen.HideArrow();
    }
    /// <summary>
    /// Нанесение урона от 2х мобов
    /// </summary>
    public float SideDamageCheckerPosition = 0f;
    /// <summary>
    /// Проверка с боковой позиции
    /// </summary>
    SideDamageChecker[] sideDamageCheckers;

    /// <summary>
    /// Asks the side checkers, second then first, which one touched iGameObject most recently. It
    /// returns true when one side is decisive and false when neither or both touched in the same
    /// frame. The caller reads SideDamageCheckerPosition, which holds the local z of the winning
    /// checker, or the sum of both on a tie, or 0 when neither reports.
    /// </summary>
    public bool CheckSideDamage(GameObject iGameObject)
    {
        SideDamageCheckerPosition = 0;
        int done = 0;
        SideDamageTimeStruct lastSideDamageTimeStruct = null;
        // Indexes 1 and 0, so at least two SideDamageChecker children are required.
        for (int a = 1; a >= 0; a--)
        {
            SideDamageTimeStruct rs = sideDamageCheckers[a].CheckCollider(iGameObject);
            if (rs != null)
            {
                if (lastSideDamageTimeStruct == null)
                {
                    lastSideDamageTimeStruct = rs;
                    SideDamageCheckerPosition = sideDamageCheckers[a].transform.localPosition.z;
                    done = 1;
                }
                else if (rs.ColliderFrameCount > lastSideDamageTimeStruct.ColliderFrameCount)
                {
                    SideDamageCheckerPosition = sideDamageCheckers[a].transform.localPosition.z;
                    done = 1;
                }
                else if (rs.ColliderFrameCount == lastSideDamageTimeStruct.ColliderFrameCount)
                {
                    SideDamageCheckerPosition += sideDamageCheckers[a].transform.localPosition.z;
                    done = 2;
                }
            }
        }
        return done == 1;
    }

    /// <summary>
    /// Нанесение урона игроку
    /// </summary>
    public enum DamageType
    {
        /// <summary>
        /// Count is not a real type; it sizes MultipleDamageType, giving six entries.
        /// </summary>
        Common,
        MOBTop,
        ObstacleUp,
        ObstacleDown,
        ObstacleSide,
        MOBDown,
        Count
    }

    /// <summary>
    /// Overload for callers without a source object; it always animates the hit.
    /// </summary>
    public int Damage(int damageValue, DamageType damageType, int damageElementId, bool isCameraAnimDead = true, bool isCinematicDamage = false)
    {
        return Damage(damageValue, damageType, null, true, damageElementId, isCameraAnimDead, isCinematicDamage);
    }

    public int Damage(int damageValue, DamageType damageType = DamageType.Common, GameObject damageSource = null, bool iAnimateDamage = true, int damageElementId = 0, bool isCameraAnimDead = true, bool isCinematicDamage = false)
    {
        // God mode, and cinematics without isCinematicDamage, take no damage and report current
        // hit points.
        if (isGodMode || (isCinematic && !isCinematicDamage))
        {
            return player.PlayerLevelInfo.Get.HitPoints;
        }

        // Invulnerability skips the whole calculation and returns current hit points.
        if (_isInvulnerability == false)
        {
            if (isTutorial || isDuringReinitTutorial)
            {
                if (damageValue > 0)
                {
                    if (TutorialGesture.LastTutorialGesture != null)
                    {
                        // A hit cancels the tutorial gesture; if the gesture still counts as
                        // complete, the hit is ignored.
                        TutorialGesture.LastTutorialGesture.CancelGesture();
                        if (TutorialGesture.LastTutorialGesture.isComplete)
                        {
                            return player.PlayerLevelInfo.Get.HitPoints;
                        }
                    }
                    // Mob hits and recognize-type gestures roll back with the mob search rule;
                    // other hits with the stricter one.
                    if (damageType == DamageType.MOBDown || damageType == DamageType.MOBTop ||
                        (TutorialGesture.LastTutorialGesture != null && TutorialGesture.LastTutorialGesture.tutorialGestureType == TutorialGestureType.Recognize))
                    {
                        RollbackTutorial(6, true);
                    }
                    else
                    {
                        RollbackTutorial(6, false);
                    }
                    // Caps the incoming value so that, once DamageModifier is applied, it stays
                    // below current hit points. The per-type multiplier and DamageModifier are
                    // applied to it later.
                    damageValue = Mathf.Min(damageValue, DamageModifier > 0f ? (int)((player.PlayerLevelInfo.Get.HitPoints - 1) / DamageModifier) : damageValue);
                }
            }

            int skillPercents = 0;
            int skillProbability = 100;
            float minDamageRatio = 0;
            // Element ids below 1 fall back to 1, so every hit has damage type data.
            if (damageElementId<1)
            {
                damageElementId = 1;
            }
            DamageTypeData dmgTypeData = DamageTypeStorage.Get.GetByDamageTypeId(damageElementId);
            string skillId = dmgTypeData.SkillId;
            skillProbability = dmgTypeData.Probability;
            minDamageRatio = dmgTypeData.MinDamage*0.01f;

            // Range(0, 101) yields 0 to 100, so a probability of 100 always applies the skill and
            // 0 still does once in 101.
            if (UnityEngine.Random.Range(0, 101) <= skillProbability)  
            {
                skillPercents = (int)player.PlayerSkills.Get.GetSkillByEquipedArtifacts(skillId, false);  // вернет величину в процентах, на которую необходимо снизить урон для текущего типа урона
            }

            // Clamped to 100 before it reaches GetDamageReduce.
            if(skillPercents > 100)
            {
                skillPercents = 100;
            }

            // Example: 20 damage, type multiplier 1, DamageModifier 1.5 gives 30.
            float resultDamage = (damageValue * MultipleDamageType[(int)damageType] * DamageModifier);
            
            if(resultDamage <= 0)
            {
                return player.PlayerLevelInfo.Get.HitPoints;
            }

            // Only hits that pass the checks above are counted.
            damageTimes++;
            player.LevelState.Get.DamageCnt++;

            // Example: 30 damage with MinDamage 10 gives a floor of 3; a reduce factor of 0.5
            // removes 15, leaving 15, which is above the floor.
            int minDamage = (int)(resultDamage * minDamageRatio);
            int reducedDamage = (int)(resultDamage * player.PlayerSkills.Get.GetDamageReduce(skillPercents));
            int calculatedDamage = (int)resultDamage - reducedDamage;
            calculatedDamage = Mathf.Max(calculatedDamage, minDamage);
            

            // An exact Shield buff, not a subclass, takes the whole hit, and hit points stay
            // unchanged.
            List<Buff> a = PlayerBuffs.buffs;

            for (int i = 0; i < a.Count; ++i)
            {
                Buff b = a[i];
                if (b.GetType() == typeof(Shield))
                {
                    ((Shield)b).AbsorbDamage(calculatedDamage);
                    return player.PlayerLevelInfo.Get.HitPoints;
                }
            }

            if (calculatedDamage > 0)
            {
                if (ScreenManager.Get.isRunMode)
                {
                    ScreenManager.Get.runModeScreen.ShowDamage(calculatedDamage, reducedDamage);
                }

                eManager.applyEffect(eHolder.PlayerDamageEffect, effectPoints.UpperPoint, "Damage", "Collision", false, false, false, true);

                // A hit that would take hit points to 0 or below calls Dead and does not subtract;
                // Dead sets them to 0.
                if (player.PlayerLevelInfo.Get.HitPoints - calculatedDamage <= 0)
                {
                    if (iAnimateDamage == true && PlayerController.State == PlayerState.DamageWithFall)
                    {
                        playerAnimation.animatorController.applyRootMotion = false;
                    }
                    Dead(1, damageType == DamageType.ObstacleDown || damageType == DamageType.ObstacleUp, isCameraAnimDead);
                }
                else
                {
                    audioPointer.Play("Damage", -1);
                    
					//Voice on damage
					audioPointer.Play("DamageVoice", -1);
                    
                    // Starts one second of blinking, handled in UpdateMotor.
                    blinkTime = 1;
                    
                    player.PlayerLevelInfo.Get.HitPoints -= calculatedDamage;
                    
					// Pitfalls get no damage flash. Above the low-health threshold, the plane
					// flashes once toward a strength that grows with the damage.
					if (this.PlayerController.State != PlayerState.Pitfall)
					{
						if (player.PlayerLevelInfo.Get.HitPoints > MinHealthToDamagePlaneLoop)
						{
							const float fromVal = 0.4f;
							const float maxVal = 0.8f;
							
							_fireDamageState = FireDamageState.FireOnceOnComplete;
							// Example: 20 damage tweens alpha toward 0.4 + 0.2 * 0.6 / 0.8 = 0.55,
							// then back to 0.
							FireDamagePlane(0f, fromVal + (calculatedDamage / 100f) * (1f - fromVal) / maxVal);
						}
					}

                    // Each survived hit brings the persecutor closer by its standard step.
                    if (PersecutorAI != null)
                    {
                        PersecutorAI.TargetPersecutorDistance -= BaseEnemyAIPersecutor.StandartDeltaDistance;
                    }
                    
                    // Hit animations only play on the ground outside crossbar, falls, pitfalls and
                    // cinematics; side obstacles get none.
                    if (iAnimateDamage == true && PlayerController.State != PlayerState.CrossBar && PlayerController.State != PlayerState.DamageWithFall && PlayerController.State != PlayerState.Pitfall && !isCinematic)
                    {
                        if (damageType == DamageType.ObstacleUp || damageType == DamageType.MOBTop)
                        {
                            playerAnimation.PlayAction(Action.GetDamageUp, string.Empty, 0);
                            _playerController.Damage();
                        }
                        else if (damageType == DamageType.ObstacleDown || damageType == DamageType.MOBDown)
                        {
                            playerAnimation.PlayAction(Action.GetDamageDown, string.Empty, 0);
                            _playerController.Damage();
                        }
                    }
                }
            }
        }
        return player.PlayerLevelInfo.Get.HitPoints;
    }
    #region DamagePlane

    /// <summary>
    /// At or below this many hit points the damage plane pulses in a loop, handled in OnEvent.
    /// </summary>
    public int MinHealthToDamagePlaneLoop;
    
    /// <summary>
    /// Local x position from the last distance check, shared by Update and
    /// TranslatePlayerToTutorial.
    /// </summary>
    private float _lastPosition;

    public float GetSpeed()
    { 
        return _playerController != null ? _playerController.GetSpeed() : 0;
    }
    /// <summary>
    /// None makes a single tween; FireOnceOnComplete tweens out and back once; Loop pulses back and
    /// forth until health rises.
    /// </summary>
    enum FireDamageState
    {
        None,
        FireOnceOnComplete,
        Loop
    }
    
    private FireDamageState _fireDamageState = FireDamageState.None;
    
    public float DamagePlaneAlphaTime;
    /// <summary>
    /// Tweens the damage-plane alpha from fromVal to toVal over DamagePlaneAlphaTime. Any running
    /// tween is killed first so only one drives the sprite. Devices with DeviceLevel above 0 never
    /// show the plane.
    /// </summary>
    void FireDamagePlane(float fromVal, float toVal)
    {
		if (LevelContentManager.Get.DeviceLevel > 0)
			return;

		if (damagePlaneTweener != null && !damagePlaneTweener.destroyed)
		{
			damagePlaneTweener.Kill();
		}

        _damagePlaneSprite.alpha = fromVal;

        TweenParms parms = new TweenParms().Prop("alpha", toVal).Ease(EaseType.Linear).AutoKill(true);
        // Any state other than None adds a completion callback that runs the tween back the other
        // way.
        if (_fireDamageState != FireDamageState.None)
        {
            parms.OnComplete(onDamagePlaneAlphaComplete, toVal, fromVal);
        }
        damagePlaneTweener = HOTween.To(_damagePlaneSprite, DamagePlaneAlphaTime, parms);
    }

    /// <summary>
    /// Stops the current tween and clears the sprite. _fireDamageState is left unchanged.
    /// </summary>
    public void StopDamagePlane()
    {
		if (damagePlaneTweener == null)
		{
			return;
		}
        damagePlaneTweener.Kill();
        damagePlaneTweener = null;

        if (_damagePlaneSprite != null)
		{
            _damagePlaneSprite.alpha = 0f;
		}
    }
    private void onDamagePlaneAlphaComplete(TweenEvent tweenData)
    {
        // A one-shot flash turns to None before reversing, so the return tween has no callback and
        // ends there.
        if (_fireDamageState == FireDamageState.FireOnceOnComplete)
        {
            _fireDamageState = FireDamageState.None;
        }
        // The stored arguments are passed swapped, so the tween runs back: Loop alternates 0 to
        // 0.5 and back.
        FireDamagePlane((float)(((object[])tweenData.parms)[0]), (float)(((object[])tweenData.parms)[1]));
    }

    private Tweener damagePlaneTweener;

    private SampleSprite _damagePlaneSprite;
    #endregion
    /// <summary>
    /// Установка игрока на решетку
    /// </summary>
    public void Niche()
    {
        // Only acts while preparing for an action: it stops forward motion and enters the niche
        // animation.
        if (State == StateType.PrepareForAction)
        {
            MoveVector = new Vector3(0, MoveVector.y, MoveVector.z);
            State = StateType.None;
            playerAnimation.Niche(true);
        }
    }
	#region CrossBar
    public void InitCrossBar(Vector3 pos, Vector3 hands, bool _jumpToNextCrossBar, bool _runAfterCrossBar)
    {
        // Passes the crossbar setup straight to the PlayerController.
        _playerController.InitCrossBar(pos, hands,_jumpToNextCrossBar, _runAfterCrossBar);
	}
	
    public void JumpFromCrossBar()
    {
        _playerController.JumpFromCrossBar();
    }
	#endregion
    #region MeleeWeapon
    public void SwordAttack(float swipeX, float swipeY, int iTapCount)
    {
        Debug.Log("State in sword attack: " + (int)State);
        // Attacks are refused outside the None state, near corners or in the eagle view.
        if (State != StateType.None || existColliderByType(ColliderType.Corner) || existColliderByType(ColliderType.Corner_Prepare) || _modelView == ModelViewType.Eagle)
        {
            return;
        }
        // With wide lanes, a mostly horizontal swipe strafes instead of attacking.
        if (Mathf.Abs(swipeX) > Mathf.Abs(swipeY) && LevelResourceManager.PlayerParams.StrafeDelta > 1.5f)
        {
            if (swipeX > 0)
                PlayerController.Strafe(1);
            else
                PlayerController.Strafe(-1);
        }
        else
        {
            int weaponPowerNeeded = 0;

            if (TargetForAttack != null)
            {
                BaseEnemyAI currentEnemy = TargetForAttack.GetComponent<BaseEnemyAI>();
                if (currentEnemy != null)
                {
                    weaponPowerNeeded = currentEnemy.needWeaponPower;
                }
            }

            // A weapon too weak for the target turns the swipe into a jump or slide and shows a
            // warning for 3 seconds.
            if (player.PlayerEquipment.Get.WeaponPower() < weaponPowerNeeded)
            {
                if (swipeY > 0)
                {
                    this.PlayerController.SwipeUp();
                }
                else
                {
                    this.PlayerController.SwipeDown();
                }                    
                RunModeScreen.Get.ShowTrickText(LocalizationStorage.text("run_mode.weak_sword"), 3, 1f, 0.3f);
                return;
            }
            if (swipeY > 0)
            {
                this.PlayerController.LastSwipeGesture = SwipeGesture.Up;
            }
            else
            {
                this.PlayerController.LastSwipeGesture = SwipeGesture.Down;
            }

            currentTexture = null;
            // Only arms the attack; CheckAttack in Update fires it with these stored values when
            // the target is near.
            isReadyForAttack = true;
            GlobalSwipeX = swipeX;
            GlobalSwipeY = swipeY;
            GlobalTapState = iTapCount;
        }
    }

    public float GlobalSwipeX;
    public float GlobalSwipeY;
    public int GlobalTapState = 0;
    public bool showCrossBarJumpLabel;

    /// <summary>
    /// Always plays the simple attack; the position is not used.
    /// </summary>
    public void AttackByTap(float posX, float posY)
    {
        playerAnimation.PlayAction(Action.SwordAttackSimple1, string.Empty, 0);
    }
    
    /// <summary>
    /// Shrinks the capsule for 0.7 seconds while the low attack plays. The small lift just after
    /// the resize lets the new capsule settle.
    /// </summary>
    void AttackSubRoll()
    {
		characterController.height = SubRollHeight;
		characterController.center = new Vector3(0, SubRollCenter, 0);

		characterController.Move(new Vector3(0, 0.1f, 0));

		float subRollTime = 0.7f;
		StartCoroutine(resetCharacterController(subRollTime));

		playerAnimation.PlayAction(Action.SwordAttackDown1, string.Empty, 0);

        // The camera dips only in the normal view, and a coroutine restores it after the roll.
        if (cameraController.CameraViewState == ViewState.Normal)
        {
            Debug.Log("Camera attack down");
            cameraController.playAnimation("attack_down", 0.3f);
            StartCoroutine(resetCameraAfterAttack(subRollTime, "attack_down"));
        }

        // The sound is skipped while attack slow motion is running.
        if (SlowMotionTime <= 0f)
        {
            audioPointer.Play("SubRoll", -1);
        }
    }

    System.Collections.IEnumerator resetCameraAfterAttack(float time, string iAnimationName)
    {
        yield return new WaitForSeconds(time);

        if (cameraController.CameraViewState == ViewState.Normal)
        {
            Debug.Log("Camera attack down reset");
            cameraController.playAnimation(CameraAnimations.Idle, 0.0f);
        }
    }

    System.Collections.IEnumerator resetCharacterController(float time)
	{
		yield return new WaitForSeconds(time);

		resetCharacterController();
	}

	/// <summary>
	/// Restores the standing capsule and lifts the player 0.02 so it does not start inside the
	/// floor.
	/// </summary>
	public void resetCharacterController()
	{
		characterController.center = new Vector3(0, NormalCenter, 0);
		characterController.height = NormalHeight;

		transform.position += new Vector3(0, 0.02f, 0);
	}

    /// <summary>
    /// Holds the player still with root motion on for iTime, then restores the saved target speed;
    /// any change made to destinationSpeed during the wait is overwritten.
    /// </summary>
    IEnumerator SpeedChangeOnAttack(float iTime)
    {
        float savedSpedd = destinationSpeed;
        destinationSpeed = 0f;
        playerAnimation.animatorController.applyRootMotion = true;
        yield return new WaitForSeconds(iTime);
        destinationSpeed = savedSpedd;
        playerAnimation.animatorController.applyRootMotion = false;
    }

    void AttackBySwipe(float swipeX, float swipeY)
    {
        ScreenManager.Get.runModeScreen.HideArrow();
        // Ties count as vertical. Up attacks high; down sub-rolls.
        if (Mathf.Abs(swipeY) >= Mathf.Abs(swipeX))
        {
            if (swipeY >= 0)
            {
                playerAnimation.PlayAction(Action.SwordAttackTop1, string.Empty, 0);
                if (SlowMotionTime <= 0f)
                {
                    audioPointer.Play("JumpMiddle", -1);
                }
            }
            else
            {
                AttackSubRoll();
            }
        }
        else
        {
            if (swipeX > 0)
            {
                // Strafes right only when not already in the right lane; from the right lane a
                // simple attack plays instead.
                if (CurrentStrafePosition == StrafePosition.Left || CurrentStrafePosition == StrafePosition.Center)
                {
                    playerAnimation.PlayAction(Action.SwordAttackRight1, string.Empty, 0);
                    _playerController.Strafe(1);
                }
                else
                {
                    playerAnimation.PlayAction(Action.SwordAttackSimple1, string.Empty, 0);
                }
            }
            else
            {
                if (CurrentStrafePosition == StrafePosition.Right || CurrentStrafePosition == StrafePosition.Center)
                {
                    playerAnimation.PlayAction(Action.SwordAttackLeft1, string.Empty, 0);
                    _playerController.Strafe(-1);
                }
                else
                {
                    playerAnimation.PlayAction(Action.SwordAttackSimple1, string.Empty, 0);
                }
            }
        }
    }

    private MeleeWeaponControl meleeWeaponControl = null;
    private DistanceWeaponControl distanceWeaponControl = null;

    public void SetSwordToHand()
    {
        if (meleeWeaponControl != null)
        {
            meleeWeaponControl.ShowWeapon();
        }
    }

    public void SetSwordToBack()
    {
        if (meleeWeaponControl != null)
        {
            meleeWeaponControl.HideWeapon();
        }
    }
    #endregion

    #region DistanceWeapon
    float TimeToFireCrossbow = 0f;

    public void attackByCrossbow()
    {
    	// Needs a visible enemy, ammunition and no crossbow shot in progress; the bolt leaves 0.5
    	// seconds after the shoot animation starts.
    	if (Enemies.Count>0 && ((BaseDistanceWeapon)distanceWeaponControl.weaponStruct[0].baseWeapon).CurrentShellCount>0 && checkForFarEnemies.AttackByCrossbow == AttackState.None)
    	{
	    	playerAnimation.PlayAction(Action.CrossbowShoot, string.Empty, 0);
            checkForFarEnemies.AttackByCrossbow = AttackState.PrepareFire;
            TimeToFireCrossbow = 0.5f;
        }
    }

    public void FireByCrossbow()
    {
        BaseDistanceWeapon distanceWeapon = (BaseDistanceWeapon)distanceWeaponControl.weaponStruct[0].baseWeapon;

        if (Enemies.Count > 0 && checkForFarEnemies.AttackByCrossbow == AttackState.PrepareFire)
        {
            // Aims at the first enemy with a random height offset of 0.4 to 0.9.
            if (distanceWeaponControl != null && distanceWeaponControl.Fire(Enemies[0].gameObject, new Vector3(0.0f, 0.4f+UnityEngine.Random.value*0.5f, 0.0f)))
            {
                ScreenManager.Get.runModeScreen.updateActionButtonAmmo(distanceWeapon.CurrentShellCount, distanceWeapon.ShellCount);
                ScreenManager.Get.runModeScreen.setTimer(distanceWeapon.Cooldown);
            }
            // The state moves to Fire even when the weapon did not fire.
            checkForFarEnemies.AttackByCrossbow = AttackState.Fire;
        }
    }
    #endregion

    public void onClickAttackButton(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
    {
        // Only an attack-button event carrying the string "empty" is handled: on a crossbar the
        // controller takes it, otherwise the crossbow fires.
        if ((string)eventParams.Data == "empty")
        {
            if (_playerController.State == PlayerState.CrossBar)
            {
                _playerController.onClickAttackButton();
            }
            else
            {
                attackByCrossbow();
            }
        }
    }

    public int GetPlayerDamage()
    {
        // Damage as a whole number: a factor of 1.25 gives 125, truncated toward zero.
        return (int)(100 * player.PlayerLevelInfo.Get.damageFactor);
    }

    public float getCurrentSpeedPercentageIncrement()
    {
        // Speed factor, where -8 gives 1.0 and -4 gives 0.5; the camera, rollback timing and
        // revival coefficient all use it.
        return -currentSpeed / 8f;
    }

    public void SaveLastSpeed(float value)
    {
        lastSpeed = value;
    }


    public bool inAir = false;

    public GameObject DustObject;
    public GameObject WaterObject;
    public Renderer BlackPlaneRender;

    public int GetResurrectionCount()
    {
        return resurrectionCount;
    }

    public int GetDamageTimes()
    {
        return damageTimes;
    }

    int damageTimes = 0;

    /// <summary>
    /// Returns data for the first enemy of type 1, or null when none is present.
    /// </summary>
    public EnemiesData GetEliteMobData()
    {
        int count = Enemies.Count;
        for(int i=0; i<count; i++)
        {
            BaseEnemyAI bmai = Enemies[i];
            if(bmai.enemyType == 1)
            {
                return bmai.GetEnemyData();
            }
        }
        return null;
    }

    private ModelViewType _modelView = ModelViewType.Hero;

    public bool jumpToNextCrossBar = false;
    /// <summary>
    /// Бежать после перепрыгивания решетки
    /// </summary>
    public bool runAfterCrossBar = false;
    /// <summary>
    /// Облетающий башню противник-страж
    /// </summary>
    public GameObject Persecutor;
    public GuardAIPersecutor PersecutorAI;
    /// <summary>
    /// Класс формирования уровня
    /// </summary>
    public MazeGenerator MazeGen;
    public Vector3 FloorDirection;

    public float FloorScale;
    public GameObject TargetForAttack;
    public bool isReadyForAttack = false;
    /// <summary>
    /// Чекпойнт
    /// </summary>
    public GameObject StartPoint;
    /// <summary>
    /// Static checkpoint data; CheckPointDirection holds a spawn position, and both survive reloads
    /// of the player.
    /// </summary>
    public static Vector3 CheckPointDirection;
    public static Vector3 CheckPointRotation = new Vector3(0f, 90f, 0f);
    public GameObject[] CheckpointEffects;
    public float CheckPointEffectDelay;
    public float ShowPlayerDelay;

    MeshRenderer[] _meshRenderers;
    SkinnedMeshRenderer[] _skinnedMeshRenderers;
    
    /// <summary>
    /// Дельта больше которой нельзя двигаться влево-вправо
    /// </summary>
    public float MinDeltaStrafe;
    private float lastMinDeltaStrafe = 0f;
    /// <summary>
    /// Дельта минимального поворота
    /// </summary>
    private float minDeltaTurn;
    /// <summary>
    /// Per-type damage multipliers, indexed by DamageType; Start overwrites them all with 1.0.
    /// </summary>
    public float[] MultipleDamageType;
    /// <summary>
    /// Показать ли оружие
    /// </summary>
    public bool isShowWeapons;
    /// <summary>
    /// Static; blocks damage, motor updates and attacks while a cinematic plays and is reset in
    /// Awake.
    /// </summary>
    public static bool isCinematic = false;

    EffectsManager eManager;
    EffectHolder eHolder;

    PlayerEffectPoints effectPoints;
    /// <summary>
    /// Объект следования для смены угла у камеры цинематика
    /// </summary>
    public GameObject CinematicFollowObject;
    /// <summary>
    /// Массив направлений с башни
    /// </summary>
    public List<int> turnDirections;
    /// <summary>
    /// Значение z для поворотов
    /// </summary>
    public float centerZ;
    public float turnX = 0.0f;
    public float clearTurnX = 0.0f;

    /// <summary>
    /// Рестарт игрока, необходим для перевода камеры на нужный ракурс
    /// </summary>
    public bool isRestart = false;
    public bool isInRestarting = false;
    /// <summary>
    /// Перестройка уровня
    /// </summary>
    public bool isRebuildLevel = false;
    /// <summary>
    /// Использовать чекпойнт
    /// </summary>
    public bool isCheckPointEnable = false;
    /// <summary>
    /// Мобы
    /// </summary>
    public List<BaseEnemyAI> Enemies;
    /// <summary>
    /// Объект следования фиксированной камеры
    /// </summary>
    public GameObject DummyCameraObject;

    CheckForFarEnemies checkForFarEnemies;

    /// <summary>
    /// Орел для пикирования
    /// </summary>
    public GameObject Eagle;

    /// <summary>
    /// Добавление стража
    /// </summary>
    public void AddPersecutor(GameObject iPersecutor = null)
    {
        // With no argument, a persecutor is taken from the pool by its standard name and scaled
        // up, and nothing happens when that name is empty or the pool has none. With an argument,
        // the current persecutor is stopped and replaced.
        if (iPersecutor == null)
        {
            if (BaseEnemyAIPersecutor.StandartName != string.Empty)
            {
                Persecutor = LevelResourcePool.GetItemPrefabByType(BaseEnemyAIPersecutor.StandartName);
                if (Persecutor == null)
                {
                    return;
                }
                GameManager gm = GameManager.Get;
                Persecutor.transform.localScale = Vector3.one + new Vector3(gm.PersecutorMOBScaleAdd, gm.PersecutorMOBScaleAdd, gm.PersecutorMOBScaleAdd);
                Persecutor.SetActive(true);
                LevelResourcePool.ActivateMessage(Persecutor);
                LevelResourcePool.CheckRigidbody(Persecutor);
            }
            else
            {
                return;
            }
        }
        else
        {
            if (PersecutorAI != null)
            {
                PersecutorAI.StopPersecution();
            }
            Persecutor = iPersecutor;
        }
        PersecutorAI = Persecutor.GetComponent<GuardAIPersecutor>();
        PersecutorAI.StartPersecution();
        // Seeds a trail of ten run events behind the player, 0.1 units and 0.1 seconds apart, so
        // the new persecutor has a path to follow at once.
        for (int a = 0; a < 10; ++a)
        {
            Vector3 diff = transform.TransformDirection(new Vector3(0.1f, 0, 0) * (float)a);
            PersecutorAI.AddPersecutorEvent(PersecutorEventType.Run, FloorPoint[0] + diff, transform.eulerAngles, 0.5f, Time.time - a * 0.1f);
        }
    }
    
    /// <summary>
    /// Добавление события для стража
    /// </summary> 
    public void AddPersecutorEvent(PersecutorEventType iPersecutorEventType, Vector3 iPosition, Vector3 iDirection, float iStrafe = 0.5f)
    {
        if (Persecutor == null)
        {
            return;
        }

        // Live events pass a time of 0, unlike the seeded trail's explicit times.
        PersecutorAI.AddPersecutorEvent(iPersecutorEventType, iPosition, iDirection, iStrafe, 0);
    }

	void Start ()
	{
        sideDamageCheckers = GetComponentsInChildren<SideDamageChecker>();
        damageForwardEnemy = GetComponentInChildren<DamageForwardEnemy>();
        audioPointer = GetComponent<AudioPointer>();
        // Replaces the inspector array with two entries before the first floor probe.
        FloorPoint = new Vector3[2];

        // The level is built before components are looked up and the controller is created.
        RebuildLevel(null, new Vector3(4, 4, 4));

        eManager = EffectsManager.Get;
        eHolder = EffectsManager.Get.GetComponent<EffectHolder>();
        effectPoints = GetComponent<PlayerEffectPoints>();
		characterController = GetComponent("CharacterController") as CharacterController;
		playerAnimation = GetComponent("PlayerAnimation") as PlayerAnimation;

        cameraController = CameraController.Get;
		
        PlayerBuffs = GetComponent<PlayerBuffsContainer>();

        _playerPuppetMaterials = GetComponent<PlayerPuppetMaterials>();
		
        meleeWeaponControl = GetComponent<MeleeWeaponControl>();        
        distanceWeaponControl = GetComponent<DistanceWeaponControl>();
        
		isShowWeapons = true;
        SetSwordToBack();
        
        CurrentStrafePosition = StrafePosition.Center;
        
        Movement = MovementType.Run;
        
        gravity = true;

        CenterVector = transform.position;
        
        centerZ = transform.InverseTransformDirection(transform.position).z;
        
        isStrafeEnable = true;

        // One multiplier per damage type, all set to 1.0, replacing any inspector values.
        MultipleDamageType = new float[(int)DamageType.Count];
        
        for(int a=0;a<MultipleDamageType.Length;++a)
		{
        	MultipleDamageType[a] = 1.0f;
        }

		// The inspector persecutor, if any, is used; if none is set, one is taken from the pool.
		AddPersecutor(Persecutor);

        SetStartHealth();

        checkForFarEnemies = GetComponentInChildren<CheckForFarEnemies>();
        
        cameraController.resetAnimationSpeed(getCurrentSpeedPercentageIncrement(), -1);

        BlackPlaneRender = CameraController.Get.blackPlane.GetComponent<MeshRenderer>();

        StrafeSpeed = LevelResourceManager.PlayerParams.StrafeSpeed;

        // Starts at the slow speed and targets the default run speed.
        currentSpeed = -Speeds[0];
        destinationSpeed = -Speeds[4];

        MoveVector = new Vector3(currentSpeed, 0, 0);

        // Both distance markers begin at the spawn point so the first frame does not count the
        // spawn offset.
        lastPositionForIncrementDistance = transform.InverseTransformDirection(transform.position).x;

        Eagle eagle = this.Eagle.GetComponent<Eagle>();

        // The controller is created last among the references, after everything it is given is
        // found.
        _playerController = PlayerController.create(this, playerAnimation, cameraController, CameraController.Get.cameraDummy, audioPointer, eagle);
        _playerController.State = PlayerState.Run;

        if (BlackPlaneRender != null)
        {
            BlackPlaneRender.material.color = Color.clear;
            BlackPlaneRender.enabled = false;
        }

        _damagePlaneSprite = ScreenManager.Get.damagePlane;

        _lastPosition = transform.InverseTransformDirection(transform.position).x;

        player.PlayerLevelInfo.Get.currentScore = 0;

        // -1 means play-up tuning has not run yet in this run.
        _lastMinSpeedPlayUp = -1f;
        _lastMaxSpeedPlayUp = -1f;
    }

    void SetStartHealth()
    {
        // Subscribes OnEvent to the parameter-change event; OnDestroy removes it.
        evbenia.EventManager.Get.AddListener((evbenia.EngineEvent)evbenia.LogicGameEvent.GAME_LOGIC_EVENT_CHANGE_PARAMETER, OnEvent);
    }

    private PlayerPuppetMaterials _playerPuppetMaterials;
    public void OnEvent(evbenia.EngineEvent eventsType, evbenia.EventData parametrs)
    {
        int hitPoints = player.PlayerLevelInfo.Get.HitPoints;
        // At low health, a looping pulse starts from None, and a one-shot flash is left to finish.
        // After that flash ends, the next event starts the loop.
        if (hitPoints <= MinHealthToDamagePlaneLoop)
        {
            if (_fireDamageState == FireDamageState.None)
            {
                _fireDamageState = FireDamageState.Loop;
                FireDamagePlane(0, 0.5f);
            }
            else if (_fireDamageState != FireDamageState.FireOnceOnComplete)
            {
                _fireDamageState = FireDamageState.Loop;
            }
        }
        else
        {
            // Once health rises above the threshold, a looping pulse fades out from its current
            // alpha to 0.
            if (_fireDamageState == FireDamageState.Loop)
            {
                _fireDamageState = FireDamageState.None;
                if (damagePlaneTweener != null && !damagePlaneTweener.destroyed)
                {
                    damagePlaneTweener.Kill();
                    damagePlaneTweener = null;
                }
                FireDamagePlane(_damagePlaneSprite.alpha, 0);
            }
        }
        // The life bar is updated on every parameter change in run mode.
        if (ScreenManager.Get.isRunMode)
        {
            ScreenManager.Get.runModeScreen.UpdateLifeBar(hitPoints, player.PlayerLevelInfo.Get.HitPointMax);
        }
    }

    public ColliderStruct existCollider(ColliderStruct existCollider)
    {
        // Matches by Equals, so it returns the stored entry, which may be a different object from
        // the one passed in.
        foreach (ColliderStruct cs in CurrentColliders)
        {
            if (cs.Equals(existCollider))
            {
                return cs;
            }
        }
        return null;
    }

    public bool existColliderByType(ColliderType existColliderType)
    {
        foreach (ColliderStruct cs in CurrentColliders)
        {
            if (cs.ColliderType == existColliderType)
            {
                return true;
            }
        }
        return false;
    }

    public ColliderStruct getColliderByType(ColliderType existColliderType)
    {
        // Unlike existColliderByType, entries whose GameObject is null are skipped.
        foreach (ColliderStruct cs in CurrentColliders)
        {
            if (cs.ColliderType == existColliderType)
            {
                if (cs.GameObject == null)
                {
                    continue;
                }
                return cs;
            }
        }
        return null;
    }

    public void removeCollider(ColliderStruct removeCollider)
    {
        if (existCollider(removeCollider) != null)
        {
            CurrentColliders.Remove(removeCollider);
        }
    }

    public void RemoveColliderByType(ColliderType colliderType)
    {
        // Walks backward so RemoveAt does not skip the element after a removed one.
        for(int i = CurrentColliders.Count - 1; i >= 0; --i)
        {
            if(CurrentColliders[i].ColliderType == colliderType)
            {
                CurrentColliders.RemoveAt(i);
            }
        }
    }

    public void addCollider(ColliderStruct newCollider)
    {
        // Duplicates by Equals are not added.
        if (existCollider(newCollider) == null)
        {
            CurrentColliders.Add(newCollider);
        }
    }
    
    public static PlayerMotor GetMotor
    {
        get
        {
            return _instance;
        }
    }

    public static GameObject Get
    {
        get
        {
            // Null when no motor exists, instead of throwing.
            if (_instance == null)
            {
                return null;
            }
            return _instance.gameObject;
        }
    }

    public void setInvulnerability(bool enable, bool effectsEnable)
    {
        // Visual effects change only when effectsEnable is set; the material set is shown only
        // when both flags are true and hidden otherwise.
        _isInvulnerability = enable;
        
        if (effectsEnable)
        {
            _invulnerabilityFx = enable;
        }

        if (_playerPuppetMaterials != null)
        {

			if (effectsEnable && enable)
			{
				_playerPuppetMaterials.ShowMaterialFromSet(PlayerMatSetType.Invulnerability);
			}
			else if ( !effectsEnable || !enable)
			{
				_playerPuppetMaterials.HideMaterialFromSet(PlayerMatSetType.Invulnerability);
			}
        }

        // Each time invulnerability is switched off, the invulnerability event is fired and
        // committed synchronously with the shared payload.
        if (!_isInvulnerability)
        {
            _eventData.Data = "Invulnerability";
            evbenia.EventManager.Get.FireEvent(evbenia.EngineEvent.BONUS_INVULNERABILITY_RECEIVED, _eventData);
            evbenia.EventManager.Get.CommitSyncEvents();
        }
    }

    public bool invulnerability
    {
        get
        {
            return _isInvulnerability;
        }
    }

    /// <summary>
    /// Показывающий  ли инвульнерабилити
    /// </summary>
    bool _invulnerabilityFx = false;
    
    /// <summary>
    /// Неуязвимость игрока
    /// </summary>
    bool _isInvulnerability = false;
    public uint Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
        }
    }

    public float CountRunningMeters { get; private set; }

    
    private bool _sideView = false;
    public ModelViewType ModelView
    {
        get
        {
            return _modelView;
        }
        set
        {
            // Hero shows the hero, hides the eagle and resets the target speed. Eagle does the
            // reverse. Camera transitions are skipped in side view.
            _modelView = value;
            if (_modelView == ModelViewType.Hero)
            {
                _playerPuppetMaterials.SetHeroVisible(true);

                this.Eagle.SetActive(false);
                destinationSpeed = -Speeds[4];

                if (cameraController.CameraViewState != ViewState.Side)
                {
                    cameraController.playAnimation(CameraAnimations.EagleEnd, 0);
                    cameraController.CameraViewState = ViewState.Normal;
                }
            }
            else if (_modelView == ModelViewType.Eagle)
            {
                _playerPuppetMaterials.SetHeroVisible(false);

                this.Eagle.SetActive(true);
                if (cameraController.CameraViewState != ViewState.Side)
                {
                    cameraController.playAnimation(CameraAnimations.EagleBegin, 0);
                    cameraController.CameraViewState = ViewState.Eagle;
                }
            }
        }
    }
    
    public bool SideView
    {
        get
        {
            return _sideView;
        }
        set
        {
            // Acts only on a real change: entering side view centres the player first, then the
            // camera switches and strafing follows the opposite of the view.
            if (_sideView != value)
            {
                if (value == true)
                {
                    _playerController.CenterAlign();
                }
                cameraController.setSideView(value);
                isStrafeEnable = !value;
            }
            _sideView = value;
        }
    }

    public void turnBack()
    {
        // Rotates in place; centerZ is then rebuilt in the new local frame, shifted by the lane.
        transform.Rotate(0, 180, 0);
        float delta;
        if (CurrentStrafePosition == StrafePosition.Left)
        {
            delta = -LevelResourceManager.PlayerParams.StrafeDelta;
        }
        else if (CurrentStrafePosition == StrafePosition.Right)
        {
            delta = LevelResourceManager.PlayerParams.StrafeDelta;
        }
        else
        {
            delta = 0;
        }
        centerZ = transform.InverseTransformDirection(transform.position).z + delta;
        // Mirrors the lane, 2 minus the index: Left becomes Right, Right becomes Left and Center
        // stays.
        CurrentStrafePosition = (StrafePosition)(2 - (int)CurrentStrafePosition);
    }
}
