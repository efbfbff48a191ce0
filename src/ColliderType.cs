/// <summary>
/// Collider kinds numbered implicitly from None = 0 up to HouseDamage = 15.
/// </summary>
public enum ColliderType
{
    None = 0,
    Jump_small,
    Jump_middle,
    Jump_big,
    Barrel,
    Niche,
    Corner_Prepare,
    Corner,
    Secret,
    Trick01,
    Trick02,
    Trick03,
    CrossBar,
    CanAttackBarrel,
    ClipUpFromFireHall,
    HouseDamage
}
