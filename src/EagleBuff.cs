using UnityEngine;

/// <summary>
/// The hero flies as the eagle while it lives and turns back into the hero when it ends.
/// </summary>
public class EagleBuff : Buff
{
	public EagleBuff(float timeLife = 0, BuffType type = BuffType.Cooldown, float addSpeed = 0) : base(timeLife, type)
	{
		speedChangeValue = addSpeed;
		PlayerMotor motor = Motor;
		if (motor != null && motor.ModelView != PlayerMotor.ModelViewType.Eagle)
		{
			motor.ModelView = PlayerMotor.ModelViewType.Eagle;
		}
	}

	/// <summary>
	/// Ends the eagle at once, whatever its type.
	/// </summary>
	public void ForceCancel()
	{
		NeedRemove = false;
		Cancel(false);
	}

	protected override void EndEffect()
	{
		PlayerMotor motor = Motor;
		if (motor != null && motor.ModelView == PlayerMotor.ModelViewType.Eagle)
		{
			motor.ModelView = PlayerMotor.ModelViewType.Hero;
		}
	}
}
