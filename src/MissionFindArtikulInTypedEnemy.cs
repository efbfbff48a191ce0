/*
 * Advances typed-enemy kill progress by chance: each ChangeState call counts only when
 * Random.value does not exceed Probability.
 */
using UnityEngine;

public class MissionFindArtikulInTypedEnemy : MissionKillTypedEnemies 
{
	public MissionFindArtikulInTypedEnemy(int id, int priorityId, int count) : base(id, priorityId, count, MissionType.FIND_OBJECT_IN_TYPED_ENEMY) 
	{
	}
	
	public override void ChangeState()
	{
		if (Probability >= Random.value)
		{
		    base.ChangeState ();
		}
	}
}
