/// <summary>
/// Enemy difficulty ids (EnemiesData.Difficulty) and the wildcards quest goals use.
/// </summary>
public static class Helper
{
	public enum EnemyDifficult
	{
		Common_Enemy = 1,
		Scary_Enemy = 2,
		Very_Scary_Enemy = 3,
		Boss_Enemy = 4,
		AnyCommonEnemy = 100,
		AnyBossEnemy = 101
	}
}
