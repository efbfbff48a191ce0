using player;

/// <summary>
/// Raises the maximum hit points by Value while it lives.
/// </summary>
public class IncreaserMaxHitPoint : Buff
{
	public int Value { get; private set; }

	public IncreaserMaxHitPoint(float value = 0, float timeLife = 0, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		Value = (int)value;
		PlayerLevelInfo.Get.HitPointMax += Value;
	}

	protected override void EndEffect()
	{
		PlayerLevelInfo info = PlayerLevelInfo.Get;
		info.HitPointMax -= Value;
		if (info.HitPoints > info.HitPointMax)
		{
			info.HitPoints = info.HitPointMax;
		}
	}
}
