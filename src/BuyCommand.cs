/*
 * Base purchase flow shared by the buy commands: money owed is accumulated per money type, and Run
 * then shows a confirmation dialog, stops on missing funds, or buys at once. Buy deducts each type
 * from the player and routes the outcome to the ok, finish or error callback. Subclasses override
 * Buy to grant their goods before calling it, and override ShowBuyDialog and GetArtikul.
 */
using System.Collections.Generic;
using System;

public class BuyCommand
{
    protected BuyPolicy _policy;

    // amount money by type
    protected Dictionary<int, int> _money = new Dictionary<int, int>();

    private Action<BuyResult, BuyCommand> _onBuyErrorCallback;

    private Action<BuyCommand> _onBuyOkCallback;

    private Action<BuyCommand> _onBuyFinishCallback;

    /// <summary>
    /// Reused buffer for picking the first key out of the money dictionary.
    /// </summary>
    private List<int> _tmpMoneyType = new List<int>();

    public BuyCommand(int moneyType, int amount, BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
    {
        _policy = policy;
        _onBuyOkCallback = onBuyOk;
        _onBuyFinishCallback = onBuyFinish;
        _onBuyErrorCallback = onBuyError;

        AddMoney(moneyType, amount);
    }

    public BuyCommand(BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
    {
        _policy = policy;
        _onBuyOkCallback = onBuyOk;
        _onBuyFinishCallback = onBuyFinish;
        _onBuyErrorCallback = onBuyError;
    }

    public BuyPolicy policy
	{
		get { return _policy; }
	}

    /// <summary>
    /// Amounts add up per type: AddMoney(1, 10) then AddMoney(1, 5) leaves 15 owed in type 1.
    /// </summary>
    public void AddMoney(int type, int amount)
    {
        if (!_money.ContainsKey(type))
        {
            _money.Add(type, 0);
        }

        _money[type] += amount;
    }

    public int getMoney(ref int moneyType)
    {
        // With no money recorded the result is 0 and moneyType keeps the caller's value.
        if (_money.Count == 0)
        {
            return 0;
        }

        _tmpMoneyType.Clear();
        _tmpMoneyType.AddRange(_money.Keys);

        moneyType = _tmpMoneyType[0];
        return _money[moneyType];
    }

    public BuyResult Run()
    {
        // The first run only opens the dialog and switches the policy to the bank action, so a
        // later Run goes on to the checks below. Because policies are shared instances, the switch
        // lasts until that policy's factory is called again.
        if (_policy.noMoneyAction == BuyAction.SHOW_BUY_WINDOW_FIRST)
        {
            this.ShowBuyDialog();
            _policy.noMoneyAction = BuyAction.SHOW_BANK;
            return BuyResult.BUY_DIALOG_SHOWN;
        }

        bool showConfirmBuy = false;

        if (_money.Count == 0)
        {
            // An empty purchase fires the error callback with BUY_NOTHING_TO_BUY and then the
            // finish callback.
            Finish(BuyResult.BUY_NOTHING_TO_BUY);
            return BuyResult.BUY_NOTHING_TO_BUY;
        }

        BuyResult result = checkBuy();

        if (result != BuyResult.BUY_OK)
        {
            // Missing funds return without any callback; checkBuy has already shown a message or
            // the bank if the policy asks for it.
            return result;
        }

        foreach (var i in _money)
        {
            // Confirmation type 0 confirms for any money type; any other value confirms only when
            // a money type with that key is owed.
            if (_policy.showConfirmMoneyType == 0 || i.Key == _policy.showConfirmMoneyType)
            {
                showConfirmBuy = true;
            }
        }

        if (showConfirmBuy)
        {
            this.ShowBuyDialog();

            return BuyResult.BUY_DIALOG_SHOWN;
        }

        return Buy();
    }

    public virtual BuyResult Buy()
    {
        BuyResult result = checkBuy();

        if (result == BuyResult.BUY_OK)
        {
            foreach (var i in _money)
            {
                player.PlayerMoney.Get.AddMoneyTyped(i.Key, -i.Value, false);
            }
            AudioManager.Play("InterfaceAudioBuySound");
        }

        onBuyResult(result);

        return result;
    }

    public virtual void Finish(BuyResult result)
    {
        onBuyResult(result);
        onBuyResult(BuyResult.BUY_FINISH);
    }

    protected BuyResult checkBuy()
    {
        foreach (var i in _money)
        {
            // Stops at the first money type the player cannot cover.
            if (player.PlayerMoney.Get.GetMoneyTyped(i.Key) < i.Value)
            {
                if (_policy.noMoneyAction == BuyAction.SHOW_MESSSAGE)
                {
                    InfoWindow.Show("No money!!", string.Format("Not enought money {0} vs {1}", player.PlayerMoney.Get.GetMoneyTyped(i.Key), i.Value));
                }

                if (_policy.noMoneyAction == BuyAction.SHOW_BANK)
                {
                    BillingStorage.Get.ShowMiniBankWindow(new MiniBankParams((MoneyType)i.Key, i.Value));
                }

                return BuyResult.BUY_NO_MONEY;
            }
        }

        return BuyResult.BUY_OK;
    }

    protected virtual void onBuyResult(BuyResult result)
    {
        if (result == BuyResult.BUY_OK)
        {
            if (_onBuyOkCallback != null)
            {
                _onBuyOkCallback(this);
            }
        }
        else if (result == BuyResult.BUY_FINISH)
        {
            if (_onBuyFinishCallback != null)
            {
                _onBuyFinishCallback(this);
            }
        }
        else
        {
            if (_onBuyErrorCallback != null)
            {
                _onBuyErrorCallback(result, this);
            }
        }
    }

    virtual protected void ShowBuyDialog()
    {

    }

    virtual public int GetArtikul()
    {
        return 0;
    }
}
