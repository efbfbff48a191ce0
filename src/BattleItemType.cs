/// <summary>
/// Three battle item kinds, numbered 0 to 2 starting with Health.
/// </summary>
public enum BattleItemType
{
    Health = 0,
    Knife,
    Bomb
}
