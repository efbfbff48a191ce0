/*
 * Drives the rat's Animator on top of the base class. It drifts an IdleVariant blend between
 * random targets. While ActionAnimations[2] plays, it lifts the box collider by the CurveCollider
 * curve. Each action override sets the State integer, the motor state and a sound.
 */
using UnityEngine;

public class RatAnimation : BaseEnemyAnimation 
{
	private float TimeToChangeIdleVariant;
	private float targetIdleVariant;

	protected override void Start()
	{
		  base.Start();
		  
		  // init first idle variant
		  TimeToChangeIdleVariant = 0.6f + Random.value * 0.6f;
		// Random.Range with int bounds excludes the upper one, so the target is 0, 1 or 2.
		targetIdleVariant = Random.Range(0, 3);
		  animatorController.SetFloat("IdleVariant", targetIdleVariant);
	}
	
	protected override void Update()
	{
		  base.Update();
		  
		  if (isPlayingAnimation(ActionAnimations[2]))
		  {
			  if (boxCollider != null)
			  {
				  // Collider y is 1 plus the animator's CurveCollider value; e.g. 0.4 gives 1.4.
				  boxCollider.transform.localPosition = new Vector3(boxCollider.transform.localPosition.x, 
				                                                              1 + animatorController.GetFloat("CurveCollider"),
				                                                              boxCollider.transform.localPosition.z);	
			  }
		  }
		  
		  TimeToChangeIdleVariant -= Time.deltaTime;
		  // A new target is picked every 0.6–1.2 s. On other frames, the blend closes deltaTime*10
		  // of the gap, about 1/6 at 60 fps.
		  if (TimeToChangeIdleVariant <= 0)
		  {
			  TimeToChangeIdleVariant = 0.6f + Random.value * 0.6f;
			targetIdleVariant =  Random.Range(0, 3);
		  }
		  else
		  {
			  animatorController.SetFloat("IdleVariant", Mathf.Lerp(animatorController.GetFloat("IdleVariant"), targetIdleVariant, Time.deltaTime * 10));
		  }
	}		
	
	public override void Run()
	{ 
		  base.Run();
		  
			animatorController.SetInteger("State", 0);
			animatorController.SetFloat("BlendStrafe", 0.5f);		 
			baseEnemyMotor.State = BaseEnemyMotor.RunState;
	}	
	
	public override void AttackNear()
	{
		 base.AttackNear();

		// Only a running or idle rat starts the attack; in any other state only the base call
		// takes effect.
		if ((baseEnemyMotor.State == BaseEnemyMotor.RunState)
		      || (baseEnemyMotor.State == BaseEnemyMotor.IdleState))	
		  {
			baseEnemyMotor.State = BaseEnemyMotor.AttackNearState;
			animatorController.SetInteger("State", 12);
		  
			audioPointer.Play("AttackNear", -1);
		  }
	}
	
	public override void AttackTop()
	{
		  base.AttackTop();
		  
		  if ((baseEnemyMotor.State == BaseEnemyMotor.RunState)
		      || (baseEnemyMotor.State == BaseEnemyMotor.IdleState))	
		  {
			baseEnemyMotor.State = BaseEnemyMotor.AttackTopState;
			animatorController.SetInteger("State", 2);
			
			audioPointer.Play("AttackJump", -1);
		  }
		  
	}	
	
	public override void Dead()
	{
		  base.Dead();
		  animatorController.SetInteger("DeathType", 0);	
		  animatorController.SetInteger("Life", 0);		 
		  
		  audioPointer.Play("Death", -1);
	}	
	
	public override void Idle()
	{
		  base.Idle();
		  animatorController.SetInteger("State", 3);	
		  if (baseEnemyMotor != null)
		  {
			  baseEnemyMotor.State = BaseEnemyMotor.IdleState;
		  }
	}	
}
