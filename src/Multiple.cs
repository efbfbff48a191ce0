using player;

/// <summary>
/// Multiplies the score gained while it lives.
/// </summary>
public class Multiple : Buff
{
	public float Factor { get; private set; }

	public Multiple(float timeLife = 0, float factor = 1, BuffType type = BuffType.Cooldown) : base(timeLife, type)
	{
		Factor = factor > 0 ? factor : 1;
		PlayerLevelInfo.Get.scoreFactor *= Factor;
	}

	protected override void EndEffect()
	{
		PlayerLevelInfo.Get.scoreFactor /= Factor;
	}
}
