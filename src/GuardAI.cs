/*
 * Decides when a guard enemy attacks and which attack it uses. Each guard picks an attack type
 * once per spawn, either from enemy data or by a weighted random draw over behaviour weights, and
 * sets a matching idle stance. CheckPlayer waits for a valid position check before setting the
 * motor running or stopped, then counts down to joining the player's persecutors. It stops looking
 * for attacks once didAttack is set and otherwise fires the trick, near, down or wide attack when
 * the player is in range. Attacks start through animation calls, and those set the motor state.
 */
using System.Collections;
using UnityEngine;

public class GuardAI : BaseEnemyAI 
{
    public const int ATTACK_TYPE_UP = 1;
    public const int ATTACK_TYPE_DOWN = 2;

    private int _currentAttackType = 0;
    private bool wasStart = false;

    protected override void Start()
    {
        // Guarded so that base setup and the attack roll happen once, since GetAttackType can call
        // Start early.
        if (wasStart) return;
        wasStart = true;

        base.Start();
        _currentAttackType = ChooseAttackType();
        ChooseIdleAnimationByAttackType();
    }

    protected override void OnPoolActivate()
    {
        base.OnPoolActivate();

        // Marks start as done so that a later Start call does not roll again.
        wasStart = true;

        _currentAttackType = ChooseAttackType();
        ChooseIdleAnimationByAttackType();
    }

    public int GetAttackType()
    {
        // Type 0 is also a valid roll. Start therefore only does work here if it has not run yet;
        // otherwise it returns at once.
        if (_currentAttackType == 0) Start();
        return _currentAttackType;
    }

    /// <summary>
    /// Выбирает нужный тип стойки и тип атаки
    /// </summary>
    private void ChooseIdleAnimationByAttackType()
    {
        // Shifted by one: type 0 gives IdleType 1, type 1 gives IdleType 2, and other types leave
        // the animator float unchanged.
        switch (_currentAttackType + 1)
        {
            case ATTACK_TYPE_UP:
                enemyAnimation.animatorController.SetFloat("IdleType", 1);
                break;

            case ATTACK_TYPE_DOWN:
                enemyAnimation.animatorController.SetFloat("IdleType", 2);
                break;
        }
    }

    /// <summary>
    /// Static buffers shared by all guards: the enum values and one weight per value, reset on each
    /// roll.
    /// </summary>
    private static System.Array _allNeededBehaviors = null;
    private static int[] _sequence;
    private int ChooseAttackType()
    {
        if (_mazeObj == null) return 0;

        // Если моб не генерится через conrtoller, то выбираем тип атаки из ресурса
        if (_mazeObj.ObjectType != "ENEMY")
        {
            // The stored AttackType is one-based, with 0 meaning unset, so 0 and 1 both give type
            // 0 and 3 gives type 2.
            int island_attack_type = EnemiesStorage.Get.GetEnemiesDataById(_mazeObj.ObjectId).AttackType;
            return island_attack_type == 0 ? 0 : island_attack_type - 1;//0 - значит, что в этом поле ничего не задано
        }

        var behaviors = _mazeObj.Behaviors;


        if (_allNeededBehaviors == null)
        {
            _allNeededBehaviors = System.Enum.GetValues(typeof(RunnerLevelBlockElementBehaviorData.EnemiesBehaviors));
        }
        if (_sequence == null)
        {
            _sequence = new int[_allNeededBehaviors.Length];
        }

        // Make default zero sequence
        for (int i = 0; i < _sequence.Length; ++i)
        {
            _sequence[i] = 0;
        }

        // With no behaviours, every enum value gets weight 1, which makes an even draw.
        if (behaviors == null || behaviors.Count == 0)
        {
            for (int i = 0; i < _allNeededBehaviors.Length; ++i)
                _sequence[i] = 1;
        }
        else
        {
            for (int i = 0; i < behaviors.Count; ++i)
            {
                for (int j = 0; j < _allNeededBehaviors.Length; ++j)
                {
                    // A behaviour whose id matches an enum value writes its weight at that value's
                    // index. int.Parse throws on text that is not an integer, and ids that match
                    // no value are skipped.
                    if (behaviors[i].BehaviorId == (int)_allNeededBehaviors.GetValue(j))
                    {
                        _sequence[j] = int.Parse(behaviors[i].Weight);
                        break;
                    }
                }
            }
        }

        // Pick an attack type according to the weights
        int randomSequence = 0;
        for (int i = 0; i < _sequence.Length; ++i)
        {
            randomSequence += _sequence[i];
        }

        // Weighted pick: weights [2,0,3] total 5, so the draw is 0 to 4; 0–1 give index 0 and 2–4
        // give index 2, and a zero weight is never chosen. If all weights are 0, the draw is 0, no
        // index matches, and 0 is returned.
        int random = UnityEngine.Random.Range(0, randomSequence);
        int cnt = 0;
        for (int i = 0; i < _sequence.Length; ++i)
        {
            cnt += _sequence[i];
            if (random < cnt)
            {
                return i;
            }
        }

        return 0;

    }

    /// <summary>
    /// Waits one frame, then restarts every gesture activator under this guard.
    /// </summary>
    private IEnumerator restartTrickEnumerator()
    {
        yield return null;
        CinematicScoreGestureActivator[] csga = GetComponentsInChildren<CinematicScoreGestureActivator>();
        for (int i = 0; i < csga.Length; ++i)
        {
            csga[i].ReStart();
        }
    }

    //проверяется, еще в первом блоке была начата атака 
    protected override void CheckPlayer()
    {
        if (!isCorrectCheck)
        {
            // The position check repeats each frame until it passes. On that frame the guard
            // either stops and idles, returning at once, or starts running.
            isCorrectCheck = CheckPositionAndDirection();

            if(isCorrectCheck)
            {
                StartCoroutine(restartTrickEnumerator());

                if(isStopOnActivate)
                {
                    enemyMotor.State = BaseEnemyMotor.STATE_STOP;
                    enemyAnimation.Idle();
                    return;
                }
                else
                {
                    enemyMotor.State = BaseEnemyMotor.STATE_RUN;
                    enemyAnimation.Run();
                }
            }
		}

        // After an attack by a guard that may persecute, PersecutionOffset counts down in seconds.
        // When it runs out, a living guard ignores its lifetime and registers with the player's
        // motor as a persecutor.
        if(isReadyForPersecute)
        {
            if(PersecutionOffset > 0f)
            {
                PersecutionOffset -= Time.deltaTime;
            }
            else
            {
                isReadyForPersecute = false;

                if(Life > 0)
                {
                    isIgnoreLifeTime = true;
                    playerMotor.AddPersecutor(gameObject);
                }
            }
        }

        // One attack per guard; later frames only update persecution.
        if(didAttack)
            return;

        // A trick under the guard replaces the normal attack with the cinematic fake attack.
        if (CheckForTrickPresent())
        {
            UpdateCinematicFakeAttack();
            return;
        }

		// Type 0 runs the near check, 1 the down attack, and 2 or anything else the wide attack.
		switch(_currentAttackType) 
		{
			case 0:
                UpdateAttackNear();
				break;
			case 1:
                UpdateDownAttack();
				break;
			case 2:
                UpdateAttackWide();
				break;
			default:
                UpdateAttackWide();
				break;
		}

        // The guard strafes toward the player only while no attack has started.
        if(!didAttack)
		    CheckPlayerStrafePosition();
	}

    private void UpdateDownAttack()
    {
        if (CannotAttack > 0 || !isCanAttack)
        {
            return;
        }

        // A running guard attacks at the full distance, a stopped one only within 90 percent: with
        // a distance of 10, that is 9.
        if (enemyMotor.State == BaseEnemyMotor.STATE_RUN && Vector3.Distance(transform.position, Player.transform.position) <= ContrAttackDistance)
        {
            DealDownAttack();
        }
        else if (enemyMotor.State == BaseEnemyMotor.STATE_STOP && Vector3.Distance(transform.position, Player.transform.position) <= ContrAttackDistance * 0.9f)
        {
            DealDownAttack();
        }
    }

    private void DealDownAttack()
    {
        didAttack = true;
        enemyAnimation.AttackDown();
        LifeTime = 6f;
    }

    private void UpdateCinematicFakeAttack()
    {
        // The fake attack also needs the player to be alive.
        if (CannotAttack > 0 || !isCanAttack || player.PlayerLevelInfo.Get.HitPoints <= 0)
        {
            return;
        }

        if (enemyMotor.State == BaseEnemyMotor.STATE_RUN && Vector3.Distance(transform.position, Player.transform.position) <= ContrAttackDistance)
        {
            DealCinematicFakeAttack();
        }
        else if (enemyMotor.State == BaseEnemyMotor.STATE_STOP && Vector3.Distance(transform.position, Player.transform.position) <= ContrAttackDistance * 0.9f)
        {
            DealCinematicFakeAttack();
        }
    }

    private void DealCinematicFakeAttack()
    {
        didAttack = true;
        enemyAnimation.AttackFake();
        // Gets a longer lifetime than the 6 used by the other attacks.
        LifeTime = 15f;
    }

    private void UpdateAttackNear()
    {
        if (CannotAttack > 0 || !isCanAttack)
        {
            return;
        }

        if (enemyMotor.State == BaseEnemyMotor.STATE_RUN && Vector3.Distance(transform.position, Player.transform.position) <= AttackDistance)
        {
            DealAttackNear();
        }
        else if (enemyMotor.State == BaseEnemyMotor.STATE_STOP && Vector3.Distance(transform.position, Player.transform.position) <= AttackDistance * 0.9f)
        {
            DealAttackNear();
        }
    }

	private void UpdateAttackWide()
	{	
		if(CannotAttack > 0 || !isCanAttack)
        {
			return;
		}
		
		if(enemyMotor.State == BaseEnemyMotor.STATE_RUN && Vector3.Distance(transform.position, Player.transform.position) <= AttackDistance)
		{
			DealAttackWide();
		}
		else if(enemyMotor.State == BaseEnemyMotor.STATE_STOP && Vector3.Distance(transform.position, Player.transform.position) <= AttackDistance * 0.9f)
		{
			DealAttackWide();
		}
	}

	private void UpdateContrAttack()
	{	
		if(CannotAttack > 0 || !isCanAttack)
        {
			return;
		}
		
		if(enemyMotor.State == BaseEnemyMotor.STATE_RUN && Vector3.Distance(transform.position, Player.transform.position) <= ContrAttackDistance)
		{
			DealContrAttack();
		}
		else if(enemyMotor.State == BaseEnemyMotor.STATE_STOP && Vector3.Distance(transform.position, Player.transform.position) <= ContrAttackDistance * 0.9f)
		{
            DealContrAttack();
		}
	}
	
	private void DealAttackNear()
	{
		didAttack = true;
		// The near check plays the top attack animation.
		enemyAnimation.AttackTop();
        if(isCanPersecute)
        {
            isReadyForPersecute = true;
        }
		LifeTime = 6f;
	}
	
	private void DealAttackWide()
	{
		didAttack = true;
		enemyAnimation.AttackWide();
        if(isCanPersecute)
        {
            isReadyForPersecute = true;
        }
		LifeTime = 6f;
	}
	
	private void DealContrAttack()
	{
		didAttack = true;
		// Even chance of the left or right counter attack.
		if(Random.value <= 0.5)
		{
			enemyAnimation.AttackContrLeft();
		}
		else
		{
			enemyAnimation.AttackContrLRight();
		}

        if(isCanPersecute)
        {
            isReadyForPersecute = true;
        }
		LifeTime = 6f;
	}
}
