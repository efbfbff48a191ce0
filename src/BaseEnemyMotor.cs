/*
 * Moves an enemy with a CharacterController through an integer state machine. Update dispatches on
 * State to one per-state method, and each of those does its one-time setup only on the first frame
 * after State changes, which it detects by comparing State with lastState; Update refreshes
 * lastState afterwards. FixedUpdate rebuilds MoveVector from CurrentSpeed and verticalSpeed and
 * applies gravity against a raycast floor point, and the per-state methods then move by MoveVector
 * scaled by frame time. On entering a state, the damage box on the child named ColliderDamage is
 * resized and recentred, and its Damage component gets a fresh value and type. Other components
 * change State directly, for example the animation class switching to an attack or back to run.
 */
using UnityEngine;

public class BaseEnemyMotor : MonoBehaviour 
{
	
	/// <summary>
	/// State codes stored in State. Update has cases for 0–5 and 10–12; for 6–9 it only refreshes
	/// lastState each frame.
	/// </summary>
	public const int STATE_RUN = 0;
	public const int STATE_ATTACK_WIDE = 1;
	public const int STATE_ATTACK_TOP = 2;
	public const int STATE_STOP = 3;
	public const int STATE_DEAD = 4;
	public const int STATE_STRAFE = 5;
	public const int STATE_CONTR_ATTACK_LEFT = 6;
	public const int STATE_CONTR_ATTACK_LRIGHT = 7;
	public const int STATE_CONTR_MOVE_ATTACK_LEFT = 8;
	public const int STATE_CONTR_MOVE_ATTACK_LRIGHT = 9;
	public const int STATE_ATTACK_NEAR = 10;
	public const int STATE_FAKE_ATTACK = 11;
	public const int STATE_DOWN_ATTACK = 12;
	/// <summary>
	/// Aliases of the codes above.
	/// </summary>
	public const int IdleState = STATE_STOP;
	public const int RunState = STATE_RUN;
	public const int AttackNearState = STATE_ATTACK_NEAR;
	public const int AttackTopState = STATE_ATTACK_TOP;

    /// <summary>
    /// Local-space velocity in units per second. FixedUpdate rebuilds it and gravity reduces its
    /// vertical part, and UpdateStop and UpdateDead overwrite it before moving.
    /// </summary>
    public Vector3 MoveVector;

	protected CharacterController characterController;
	protected Animator animatorController;
	protected BaseEnemyAnimation enemyAnimation;
	protected BoxCollider boxCollider;

	/// <summary>
	/// State seen at the end of the previous Update; a mismatch with State marks the first frame in
	/// a new state.
	/// </summary>
	protected int lastState;
    public int State;
    /// <summary>
    /// Local z coordinate the strafe moves toward; it is rounded to tenths when the enemy snaps
    /// into place.
    /// </summary>
    public float TargetStrafePosition;

    /// <summary>
    /// Box sizes given to the damage collider for each state. These are static, so changing one
    /// affects every enemy.
    /// </summary>
    public static Vector3 ColliderStateDamageWide  		= new Vector3(1.0f, 2.0f, 1.0f);
    public static Vector3 ColliderStateDamageTop   		= new Vector3(1.0f, 0.5f, 1f);
    public static Vector3 ColliderStateDamageDown	  	= new Vector3(0.2f, 0.7f, 1f);
	public static Vector3 ColliderStateDamageNear	  	= new Vector3(2.0f, 0.5f, 2f);
    public static Vector3 ColliderStateRun         		= new Vector3(1.0f, 2.0f, 1f);
    public static Vector3 ColliderStateDamageFake       = new Vector3(3.5f, 3f  , 1f);
    public static Vector3 ColliderStateDamageFakeForHighSpeed = new Vector3(2f, 3f  , 1f);
	
	/// <summary>
	/// Upward speed copied into MoveVector.y each physics step; JumpMiddle sets it and ApplyGravity
	/// decays it.
	/// </summary>
	protected float verticalSpeed;
	
    public float gravityAcceleration = 20.0f;
	
	/// <summary>
	/// Backward slide used while dead. The speed starts at 10 and drops faster each frame as the
	/// acceleration grows; OnPoolActivate restores both values.
	/// </summary>
	protected float BackDeadSpeed = 10f;
	protected float BackDeadAxeleration = 1f;
	
	public float CurrentSpeed = 6f;
    public bool gravity = true;

	protected GameObject player;
	
	/// <summary>
	/// Written to the Damage component in Start, then replaced by CalcDamageValue on most state
	/// changes.
	/// </summary>
	public int DefaultDamage = 25;

    /// <summary>
    /// Reads and writes the value held by the Damage component on the damage box. Reads give 0 when
    /// there is no box, no Damage component, or the enemy is dead, and writes are dropped when the
    /// box or component is missing.
    /// </summary>
    public int DamageValue
    {
        get 
        {
            if (boxCollider == null || State == STATE_DEAD)
            {
                return 0;
            }

            Damage d = boxCollider.GetComponent<Damage>();
            if (d != null)
            {
                return d.DamageValue;
            }

            return 0;
        }
        set 
        {
            if (boxCollider == null)
            {
                return;
            }

            Damage d = boxCollider.GetComponent<Damage>();
            if (d != null)
            {
                d.DamageValue = value;
            }
        }
    }
	
	/// <summary>
	/// While false, the near attack keeps turning toward the player; it goes back to false when
	/// that attack ends in run.
	/// </summary>
	public bool isDealDamage = false;
	/// <summary>
	/// Fraction of the forward speed kept during the near attack.
	/// </summary>
	public float AttackNearSpeedScale = 0.5f;
	
    /// <summary>
    /// Needs a child named ColliderDamage with a BoxCollider; without it, Find returns null and the
    /// GetComponent call throws. State and lastState both start as stop, so the stop entry block
    /// does not run on the first frame and DamageValue stays DefaultDamage until a later state
    /// change.
    /// </summary>
    protected virtual void Start()
    {
		player = PlayerMotor.Get;
        characterController = GetComponent<CharacterController>();
        animatorController = GetComponentInChildren<Animator>();
        
		enemyAnimation = GetComponent<BaseEnemyAnimation>();
		boxCollider = transform.Find("ColliderDamage").GetComponent<BoxCollider>();
        boxCollider.size = ColliderStateRun;
		
		// Negative x is the forward running direction in the enemy's local space.
		MoveVector = new Vector3(-CurrentSpeed, 0 , 0);
		
		State = STATE_STOP;
		
		lastState = State;
		
		DamageValue = DefaultDamage;
    }
	
    /// <summary>
    /// Accepted only from the stop state; calls in any other state are ignored.
    /// </summary>
    public virtual void SlowStrafe(float iTargetStrafePosition)
    {
        if(State != STATE_STOP)
            return;
		
		this.TargetStrafePosition = iTargetStrafePosition;
		
		State = STATE_STRAFE;
    }
	
	public virtual void JumpMiddle()
	{
		// Uses the player's medium jump force as upward speed, which FixedUpdate copies into
		// MoveVector on the next physics step.
		verticalSpeed = PlayerMotor.JumpForceMedium;
	}
	
	/// <summary>
	/// Считает урон, который нанесёт монстр при следующем столкновении с игроком
	/// </summary>
	protected int CalcDamageValue()
	{
		// Damage is counted for the next collision with the player; a dead enemy deals none.
		if(State == STATE_DEAD)
			return 0;
		
		
		var tracker = GetComponent<MazeObjTracker>();
		if(tracker == null || tracker.MObj == null) 
		{
			return 25;
		}
		
		// Returns 25 when there is no tracker or maze object. Otherwise it returns a random
		// integer from Damage to DamageMax inclusive: the integer Random.Range excludes its upper
		// bound, hence the +1, so Damage 10 and DamageMax 15 give 10 to 15.
		return UnityEngine.Random.Range((int)tracker.MObj.Damage, (int)tracker.MObj.DamageMax + 1);
	}
	
    protected virtual void UpdateStrafe()
    {
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        if (boxCollider != null)
	        {
	            boxCollider.size = ColliderStateRun;
	            boxCollider.GetComponent<Damage>().DamageType = PlayerMotor.DamageType.MOBTop;
	        }
		}
		
		// Rotates the world position into the enemy's local axes, so v.z is the position along the
		// strafe axis that TargetStrafePosition is compared with.
		Vector3 v = transform.InverseTransformDirection(transform.position);
		// Offset rounded to tenths: a target of 2.0 at local z 1.73 gives round(2.7)/10 = 0.3.
		float strafeOffset = Mathf.Round((TargetStrafePosition - v.z)*10f)/10f;
		
		if(Mathf.Abs(strafeOffset) >= 0.05f)
		{
			enemyAnimation.SlowStrafe(strafeOffset);
			
			// This animator float gates movement. Until it reaches 1, the enemy moves only by
			// snapping once it is close enough.
			if(animatorController.GetFloat("StrafeEnabled") >= 1.0f)
			{
				// Steps 6 units per second along local z toward the target and keeps the vertical
				// part of MoveVector.
				if(strafeOffset < 0)
					characterController.Move(transform.TransformDirection(new Vector3(0, MoveVector.y, -Time.deltaTime * 6f)));
				else
					characterController.Move(transform.TransformDirection(new Vector3(0, MoveVector.y, Time.deltaTime * 6f)));
				
				float deltaStrafe = TargetStrafePosition - v.x;
				if(Mathf.Abs(deltaStrafe) < 0.05f)
				{
					// On arrival the enemy returns to stop, and its local z is snapped to the
					// target rounded to tenths, then converted back to world space with
					// TransformDirection.
					State = STATE_STOP;

					v = transform.InverseTransformDirection(transform.position);
					transform.position = transform.TransformDirection(new Vector3(v.x, v.y,Mathf.Round(TargetStrafePosition * 10f) / 10f));
				}				
			}
			else if(Mathf.Abs(strafeOffset) < 0.5f)
			{
				State = STATE_STOP;

				v = transform.InverseTransformDirection(transform.position);
				transform.position = transform.TransformDirection(new Vector3(v.x, v.y,Mathf.Round(TargetStrafePosition * 10f) / 10f));
			}
		}
		else
		{
			// Already within tolerance, so the enemy stops and snaps.
			State = STATE_STOP;

			v = transform.InverseTransformDirection(transform.position);
			transform.position = transform.TransformDirection(new Vector3(v.x, v.y,Mathf.Round(TargetStrafePosition * 10f) / 10f));
		}
    }

    protected virtual void UpdateRun()
    {
		// Entry block: rolls new random damage and gives the box the run size, centred on the
		// enemy.
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        if (boxCollider != null)
	        {
	            boxCollider.size = ColliderStateRun;	
	            boxCollider.center = Vector3.zero;
	        }
		}
		
        // MoveVector is per second, so scaling by deltaTime gives this frame's step.
        characterController.Move(transform.TransformDirection(MoveVector) * Time.deltaTime);
    }

    protected virtual void UpdateAttackWide()
    {
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        if (boxCollider != null)
	        {
	            boxCollider.size = ColliderStateDamageWide;
	            boxCollider.center = Vector3.zero;
	            boxCollider.GetComponent<Damage>().DamageType = PlayerMotor.DamageType.MOBTop;
	        }
		}
		
        // When the animator's base layer is back on the first action animation, the animation's
        // Run call sets State to run, and that ends this attack.
        if (State != STATE_RUN)
        {
            if (animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(BaseEnemyAnimation.ActionAnimations[0]))
            {   
                enemyAnimation.Run();
            }
        }
    }

    protected virtual void UpdateAttackTop()
    {
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        if (boxCollider != null)
	        {
	            boxCollider.size = ColliderStateDamageTop;	
	            boxCollider.center = Vector3.zero;	
	            boxCollider.GetComponent<Damage>().DamageType = PlayerMotor.DamageType.MOBTop;
	        }
		}
		
		// The top attack keeps moving forward at half speed.
		Vector3 _MoveVector = new Vector3(MoveVector.x * 0.5f, MoveVector.y, MoveVector.z);
        characterController.Move(transform.TransformDirection(_MoveVector) * Time.deltaTime);

        if (State != STATE_RUN)
        {
            if (animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(BaseEnemyAnimation.ActionAnimations[0]))
            {   
                enemyAnimation.Run();
            }
        }
    }
	
	protected virtual void UpdateAttackDown()
	{
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        if (boxCollider != null)
	        {
	            boxCollider.size = ColliderStateDamageDown;	
	            // A narrow box lowered 0.8 units to cover the area below the enemy, tagged as a
	            // low hit.
	            boxCollider.center = new Vector3(0f, -0.8f, 0f);	
	            boxCollider.GetComponent<Damage>().DamageType = PlayerMotor.DamageType.MOBDown;
	        }
		}
		
        if (State != STATE_RUN)
        {
            if (animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(BaseEnemyAnimation.ActionAnimations[0]))
            {   
                // Unlike the other attacks, this one ends by going idle rather than running.
                enemyAnimation.Idle();
            }
        }
	}

    protected virtual void UpdateAttackNear()
    {
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        if (boxCollider != null)
	        {
	            boxCollider.size = ColliderStateDamageNear;	
	            boxCollider.center = Vector3.zero;	
	            boxCollider.GetComponent<Damage>().DamageType = PlayerMotor.DamageType.MOBTop;
	        }
		}
		
		// Aims at a point 0.3 units along the player's negative local x.
		if(!isDealDamage)
		{
			Vector3 v = player.transform.TransformDirection(new Vector3(0.3f,0,0));
			
	        // LookAt points local +z at the target. Adding 90 degrees of yaw turns local -x, the
	        // running direction, toward it, and the next line clears pitch and roll.
	        transform.LookAt(player.transform.position - v);
	        transform.localEulerAngles += new Vector3(0, 90, 0);
	        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
		}
		
		Vector3 _MoveVector = new Vector3(MoveVector.x * AttackNearSpeedScale, MoveVector.y, MoveVector.z);
        characterController.Move(transform.TransformDirection(_MoveVector) * Time.deltaTime);

        if (State != STATE_RUN)
        {
            if (animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(BaseEnemyAnimation.ActionAnimations[0]))
            {   
				// Re-enables facing for the next near attack.
				isDealDamage = false;
                enemyAnimation.Run();
            }
        }
    }
	
	protected virtual void UpdateAttackFake()
	{
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        if (boxCollider != null)
	        {
				// Looks up the player's motor and caches it on first use.
				if(playerMotor == null && PlayerMotor.Get != null)
				{
					playerMotor = PlayerMotor.Get.GetComponent<PlayerMotor>();
				}
				
				if(playerMotor != null)
				{
					// A speed above -15, such as -10, gets the wide box 1.2 units ahead. A speed
					// of -15 or lower, such as -20, gets the narrower box 0.9 ahead.
					if(playerMotor.GetSpeed() > -15)
					{
		            	boxCollider.size = ColliderStateDamageFake;	
		            	boxCollider.center = new Vector3(-1.2f,0,0);
					}
					else
					{
		            	boxCollider.size = ColliderStateDamageFakeForHighSpeed;	
		            	boxCollider.center = new Vector3(-0.9f,0,0);
					}
				}
				else
				{
	            	// Without a player motor the wide box is used.
	            	boxCollider.size = ColliderStateDamageFake;	
	            	boxCollider.center = new Vector3(-1.2f,0,0);
				}
				
	            boxCollider.GetComponent<Damage>().DamageType = PlayerMotor.DamageType.MOBTop;
	        }
		}
		
	}
	
	/// <summary>
	/// Uses the same entry setup as the top attack but ends in idle when the first action animation
	/// plays.
	/// </summary>
	protected virtual void UpdateAttackContrLeft()
	{
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        if (boxCollider != null)
	        {
	            boxCollider.size = ColliderStateDamageTop;	
	            boxCollider.center = Vector3.zero;	
	            boxCollider.GetComponent<Damage>().DamageType = PlayerMotor.DamageType.MOBTop;
	        }
		}
		
        if (State != STATE_STOP)
        {
            if (animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(BaseEnemyAnimation.ActionAnimations[0]))
            {   
                enemyAnimation.Idle();
            }
        }
	}
	
    protected virtual void UpdateDead()
    {
		if(lastState != State)
		{
			// The entry runs once: damage is turned off, the death animation starts, and rage
			// drops unless the player is in the Eagle view or rage is already active.
			DamageValue = 0;
			enemyAnimation.Dead();
			
            if (PlayerMotor.Get.GetComponent<PlayerMotor>().ModelView != PlayerMotor.ModelViewType.Eagle)
            {
                if (global::player.PlayerLevelInfo.Get.IsRageActive == false)
                {
                    DropRage(true);
                }
            }
		}
		
		// The deceleration grows by 15 per second, so the slide slows ever faster: at 60 fps the
		// first frame gives an acceleration of 1.25 and a speed of about 9.98.
		BackDeadAxeleration += Time.deltaTime * 15f;
		BackDeadSpeed -= Time.deltaTime * BackDeadAxeleration;
		
		// Clamped at zero so the enemy never slides forward again.
		if(BackDeadSpeed < 0f)
			BackDeadSpeed = 0f;
		
		// Positive x is backward, opposite the run direction. This replaces the MoveVector built
		// in FixedUpdate, so no vertical movement is applied while dead.
		MoveVector = new Vector3(BackDeadSpeed, 0f, 0);
		characterController.Move(transform.TransformDirection(MoveVector) * Time.deltaTime);
    }

    /// <summary>
    /// Grants rage equal to the equipped weapon's rage value: it builds a command result with a
    /// RAGE_ADD skill change and hands it to the bonus manager together with the kill flag.
    /// </summary>
    public void DropRage(bool isKillNormalMob)
    {
        // Begin add rage
        int add = global::player.PlayerEquipment.Get.GetWeaponRageValue();

        evbenia.network.CommandResult data = new evbenia.network.CommandResult(0);
        
        data.changeSkill("RAGE_ADD", add, false);              

        RunModeBonusManager.Get.SaveResultByBonus(data, true, isKillNormalMob);
        // End add rage
    }
	
    protected virtual void UpdateStop()
    {
		if(lastState != State)
		{
			DamageValue = CalcDamageValue();
	        enemyAnimation.Idle();
		}
		
		// Stopping clears forward speed but keeps the vertical part, so gravity still pulls.
		if(MoveVector.x != 0)
			MoveVector = new Vector3(0f, MoveVector.y, MoveVector.z);
		
        characterController.Move(transform.TransformDirection(MoveVector) * Time.deltaTime);
    }

    public Vector3 FloorPoint;
    /// <summary>
    /// Casts one ray down from 2 units above the enemy, 10 units long and then 20 if nothing is
    /// hit, and keeps the nearest hit on a collider named ColliderFloor. With no hits, or no floor
    /// among them, FloorPoint keeps its earlier value.
    /// </summary>
    private void CalcFloorPoint()
    {
        for (int i = 0; i < 1; i++)
        {
            Vector3 v = transform.TransformDirection(new Vector3(-i, 2, 0));

            RaycastHit[] hits;
            Ray ray = new Ray(transform.position + v, Vector3.down);
            hits = Physics.RaycastAll(ray, 10.0f);

            if (hits.Length == 0)
            {
                hits = Physics.RaycastAll(ray, 20.0f);
            }
            if (hits.Length == 0)
            {
                return;
            }
            
            // Starts above the longest ray length, so any floor hit is accepted.
            float dist = 25;
            for (int x = 0; x < hits.Length; x++)
            {
                if (hits[x].collider != null && hits[x].collider.name == "ColliderFloor" && hits[x].distance < dist)
                {
                    dist = hits[x].distance;
                    FloorPoint = hits[x].point;
                }
            }
        }    
    }

    /// <summary>
    /// Above the floor, a positive verticalSpeed decays by gravityAcceleration per second and is
    /// set to zero once spent, and MoveVector.y is lowered: at 20 with a 0.02 step that is 0.4 per
    /// step. At or below the floor, the enemy snaps to the floor height.
    /// </summary>
    protected virtual void ApplyGravity()
    {
        if (gravity)
        {
            CalcFloorPoint();

            if (transform.position.y - FloorPoint.y > 0)
            {
                if (verticalSpeed > 0)
                    verticalSpeed -= gravityAcceleration * Time.fixedDeltaTime;
                else
                    verticalSpeed = 0;
                
                MoveVector -= new Vector3(0, gravityAcceleration * Time.fixedDeltaTime, 0);
            }
            else
            {
                verticalSpeed = 0;
                transform.position = new Vector3(transform.position.x, FloorPoint.y, transform.position.z);

            }
        }
    }
	
    protected virtual void FixedUpdate()
    {
        // Rebuilt every physics step, so anything the Update methods write to MoveVector lasts
        // only until the next step.
        MoveVector = new Vector3(-CurrentSpeed, verticalSpeed, 0f);
        ApplyGravity();
    }

    protected virtual void Update()
    {
        // States without a case do nothing here apart from the lastState update.
        switch (State)
        {
			case STATE_RUN:
				UpdateRun();
				break;
			case STATE_ATTACK_WIDE:
				UpdateAttackWide();
				break;
			case STATE_ATTACK_TOP:
				UpdateAttackTop();
				break;
			case STATE_STOP:
				UpdateStop();
				break;
			case STATE_DEAD:
				UpdateDead();
				break;
			case STATE_STRAFE:
				UpdateStrafe();
				break;
			case STATE_ATTACK_NEAR:
				UpdateAttackNear();
				break;
			case STATE_FAKE_ATTACK:
				UpdateAttackFake();
				break;
			case STATE_DOWN_ATTACK:
				UpdateAttackDown();
				break;
        }
		
		// Must run after the dispatch so that each entry block fires on exactly one frame per
		// change.
		lastState = State;
    }
	
	/// <summary>
	/// Cached lazily by the fake attack's entry block.
	/// </summary>
	PlayerMotor playerMotor;
	
    /// <summary>
    /// Resets the enemy for reuse from a pool: the dead slide values and the stop state. lastState
    /// is left as it was, so an enemy pooled while dead runs the stop entry block on its first
    /// frame.
    /// </summary>
    void OnPoolActivate()
    {
		BackDeadSpeed = 10f;
		BackDeadAxeleration = 1f;
		State = STATE_STOP;
    }

}
