/// <summary>
/// Constants of the bonus waves: the object id of the plain coin.
/// </summary>
public static class UniversalBonusWave
{
	public const int COIN_ID = 1;
}
