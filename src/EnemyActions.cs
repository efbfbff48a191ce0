/// <summary>
/// Indexes of BaseEnemyAnimation.ActionAnimations used by the enemy AI.
/// </summary>
public enum EnemyActions
{
	Run = 0,
	AttackLoop = 1,
	AttackTop = 2,
	Idle = 3
}
