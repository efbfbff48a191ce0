using evbenia;
using player;

/// <summary>
/// Goal types start at 1; QUEST_GOAL_MAX is one past the last, so new goals go before it.
/// </summary>
public enum QuestGoalType
{   
	ARTIFACT = 1,
	ARTIFACT_RELATIVE = 2,
	SET_CHARGE = 3,
	SET_CHARGE_RELATIVE = 4,
	FIND_OUT = 5,
	FIND_ARTIKUL = 6,
	KILL_ENEMY = 7,
	SET_TRAP = 8,
	RUNNING_X_METERS = 9,	
	EXECUTE_ABILITY  = 10,
	DESTROY_GAME_OBJECT = 11,
	COLLECT_POINT_OBJECT = 12,
	EXECUTE_CINEMATIC = 13,
	KILL_TYPED_ENEMIES = 14,
	FIND_ARTIKUL_FOR_TYPED_ENEMY = 15,
	SCORE_X_POINTS = 16,
	FIND_QUEST_OBJECT = 17,
	PLAY_DIALOG = 18,
	LOCATION_ML = 19,
	
	QUEST_GOAL_MAX
}
