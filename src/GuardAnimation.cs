/*
 * Drives the guard's animator and sounds and moves the motor into the matching state. Each attack
 * call goes ahead only while the motor is running or stopped: it sets the motor's State to the
 * attack code, writes the animator's State integer and plays a sound. Strafes, jumps, rolls and
 * Idle write the animator without that check, and Run also sets the motor back to running. The
 * motor's per-state code calls Run or Idle when an attack animation finishes, which closes the
 * loop.
 */
using UnityEngine;

public class GuardAnimation : BaseEnemyAnimation
{
    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
		base.Update();
        // While the action animation at index 2 plays, the damage box follows the animator's
        // CurveCollider curve, one unit above its parent plus the curve value.
        if (isPlayingAnimation(BaseEnemyAnimation.ActionAnimations[2]) && boxCollider != null)
        {
            boxCollider.transform.localPosition = new Vector3(boxCollider.transform.localPosition.x, 1f + animatorController.GetFloat("CurveCollider"),
                    boxCollider.transform.localPosition.z);
        }
    }

	public override void SlowStrafe(float iStrafe)
	{
		base.SlowStrafe(iStrafe);
		
		// Only while the action animation at index 3 plays does a strafe choose animator state 6
		// for a negative offset and 7 otherwise.
		if(isPlayingAnimation(ActionAnimations[3]))
		{
			if(iStrafe < 0)
			{
				animatorController.SetInteger("State", 6);
			}
			else
			{
				animatorController.SetInteger("State", 7);
			}
		}
	}

    public override void RunStrafe(float iStrafe)
    {
        base.RunStrafe(iStrafe);
        animatorController.SetFloat("BlendStrafe", iStrafe);
    }
	
	public override void Jump()
	{
		base.Jump();
		animatorController.SetInteger("State", 4);
		audioPointer.Play("Jump");
	}
	
	public override void SubRoll()
	{
		base.SubRoll();
		animatorController.SetInteger("State", 5);
	}
	
	public override void Run()
	{
		base.Run();
		animatorController.SetInteger("State", 0);
		// Running resets the strafe blend to its middle value and sets the motor back to run,
		// which ends any attack state.
		animatorController.SetFloat("BlendStrafe", 0.5f);
		baseEnemyMotor.State = BaseEnemyMotor.STATE_RUN;
	}
	
	public override void AttackFake()
	{
		base.AttackFake();
		// Attacks start only from running or stopped, so an attack call made during another attack
		// is ignored.
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_FAKE_ATTACK;
			animatorController.SetInteger("State", 13);
            audioPointer.Play("AttackSimple");
		}
	}
	
	public override void AttackDown()
	{
		base.AttackDown();
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_DOWN_ATTACK;
			animatorController.SetInteger("State", 14);
            audioPointer.Play("AttackSimple");
		}
	}
	
	public override void AttackNear()
	{
		base.AttackNear();
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_ATTACK_NEAR;
			animatorController.SetInteger("State", 12);
			audioPointer.Play("AttackNear");
		}
	}
	
	public override void AttackWide()
	{
		base.AttackWide();
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_ATTACK_WIDE;
			animatorController.SetInteger("State", 1);
			audioPointer.Play("AttackWide");
		}
	}
	
	public override void AttackContrLeft()
	{
		base.AttackContrLeft();
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_CONTR_ATTACK_LEFT;
			animatorController.SetInteger("State", 8);
			audioPointer.Play("AttackSimple");
		}
	}
	
	public override void AttackContrLRight()
	{
		base.AttackContrLRight();
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_CONTR_ATTACK_LRIGHT;
			animatorController.SetInteger("State", 9);
			audioPointer.Play("AttackSimple");
		}
	}
	
	public override void AttackMoveContrLeft()
	{
		base.AttackMoveContrLeft();
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_CONTR_MOVE_ATTACK_LEFT;
			animatorController.SetInteger("State", 10);
			audioPointer.Play("AttackSimple");
		}
	}
	
	public override void AttackMoveContrLRight()
	{
		base.AttackMoveContrLRight();
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_CONTR_MOVE_ATTACK_LRIGHT;
			animatorController.SetInteger("State", 11);
			audioPointer.Play("AttackSimple");
		}
	}
	
	public override void AttackTop()
	{
		base.AttackTop();
		if(baseEnemyMotor.State == BaseEnemyMotor.STATE_RUN || baseEnemyMotor.State == BaseEnemyMotor.STATE_STOP)
		{
			baseEnemyMotor.State = BaseEnemyMotor.STATE_ATTACK_TOP;
			animatorController.SetInteger("State", 2);
			audioPointer.Play("AttackJump");
		}
	}

    public override void Dead()
    {
        base.Dead();
        // Normal or faster time picks death type 0; slowed time picks 1.
        if (Time.timeScale >= 1)
        {
            animatorController.SetInteger("DeathType", 0);
        }
        else
        {
            animatorController.SetInteger("DeathType", 1);
        }
	
		animatorController.SetInteger("Life", 0);	
		audioPointer.Play("Death");
    }

    public override void Idle()
    {
        base.Idle();
		animatorController.SetInteger("State", 3);
    }
}
