/// <summary>
/// Members are numbered implicitly from 0, so NOT_FOUND is 13 and the default value 0 is FIND_EXIT
/// rather than NOT_FOUND.
/// </summary>
public enum MissionType
{ 
    FIND_EXIT,
    COLLECT_ITEM,
    KILL_ENEMIES,
    RUN_DISTANCE,
    DESTROY_OBJECT,
    EXECUTE_ABILITY,
    COLLECT_POINT_OBJECT,
    EXECUTE_CINEMATIC,
    KILL_TYPED_ENEMIES,
    FIND_OBJECT_IN_TYPED_ENEMY,
    COLLECT_SCORE_POINTS,

	COLLECT_QUEST_OBJECT,
	PLAY_USER_DIALOG,
	
	NOT_FOUND
}
