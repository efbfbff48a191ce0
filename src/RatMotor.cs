/*
 * Rat movement during its two attack states. On entering either, damage becomes 25 and the box
 * collider is resized. Each frame the rat moves by MoveVector with x scaled. When the animator is
 * in transition from the state for ActionAnimations[12], the rat returns to idle through its
 * animation.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class RatMotor : BaseEnemyMotor
{
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void UpdateAttackNear()
	{
		if (lastState != State)
		{
			DamageValue = 25;
			if (boxCollider != null)
			{
				boxCollider.size = ColliderStateDamageNear;	
			}
		}
		
		if(!isDealDamage)
		{
			// для того, чтобы атака происходила в определённую дистацию
			// и при этом не так сильно изменялось направление вращения
			
			// следует искать угол и синус по точке впереди нас
			
			Vector3 newVector = player.transform.TransformDirection(new Vector3(0.1f, 0, 0));
			
			// Aims at a point 0.1 units off the player along the player's x axis. It then adds 90°
			// of yaw and zeroes pitch and roll, so the rat turns only about y.
			transform.LookAt(player.transform.position - newVector);
			transform.localEulerAngles += new Vector3(0, 90, 0);
			
			transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
		}
		
		// расчёт скорости во время атаки
		Vector3 tempV = new Vector3(MoveVector.x * AttackNearSpeedScale, MoveVector.y, MoveVector.z);
		// Only x is scaled; the top attack below uses half of AttackNearSpeedScale.
		characterController.Move(transform.TransformDirection(tempV) * Time.deltaTime);
		

			if (State != IdleState)
			{
				if( (animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(BaseEnemyAnimation.ActionAnimations[12]))
					&& (animatorController.IsInTransition(0)) )
				{
						// Clearing isDealDamage re-enables aiming in the next near attack; the top
						// attack does not clear it.
						isDealDamage = false;
						enemyAnimation.Idle();
				}
				
			}
		
	}
	
	protected override void UpdateAttackTop()
	{		
		if (lastState != State)
		{
			DamageValue = 25;
			if (boxCollider != null)
			{
				boxCollider.size = ColliderStateDamageNear;	
			}
		}
		
		// расчёт скорости во время атаки
		Vector3 tempV = new Vector3(MoveVector.x * AttackNearSpeedScale * 0.5f, MoveVector.y, MoveVector.z);
		characterController.Move(transform.TransformDirection(tempV) * Time.deltaTime);
		
		
			if (State != IdleState)
			{
				if( (animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(BaseEnemyAnimation.ActionAnimations[12]))
					&& (animatorController.IsInTransition(0)) )
				{
						enemyAnimation.Idle();
				}
			}
		
	}
}
