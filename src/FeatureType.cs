/// <summary>
/// What the mini shop sells, by the artikul type it is opened with.
/// </summary>
public enum FeatureType
{
	BossGameBuy = ARTIFACT_TYPE.ENERGY,
	FightPvpBuy = ARTIFACT_TYPE.PVP_SHIELD
}
