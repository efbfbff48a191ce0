public enum MetaQuestType
{
	/// <summary>
	/// Starts at 1, so a default value of 0 matches no type.
	/// </summary>
	FindArtikul       = 1,
	ChargeCollection  = 2,
	PvpWin            = 3,
	PvpRevenge        = 4,
	UpgradeHouse	  = 5,
	BuyCard           = 6
}
