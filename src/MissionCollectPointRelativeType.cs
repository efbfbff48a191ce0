/// <summary>
/// Values run from None = 0 through AbsHp = 4, set partly explicitly.
/// </summary>
public enum MissionCollectPointRelativeType
{
    None,
    AbsMana,
    Abs,
    AbsRage = 3,
    AbsHp = 4
};
