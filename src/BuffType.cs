/// <summary>
/// Three buff kinds numbered 0 to 2, with Level as the default.
/// </summary>
public enum BuffType
{
    Level = 0,
    Cooldown,
    Distance
};
