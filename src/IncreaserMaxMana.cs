using player;

/// <summary>
/// Raises the maximum mana by Value while it lives.
/// </summary>
public class IncreaserMaxMana : Buff
{
	public int Value { get; private set; }

	public IncreaserMaxMana(float value = 0, float timeLife = 0, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		Value = (int)value;
		PlayerLevelInfo.Get.maxMana += Value;
	}

	protected override void EndEffect()
	{
		PlayerLevelInfo info = PlayerLevelInfo.Get;
		info.maxMana -= Value;
		if (info.currentMana > info.maxMana)
		{
			info.currentMana = info.maxMana;
		}
	}
}
