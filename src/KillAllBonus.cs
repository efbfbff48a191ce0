/// <summary>
/// Every enemy and obstacle on the way is destroyed while it lives.
/// </summary>
public class KillAllBonus : Buff
{
	public KillAllBonus(float timeLife = 0, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		PlayerMotor motor = Motor;
		if (motor != null)
		{
			motor.isKillAllMode = true;
		}
	}

	protected override void EndEffect()
	{
		PlayerMotor motor = Motor;
		if (motor != null)
		{
			motor.isKillAllMode = false;
		}
	}
}
