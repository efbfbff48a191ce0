/*
 * A Reaction that hurts the player when its negative effect fires and rewards the player when its
 * positive effect fires. The wasDamaged flag lets a negative effect land only once per contact.
 * TriggerExit and OnPoolDeactivate clear the flag, and NearActivate sets it on a linked NearDamage
 * so a neighbouring piece does not hit again. Damage from a live enemy parent uses that enemy's
 * damage type id. Other objects use the nature type and, like the positive effect, report mission
 * destruction and grant any bonus.
 */
using System.Collections;
using UnityEngine;

public class Damage : Reaction {
	
    public int DamageValue;
    public PlayerMotor.DamageType DamageType;
    public NatureDamageType natureDamageType;
    public string SoundEffect;
    public string SoundEffectPositive;

    /// <summary>
    /// Linked Damage that receives NearActivate when this one hits, so it skips its own next hit.
    /// </summary>
    public Damage NearDamage;
    AudioPointer audioPointer;

    BaseEnemyMotor enemyMotor;

    public bool HideAllDamage = false;

    static MazeGenerator mazeGen;

    private GameManager gameManager;

    private Animator _animator;
	
    private bool wasDamaged;

	protected void Start ()
	{
        enemyMotor = transform.parent.GetComponent<BaseEnemyMotor>();

        gameManager = GameManager.Get;

        _animator = transform.parent.GetComponentInChildren<Animator>();

        wasDamaged = false;
	}

	private void PlaySound(bool isNegative)
	{
		if (audioPointer == null)
		{
			audioPointer = GetComponent<AudioPointer>();
		}

		if(isNegative)
		{
			#region NEGATIVE_EFFECT
			
            if (audioPointer != null && SoundEffect != null && SoundEffect.Length > 0)
			{
				audioPointer.Play(SoundEffect);
			}
			
			#endregion
		}
		else
		{
			#region POSITIVE_EFFECT
			
            if (audioPointer != null && SoundEffectPositive != null && SoundEffectPositive.Length > 0)
			{
				audioPointer.Play(SoundEffectPositive);
			}
			
			#endregion
		}
	}


    public void NearActivate()
    {
        wasDamaged = true;
    }

	override protected void negativeEffect()
	{
        if (IsEffectComplete)
        {
            return;
        }

        // Set by an earlier hit or by a neighbour's NearActivate; cleared only on trigger exit or
        // pool deactivation.
        if (wasDamaged)
            return;

        if (NearDamage!= null)
        {
            NearDamage.NearActivate();
        }

        base.negativeEffect();

		PlaySound(true);

        if(enemyMotor != null)
        {
            enemyMotor.isDealDamage = true;
        }

        // During rage an object with RageDestroyable is destroyed instead, and the player takes no
        // damage.
        if (player.PlayerLevelInfo.Get.IsRageActive)
        {
            RageDestroyable rageDestroyable = GetComponent<RageDestroyable>();
            if (rageDestroyable != null)
            {
                rageDestroyable.RageDestroy();
                return;
            }
        }

        PlayerMotor.DamageType playerDamageType = DamageType;

        if(HideAllDamage)
        {
            if(playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle)
            {
                #region SIDE_DAMAGE_SOLUTION

                // A side hit strafes the player opposite to SideDamageCheckerPosition, shows the
                // wall hit on that side, switches the type to ObstacleSide and sets DamageValue to
                // 10 before the damage call below.
                if (playerMotor.CheckSideDamage(gameObject))
                {
                    int result = -(int)playerMotor.SideDamageCheckerPosition;

                    playerMotor.PlayerController.Strafe(result);

                    playerMotor.PlayerController.StateProcessor.ShowDamageFromWall(result > 0);

                    playerDamageType = PlayerMotor.DamageType.ObstacleSide;

                    DamageValue = 10;
                }
                else
                {
                    #region UFO_FALLOUT

                    // A front hit registers this collider with the motor and puts the player into
                    // the fall-damage state.
                    playerMotor.addCollider(new ColliderStruct(gameObject, this, ColliderType.HouseDamage));

                    playerMotor.PlayerController.State = PlayerState.DamageWithFall;

                    #endregion
                }
                #endregion
            }
            else
            {
                #region UFO_UP

                BoxCollider collider = GetComponent<BoxCollider>();

                // In Eagle view the player is lifted instead; for a box 4 high on an object at y 1
                // that is 2 + 1 + 2 = 5 units.
                playerMotor.transform.position += new Vector3(0f, collider.size.y * 0.5f + transform.position.y + 2f);

                
                #endregion
            }
        }

        // Damage is dealt only without an animator or while its CinematicId is 0; otherwise
        // wasDamaged stays false and a later call may still hit.
        if (_animator == null || _animator.GetInteger("CinematicId") == 0)
        {
            BaseEnemyAI baseEnemy = gameObject.transform.parent.gameObject.GetComponent<BaseEnemyAI>();
            if (baseEnemy != null)
            {
                // An enemy parent hurts only while alive, and if this object was the attack
                // target, targeting resets to swipe kills and ApplyMode 1.
                if (baseEnemy.Life > 0)
                {
                    EnemiesData enemyData = baseEnemy.GetEnemyData();

                    playerMotor.Damage(DamageValue, playerDamageType, enemyData.DamageTypeId, true, false);

                    if (playerMotor.TargetForAttack == gameObject)
                    {
                        playerMotor.TargetForAttack = null;

                        PlayerInput.Get.EKillType = EnemyKillType.Swipe;
                        PlayerInput.ApplyMode = 1;
                    }
                }
            }
            else
            {
                // Non-enemy damage sends the nature type plus one as its id.
                playerMotor.Damage(DamageValue, playerDamageType, (int)this.natureDamageType + 1);

                CheckDestroyObjectByMission();
                ApplyBonusForObject();
            }

            wasDamaged = true;
        }
	}

    protected override void TriggerExit()
    {
        base.TriggerExit();
        wasDamaged = false;
    }

    private IEnumerator SetBlackPlaneToWhite()
	{
        yield return new WaitForSeconds(gameManager.RoofHouseBlackPlaneDelay);

        playerMotor.BlackPlaneRender.material.color = Color.clear;
	}


	override protected void positiveEffect()
	{
        if (IsEffectComplete)
        {
            return;
        }

        base.positiveEffect();

        CheckDestroyObjectByMission();
        ApplyBonusForObject();

		PlaySound(false);
	}

    private void ApplyBonusForObject()
    {
        MazeObjTracker mazeObjTracker = GetGameObjectData();
        if (mazeObjTracker == null)
        {
            return;
        }

        ObjectsData objectsData = ObjectsStorage.Get.GetObjectById(mazeObjTracker.MObj.ObjectId);
        if (objectsData == null)
        {
            return;
        }

        // Objects whose data has bonusId 0 grant nothing.
        if (objectsData.bonusId == 0)
        {
            return;
        }

        RunModeBonusManager.Get.SaveResultByBonus(BonusesStorage.Get.run(objectsData.bonusId));
    }

    private void CheckDestroyObjectByMission()
    {
        MazeObjTracker mazeObjTracker = GetGameObjectData();
        if (mazeObjTracker == null)
        {
            return;
        }

        MissionsManager.instance.OnDestroyGameObject(mazeObjTracker.MObj);
    }

    private MazeObjTracker GetGameObjectData()
    {
        if (gameObject.transform.parent == null)
        {
            return null;
        }

        MazeObjTracker mazeObjTracker = gameObject.transform.parent.GetComponent<MazeObjTracker>();
        if (mazeObjTracker == null)
            return null;

        return mazeObjTracker;
    }

	override protected void reinitMaze()
	{
	}


    public void OnPoolDeactivate()
    {
        // Lets a pooled instance hurt the player again on reuse.
        wasDamaged = false;
    }
}
