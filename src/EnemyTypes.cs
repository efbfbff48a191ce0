/// <summary>
/// Values of EnemiesData.Type, as EnemiesData.ObjectType and EnemyMapData.EnemyType give them;
/// 0 is a level object that is no enemy.
/// </summary>
public enum EnemyTypes
{
	COMMON = 1,
	BOSS = 2,
	ELITE = 3,
	COMPANION = 4
}
