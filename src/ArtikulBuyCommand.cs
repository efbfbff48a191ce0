/*
 * Gathers one or more artikuls into a purchase, adding each one's price to the base money totals
 * and writing the dialog text into the policy. Buy checks funds and hands each recorded item to
 * the shield or inventory code. It then reports the purchase to the offline event log and
 * integrations, and lets BuyCommand.Buy deduct the money and fire callbacks.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ArtikulBuyCommand : BuyCommand
{
    public ArtikulBuyCommand(int artikul, int amount, BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
        : base(policy, onBuyOk, onBuyFinish, onBuyUse, onBuyError)
    {
        AddArtikul(artikul, amount);
    }

	public ArtikulBuyCommand (BuyPolicy policy, Action<BuyCommand> onBuyOk, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
		: base(policy, onBuyOk, onBuyFinish, onBuyUse, onBuyError)
	{
	}
	
    /// <summary>
    /// Keyed by the artikul actually granted, which is the pack artikul when one is set; First sums
    /// the listed unit prices and Second sums the amounts granted.
    /// </summary>
    private Dictionary<int, Pair<int, int>> _artikuls = new Dictionary<int, Pair<int, int>>();

    private List<int> keys = new List<int>();

    /// <summary>
    /// Holds only the amount from the most recent AddArtikul call, not a running total.
    /// </summary>
    public int CountItems
    {
        get;
        private set;
    }

    public void AddArtikul(int artikul, int amount)
    {
        ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikul);
        // Unknown ids are logged and skipped, leaving money and policy untouched.
        if (artikulData == null)
        {
            Debug.Log(string.Format("Bad artikul to buy {0}", artikul));
            return;
        }

        this.CountItems = amount;

        // For example, price 10 and amount 3 adds 30 to the total for that price type, before any
        // pack substitution.
        AddMoney(artikulData.priceType, artikulData.price * amount);

        // With a pack defined, say pktArtikulId 500 and pktCnt 5, the entry stored is artikul 500
        // with amount 5, whatever amount was asked for.
        if (artikulData.pktArtikulId != 0 && artikulData.pktCnt != 0)
        {
            if (ArtikulsStorage.Get.artikul(artikulData.pktArtikulId) == null)
            {
                Debug.Log(string.Format("Bad pack artikul to buy {0}", artikulData.pktArtikulId));
                return;
            }

            artikul = artikulData.pktArtikulId;
            amount = artikulData.pktCnt;
        }

        if (!_artikuls.ContainsKey(artikul))
        {
            _artikuls.Add(artikul, new Pair<int, int>(0, 0));
        }

        Pair<int, int> itemData = _artikuls[artikul];

        itemData.First += artikulData.price;
        itemData.Second += amount;

        _artikuls[artikul] = itemData;

        // One distinct entry shows that item's own title, description and icon; two or more switch
        // to generic multi-item texts with no icon.
        if (_artikuls.Count == 1)
        {
            _policy.title = LocalizationStorage.text(artikulData.title);
            _policy.message = LocalizationStorage.text(artikulData.description);
            _policy.icon = artikulData.TexturePath;
        }
        else
        {
            _policy.title = LocalizationStorage.text("buyDialog.buy_many_artikuls");
            _policy.message = LocalizationStorage.text("buyDialog.many_artikuls");
            _policy.icon = string.Empty;
        }
    }

    public override int GetArtikul()
    {
        // Returns -1 when the command holds no items or several.
        if (_artikuls.Count != 1)
        {
            return -1;
        }

        keys.Clear();
        keys.AddRange(_artikuls.Keys);

        return keys[0];
    }

    public override BuyResult Buy()
    {
        BuyResult res = checkBuy();
        if (res == BuyResult.BUY_OK)
        {
            foreach (var i in _artikuls)
            {
                ArtikulData data = ArtikulsStorage.Get.artikul(i.Key);

                if (data != null)
                {
                    int artikul = i.Key;
                    int price = i.Value.First;
                    int amount = i.Value.Second;

                    // Type 35 goes to the shield code at the catalogue price; every other type is
                    // created in the inventory with the stored amount.
                    if (data.typeID == 35)
                    {
                        player.PlayerShields.BuyShield(data.id, data.priceType, data.price);
                    }
                    else
                    {
                        player.PlayerInventory.Get.CreateArtikul(artikul, amount, false);
                    }
                    int parentArtikul = 0;

                    // For amounts above one, the first artikul whose pack is this item is reported
                    // as the parent; otherwise the parent stays 0.
                    if (amount > 1)
                    {
                        // ищем пак
                        List<ArtikulData> parentAr = ArtikulsStorage.Get.artikulsByPacketId(data.id);
                        if (parentAr != null)
                        {
                            parentArtikul = parentAr[0].id;
                        }
                    }

                    OfflineNetworkEventManager.Get.ArtikulBuy(data.priceType, price, player.PlayerMoney.Get.HelperPaymentSpendingRealMoney(data.priceType, price), data.id, parentArtikul, amount, 0);

                    // интегрируем покупку артикулов
                    IntegrationEventBuyItem ev = IntegrationEventBuyItem.Get;
                    ev.setData(LocalizationStorage.text(data.title), artikul, amount, price, data.typeID, data.priceType == 2 ? "real" : "game");
                    IntegrationsManager.Get.SendEvent(IntegrationEventBuyItem.Get);
                }
            }

            // base.Buy checks funds again, deducts every money type and fires the ok or error
            // callback.
            base.Buy();
        }

        return res;
    }

    override protected void ShowBuyDialog()
    {
        InfoWindowParameters.multiBuyingWindowParameters.buyCommand = this;
        InfoWindow.Show(InfoWindowParameters.multiBuyingWindowParameters);
    }
}
