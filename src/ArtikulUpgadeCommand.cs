/*
 * Sells the next grade upgrade of an artikul. SetArtikul asks the equipment grades for the next
 * grade, charges that grade's money type and amount, and builds the dialog text from the upgrade
 * description. Buy performs the upgrade, logs it with that grade, then deducts the money through
 * the base class.
 */
using System;

public class ArtikulUpgadeCommand : BuyCommand
{
    private int _artikulId;

    /// <summary>
    /// Grade number the purchase will reach, captured when SetArtikul runs and sent with the event.
    /// </summary>
    private int _grade;

    public ArtikulUpgadeCommand(int artikulId, BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
        : base(policy, onBuyOk, onBuyFinish, onBuyUse, onBuyError)
    {
        SetArtikul(artikulId);
    }

    public ArtikulUpgadeCommand(BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
        : base(policy, onBuyOk, onBuyFinish, onBuyUse, onBuyError)
    {
    }

    public void SetArtikul(int artikulId)
    {
        _artikulId = artikulId;

        ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
        if (artikulData == null)
        {
            UnityEngine.Debug.Log(string.Format("Bad artikul to unlock {0}", artikulId));
            return;
        }

        ArtikulGrade grade = player.PlayerEquipmentGrades.GetNextGradeData(artikulId);

        this._grade = grade.grade;

        AddMoney(grade.moneyType, grade.money);

        _policy.title = LocalizationStorage.text(artikulData.title);
        _policy.message = player.PlayerEquipmentGrades.GetArtikulUpgradeDescription(artikulData, grade);
        _policy.icon = artikulData.TexturePath;
    }

    public override int GetArtikul()
    {
        return _artikulId;
    }

    public override BuyResult Buy()
    {
        BuyResult res = checkBuy();
        if (res == BuyResult.BUY_OK)
        {
            // Nothing is charged or logged unless the upgrade call returns true.
            if (player.PlayerEquipmentGrades.UpgradeArtikul(_artikulId))
            {
                int moneyType = 0;
                // Only one money type is added, so the first entry is the whole price.
                int count = this.getMoney(ref moneyType);

                // Logged as one item with no parent artikul.
                OfflineNetworkEventManager.Get.ArtikulBuy(moneyType, count, player.PlayerMoney.Get.HelperPaymentSpendingRealMoney(moneyType, count), _artikulId, 0, 1, _grade);

                base.Buy();
            }
        }

        return res;
    }

    override protected void ShowBuyDialog()
    {
        InfoWindowParameters.upgradeArtikulParameters.buyCommand = this;
        InfoWindow.Show(InfoWindowParameters.upgradeArtikulParameters);
    }
}
