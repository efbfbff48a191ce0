/*
 * Tracks kills toward a count, with an optional target object id and a required killing ability,
 * and on completion stores the full count as quest progress.
 */
using UnityEngine;

public class MissionKillEnemy : MissionCollectObject
{
    private int _gameObjectId;
    
    /// <summary>
    /// An ability id of 0 lets any ability id pass IsKillAbility.
    /// </summary>
    protected const int KillEnemyAnyCombatAbility = 0;
    protected int NeedKillAbilityId;
	
	public MissionKillEnemy(int id, int priorityId, int count, MissionType type = MissionType.KILL_ENEMIES)
        : base(id, priorityId, count, type)
	{
        _gameObjectId = -1;
        // At -1, IsKillAbility accepts only an abilityId of -1 until SetAbilityIdKill runs.
        NeedKillAbilityId = -1;
	}
	
	public int getGameObjectId()
	{
		return _gameObjectId;
	}
	
	public void setGameObjectId(int id)
	{
        _gameObjectId = id;
	}
	
	public override void complete()
	{
	    base.complete();
		UserQuestStorage.Get.UpdateQuestGoal(_id, _objectCount);
	}

    public void SetAbilityIdKill(int abilityId)
    {
        NeedKillAbilityId = abilityId;
    }

    private bool IsIgnoreAbilityId()
	{
	    if (PlayerMotor.Get == null)
	        return false;
	    PlayerMotor motor = PlayerMotor.Get.GetComponent<PlayerMotor>();
	    if (motor == null)
	        return false;
	    // True only while the player model is Eagle, and false if no motor exists.
	    return motor.ModelView == PlayerMotor.ModelViewType.Eagle;
	}
    
    public  bool IsKillAbility(int abilityId)
    {
        if (NeedKillAbilityId == KillEnemyAnyCombatAbility)
            return true;
        return NeedKillAbilityId == abilityId;
    }
}
