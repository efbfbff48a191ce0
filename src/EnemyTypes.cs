/// <summary>
/// Values of EnemiesData.Type, as EnemiesData.ObjectType and EnemyMapData.EnemyType give them.
/// </summary>
public enum EnemyTypes
{
	COMMON = 0,
	BOSS = 1,
	ELITE = 2,
	COMPANION = 3
}
