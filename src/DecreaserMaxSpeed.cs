/// <summary>
/// Lowers the player's maximum run speed by Value while it lives.
/// </summary>
public class DecreaserMaxSpeed : Buff
{
	public float Value { get; private set; }
	private PlayerMotor _motor;

	public DecreaserMaxSpeed(float value = 0, float timeLife = 0, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		Value = value;
		_motor = Motor;
		if (_motor != null)
		{
			_motor.MaxSpeed -= Value;
		}
	}

	protected override void EndEffect()
	{
		if (_motor != null)
		{
			_motor.MaxSpeed += Value;
		}
	}
}
