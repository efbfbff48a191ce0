/// <summary>
/// What the mini bank offers: the money type and the amount the player lacks.
/// </summary>
public class MiniBankParams
{
	public MoneyType moneyType;

	public int amount;

	public MiniBankParams(MoneyType moneyType, int amount)
	{
		this.moneyType = moneyType;
		this.amount = amount;
	}
}
