/// <summary>
/// Quest kinds with explicit values 1 to 11. The default 0 matches no member, so an unset field
/// holds an unnamed value.
/// </summary>
public enum MetaQuestType
{
	FindArtikul       = 1,
	ChargeCollection  = 2,
	PvpWin            = 3,
	PvpRevenge        = 4,
	UpgradeHouse	  = 5,
	BuyCard           = 6,
	CollectItem       = 7,
	CollectItemByCollectSet = 8,
	EnterForTime      = 9,
	ScoreForTime      = 10,
	CompleteLocation  = 11
}
