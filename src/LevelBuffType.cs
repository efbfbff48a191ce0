/// <summary>
/// Buff kinds with explicit values 1 to 10. Because none is 0, default(LevelBuffType) matches no
/// named member.
/// </summary>
public enum LevelBuffType
{
    MAGNET = 1,
    EAGLE = 2,
    INCREASER_MAX_HP = 3,
    DECREASER_MAX_PLAYER_SPEED = 4,
    INCREASER_DISTANCE_ADD_SPEED = 5,
    INCREASER_MAX_MANA = 6,
    ADD_ABSORB_DAMAGE = 7,
    SET_RAGE_VALUE = 8,
    ADD_INVULNERABILITY = 9,
    ON_HELP_KILL_NORMAL_MOB = 10
};
