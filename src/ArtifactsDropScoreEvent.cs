/// <summary>
/// Describes one dropped reward by element kind, amount and item identifier; Coins and Money share
/// value 2.
/// </summary>
public class ArtifactsDropScoreEvent
{
    public enum ElementType
    {
        Energy = 1,
        Money = 2,
        Experience = 3,
        Item = 4,
        Mana = 5,
        Rage = 6,
        Health = 7,
        Coins = Money
    }

    public ElementType elementType { set; get; }
    public int count { set; get; }
    public int artikulId { set; get; }
}
