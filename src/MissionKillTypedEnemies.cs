/// <summary>
/// Limits kill counting to enemies whose difficulty, setting and attack type match stored filters.
/// CheckKillEnemy applies these filters and then the ability check before counting a kill.
/// </summary>
public class MissionKillTypedEnemies : MissionKillEnemy
{
	private int _difficultEnemy;
	private int _settingEnemy;
	private int _typeAttackEnemy;
	
	public MissionKillTypedEnemies(int id, int priorityId, int count, MissionType type = MissionType.KILL_TYPED_ENEMIES) : base(id, priorityId, count, type) {
        _difficultEnemy = -1;
        _settingEnemy = -1;
        _typeAttackEnemy = -1;
	}
	
	public void SetParamsForCheckEnemies(int difficult, int setting, int typeAttack) {
        _difficultEnemy = difficult;
		_settingEnemy = setting;
		_typeAttackEnemy = typeAttack;
	}
	
	public bool IsEnemyCorrespondsParams(int difficult, int setting, int typeAttack) {
		
        // The != 0 guards stop a 0 filter from acting as either wildcard, so a difficulty filter
        // of 0 must match exactly.
        bool anyEnemyDifficult = _difficultEnemy != 0 && _difficultEnemy == (int)Helper.EnemyDifficult.AnyCommonEnemy;
        bool anyBossDifficult = _difficultEnemy != 0 && _difficultEnemy == (int)Helper.EnemyDifficult.AnyBossEnemy;
        // Both bounds must hold, so only common-enemy difficulties are accepted.
        bool isForCommonEnemies = difficult >= (int)Helper.EnemyDifficult.Common_Enemy && difficult <= (int)Helper.EnemyDifficult.Very_Scary_Enemy;
		
		if (anyEnemyDifficult == true && isForCommonEnemies == false)
			return false;
        // An AnyBossEnemy filter passes this check for any enemy difficulty, because neither
        // branch rejects it.
        if (anyEnemyDifficult == false && anyBossDifficult == false && _difficultEnemy != difficult)
            return false;
		
        // 0 turns off the setting and attack-type filters. Any other value must match exactly, so
        // a setting filter of 2 rejects setting 3.
        if (_settingEnemy != 0 && _settingEnemy != setting)
            return false;
		
        if (_typeAttackEnemy != 0 && _typeAttackEnemy != typeAttack)
            return false;
		
        return true;
    }

    public void CheckKillEnemy(int difficult, int setting, int typeAttack, int abilityId)
    {
        if (IsEnemyCorrespondsParams(difficult, setting, typeAttack) == false)
            return;
        
        if (IsKillAbility(abilityId) == false)
            return;
        
        // ChangeState dispatches to overrides, so a subclass such as the chance-based one decides
        // whether this kill counts.
        ChangeState();
    }
}
