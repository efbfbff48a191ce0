/*
 * Rat decision step, run through CheckPlayer. Once the position and direction check passes, the
 * rat is set idle or running. After an attack, a delay counts down before it joins the player's
 * persecutors. Until it has attacked, it tries a near attack when IsPlayerEqualPosition is false,
 * otherwise a top attack, and then a strafe check.
 */
using UnityEngine;

public class RatAI : BaseEnemyAI 
{
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void  CheckPlayer()
	{
		if(!isCorrectCheck)
		{
			isCorrectCheck = CheckPositionAndDirection();
			
			if(isCorrectCheck)
			{
				if(isStopOnActivate)
				{
					// Attack checks start from the next call.
					enemyMotor.State = BaseEnemyMotor.IdleState;
					return;
				}
				else
				{
					enemyMotor.State = BaseEnemyMotor.RunState;
				}
			}
		}
		
		if(isReadyForPersecute)
		{
			// PersecutionOffset is a delay in seconds. When it runs out, a rat that is still alive
			// registers once as a persecutor and stops ignoring nothing of its lifetime:
			// isIgnoreLifeTime is set.
			if(PersecutionOffset > 0)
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
		
		if(didAttack)
		{
			return;
		}
		
		if(isCanNearAttack)
		{
			// Both positions are only rotated into the rat's axes, with no translation, so they
			// can be compared along those axes.
			Vector3 localInversePlayer = transform.InverseTransformDirection(Player.transform.position);
			Vector3 localInverseEnemy = transform.InverseTransformDirection(transform.position);
			
			bool isNotSpecialState = IsPlayerEqualPosition(localInverseEnemy, localInversePlayer);
			
			if(!isNotSpecialState)
			{
				UpdateAttackNear();
				return;
			}
		}
		
		UpdateAttackTop();
		
		if (!didAttack)
		{
			CheckPlayerStrafePosition();
		}
	}
	
	private void UpdateAttackNear()
	{
		if (CannotAttack > 0)
		{
			return;
		}
		
		if (!isCanAttack)
		{
			return;
		}
		
		// A running rat attacks within AttackDistance, an idle one within 90% of it; with 2, that
		// is 2 or 1.8.
		if ((enemyMotor.State == BaseEnemyMotor.RunState)
		    && (Vector3.Distance(transform.position, Player.transform.position) <= AttackDistance))
			{
				DealAttackNear();
			}
			else
			{
				if ((enemyMotor.State == BaseEnemyMotor.IdleState)
				    && (Vector3.Distance(transform.position, Player.transform.position) <= AttackDistance*0.9f))
					{
						DealAttackNear();
					}
			}
		
	}


	private void UpdateAttackTop()
	{
		if (CannotAttack > 0)
		{
			return;
		}
		
		
		if (!isCanAttack)
		{
			return;
		}
		
		if ((enemyMotor.State == BaseEnemyMotor.RunState)
		    && (Vector3.Distance(transform.position, Player.transform.position) <= AttackDistance))
			{
				DealAttackTop();
			}
			else
			{
				if ((enemyMotor.State == BaseEnemyMotor.IdleState)
				    && (Vector3.Distance(transform.position, Player.transform.position) <= AttackDistance*0.9f))
					{
						DealAttackTop();
					}
			}
		
	}
	
	private void DealAttackNear()
	{
		didAttack = true;
		enemyAnimation.AttackNear();
		if (isCanPersecute)
		{
			isReadyForPersecute = true;
		}
		
		// Each attack resets LifeTime to 6 seconds.
		LifeTime = 6f;
	}

	private void DealAttackTop()
	{
		didAttack = true;
		enemyAnimation.AttackTop();
		if (isCanPersecute)
		{
			isReadyForPersecute = true;
		}
		
		LifeTime = 6f;
	}
}
