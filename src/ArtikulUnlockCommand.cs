/*
 * Sells the unlocking of one artikul for its open price. SetArtikul prices the command and fills
 * the dialog from the catalogue entry. Buy unlocks the item through the unlock storage, and only
 * when that succeeds does it deduct money and raise an unlock event.
 */
using System;

public class ArtikulUnlockCommand : BuyCommand
{
    private int _artikul;

    public ArtikulUnlockCommand(int artikul, BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
        : base(policy, onBuyOk, onBuyFinish, onBuyUse, onBuyError)
    {
        SetArtikul(artikul);
    }

    public ArtikulUnlockCommand (BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
        : base(policy, onBuyOk, onBuyFinish, onBuyUse, onBuyError)
    {
    }
    
    public void SetArtikul(int artikul)
    {
        // The id is kept even when the lookup below fails, in which case no price is added and Run
        // reports nothing to buy.
        _artikul = artikul;

        ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikul);
        if (artikulData == null)
        {
            UnityEngine.Debug.Log(string.Format("Bad artikul to unlock {0}", artikul));
            return;
        }

        // The open price is always charged in money type 2, which ArtikulBuyCommand reports as
        // real money.
        AddMoney(2, artikulData.priceOpen);

        _policy.title = LocalizationStorage.text(artikulData.title);
        _policy.message = LocalizationStorage.text(artikulData.description);
        _policy.icon = artikulData.TexturePath;
    }

    public override int GetArtikul()
    {
        return _artikul;
    }

    public override BuyResult Buy()
    {
        BuyResult res = checkBuy();
        if (res == BuyResult.BUY_OK)
        {
            // If the unlock is refused, no money is taken and no callback fires, yet the BUY_OK
            // from the check is still returned.
            if (UserUnlockStorage.Get.UnlockItem(_artikul))
            {
                base.Buy();
                evbenia.EventManager.Get.FireEvent(evbenia.EngineEvent.UNLOCK_ARTIKUL, new evbenia.EventData(_artikul));
                evbenia.EventManager.Get.CommitSyncEvents();
            }
        }

        return res;
    }

    override protected void ShowBuyDialog()
    {
        InfoWindowParameters.unlockItemWindowParameters.buyCommand = this;
        InfoWindowParameters.unlockItemWindowParameters.value1 = _artikul;
        InfoWindow.Show(InfoWindowParameters.unlockItemWindowParameters);
    }
}
