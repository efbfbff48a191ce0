using player;

/// <summary>
/// Shows the help arrows for enemies while it lives.
/// </summary>
public class EnemyHelpArrowOn : Buff
{
	public EnemyHelpArrowOn(float timeLife = 0, BuffType type = BuffType.Level) : base(timeLife, type)
	{
		PlayerLevelInfo.Get.IsShowHelpArrowForEnemy = true;
	}

	protected override void EndEffect()
	{
		PlayerLevelInfo.Get.IsShowHelpArrowForEnemy = false;
	}
}
