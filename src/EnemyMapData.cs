/// <summary>
/// Enemy kinds as stored in MazeObj.enemyType (the EnemiesData.Type of the placed enemy).
/// </summary>
public static class EnemyMapData
{
	public static class EnemyType
	{
		public const int COMMON = (int)EnemyTypes.COMMON;
		public const int BOSS = (int)EnemyTypes.BOSS;
		public const int ELITE = (int)EnemyTypes.ELITE;
		public const int COMPANION = (int)EnemyTypes.COMPANION;
	}
}
