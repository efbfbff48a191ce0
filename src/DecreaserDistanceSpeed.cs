/// <summary>
/// Lowers the speed gained with distance by Value while it lives.
/// </summary>
public class DecreaserDistanceSpeed : Buff
{
	public float Value { get; private set; }
	private PlayerMotor _motor;

	public DecreaserDistanceSpeed(float value = 0, float timeLife = 0, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		Value = value;
		_motor = Motor;
		if (_motor != null)
		{
			_motor.SpeedPercentageIncrement -= Value;
		}
	}

	protected override void EndEffect()
	{
		if (_motor != null)
		{
			_motor.SpeedPercentageIncrement += Value;
		}
	}
}
