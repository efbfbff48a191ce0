/// <summary>
/// Changes the run speed by addSpeed while it lives (negative is faster, as speeds are negated).
/// </summary>
public class IncreaserSpeed : Buff
{
	public IncreaserSpeed(float timeLife = 0, float addSpeed = 0, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		speedChangeValue = addSpeed;
	}
}
