/*
 * Buys house floor upgrades, card upgrades and card unlocks with network confirmation. The static
 * factories build a command, look up the floor or card data and the next grade, and add its single
 * price, returning null when anything is missing. Buy sends the matching request to the house
 * network code along with the command itself, fires the house event, records a user transaction
 * and then runs the base purchase. ReturnMoney adds the price back, and OperationFinishSuccess
 * runs the finish action given to the factory.
 */
using System;
using evbenia;
using System.Collections.Generic;
using UnityEngine;

public class HouseBuyCommand : BuyCommand
{
    private int _floorId;
    private int _cardId;
    /// <summary>
    /// Set only by UnlockCard; it selects the unlock branch over the card upgrade branch in Buy.
    /// </summary>
    private bool _isCardUnlock;

    private HouseFloorData _houseFloorData;
    private HouseCardData _houseCardData;

    private HouseFloorGradeData _houseFloorGradeData;
    private HouseCardGradeData _houseCardGradeData;

    private System.Action _onOperationFinish;

    /// <summary>
    /// Always uses the NetworkBuy policy: no confirmation dialog unless a money type of -1 is owed,
    /// and the bank on missing funds. The factories call it without callbacks.
    /// </summary>
    public HouseBuyCommand(Action<BuyCommand> onBuyOk = null, Action<BuyCommand> onBuyFinish = null, Action<BuyCommand> onBuyUse = null, Action<BuyResult, BuyCommand> onBuyError = null)
        : base(BuyPolicy.NetworkBuy(), onBuyOk, onBuyFinish, onBuyUse, onBuyError)
    {
    }

    static public HouseBuyCommand UpgradeFloor(int floorId, System.Action onOperationFinish = null)
    {
        HouseBuyCommand command = new HouseBuyCommand();

        command._floorId = floorId;

        command._houseFloorData = HouseFloorStorage.Get.GetFloorById(floorId);

        if (command._houseFloorData == null)
        {
            return null;
        }

        command._houseFloorGradeData = player.PlayerHouse.GetNextFloorGradeData(floorId);

        if (command._houseFloorGradeData == null)
        {
            return null;
        }

        command.AddMoney(command._houseFloorGradeData.moneyType, command._houseFloorGradeData.moneyCount);

        command._onOperationFinish = onOperationFinish;

        return command;
    }

    static public HouseBuyCommand UpgradeCard(int cardId, System.Action onOperationFinish = null)
    {
        HouseBuyCommand command = new HouseBuyCommand();

        command._cardId = cardId;
        command._houseCardData = HouseCardStorage.Get.GetCardById(cardId);

        if (command._houseCardData == null)
        {
            return null;
        }

        UserHouseFloorData floorData = UserHouseFloorStorage.Get.GetHouseFloorDataByFloorId(command._houseCardData.floorId);

        if (floorData == null)
        {
            return null;
        }

        command._houseCardGradeData = player.PlayerHouse.GetNextCardGradeData(cardId);

        if (command._houseCardGradeData == null)
        {
            return null;
        }

        // A card grade that needs a higher level than the player has also yields null.
        if (command._houseCardGradeData.needLevel > player.Player.Get.GetUserLevel())
        {
            return null;
        }

        command.AddMoney(command._houseCardGradeData.moneyType, command._houseCardGradeData.moneyCount);

        command._onOperationFinish = onOperationFinish;

        return command;
    }

    static public HouseBuyCommand UnlockCard(int cardId, System.Action onOperationFinish = null)
    {
        HouseBuyCommand command = new HouseBuyCommand();

        command._cardId = cardId;

        command._isCardUnlock = true;

        command._houseCardData = HouseCardStorage.Get.GetCardById(cardId);

        if (command._houseCardData == null)
        {
            return null;
        }

        // The card's floor must exist in the user's house data; the record itself is not used
        // further.
        UserHouseFloorData floorData = UserHouseFloorStorage.Get.GetHouseFloorDataByFloorId(command._houseCardData.floorId);

        if (floorData == null)
        {
            return null;
        }
        
        command.AddMoney(command._houseCardData.unlockPriceType, command._houseCardData.unlockPrice);

        command._onOperationFinish = onOperationFinish;
        
        return command;
    }

    public override BuyResult Buy()
    {
        UserHouseTransaction.TransactionType type = UserHouseTransaction.TransactionType.NONE;
        int localId = 0;
        int lg = 0;

        // Floor takes precedence, so a command with a floor id never reaches the card branches.
        if (_floorId != 0)
        {
            type = UserHouseTransaction.TransactionType.FLOOR;

            localId = this._houseFloorGradeData.floorId;
            lg = this._houseFloorGradeData.grade;

            PlayerHouseNetwork.Get.UpgradeHouseFloor(_houseFloorGradeData, this);

            OfflineNetworkEventManager.Get.FloorUpgrade(_houseFloorGradeData.moneyType, _houseFloorGradeData.moneyCount, player.PlayerMoney.Get.HelperPaymentSpendingRealMoney(_houseFloorGradeData.moneyType, _houseFloorGradeData.moneyCount), localId, _houseFloorGradeData.grade);

            // The event carries floor id and new grade as a pair, for example (3, 2) for floor 3
            // reaching grade 2.
            EventData ev = new EventData(null);
            ev.Data = new KeyValuePair<int, int>(_houseFloorGradeData.floorId, _houseFloorGradeData.grade);
            EventManager.Get.FireEvent((EngineEvent)EventID.HOUSE_FLOOR_UPGRADE, ev);

            EventManager.Get.CommitSyncEvents();
        }
        else if (_cardId != 0)
        {
            if (_isCardUnlock)
            {
                // Unlocks log no offline event and leave lg at 0, yet still fire the card upgrade
                // event below.
                type = UserHouseTransaction.TransactionType.UNLOCK;
				
                localId = this._houseCardData.id;

                PlayerHouseNetwork.Get.UnlockHouseCard(this._houseCardData, this);
            }
            else
            {
                type = UserHouseTransaction.TransactionType.CARD;

                localId = this._houseCardGradeData.cardId;
                lg = this._houseCardGradeData.grade;

                PlayerHouseNetwork.Get.UpgradeHouseCard(this._houseCardGradeData, this);

                OfflineNetworkEventManager.Get.CardUpgrade(_houseCardGradeData.moneyType, _houseCardGradeData.moneyCount, player.PlayerMoney.Get.HelperPaymentSpendingRealMoney(_houseCardGradeData.moneyType, _houseCardGradeData.moneyCount), localId, _houseCardGradeData.grade);
			}

            EventManager.Get.FireEvent((EngineEvent)EventID.HOUSE_CARD_UPGRADE, new EventData(_cardId));

            EventManager.Get.CommitSyncEvents();
        }

        int moneyType = 0;
        int count = 0;

        // Keeps the last entry; every factory adds one money type, so that entry is the whole
        // price.
        foreach (var money in _money)
        {
            moneyType = money.Key;
            count = money.Value;
        }

        Debug.Log(string.Format("Creating transaction of type: {0}, params: {1} {2} {3} {4}", type, localId, lg, moneyType, count));
        // The transaction records type, target id, grade, money type and amount, for example CARD,
        // the card id and its new grade.
        player.PlayerTransactions.CreateTransaction(type, localId, lg, moneyType, count);

        // Money is checked and deducted here, after the request, events and transaction above have
        // already been issued; a shortfall then returns BUY_NO_MONEY with nothing deducted.
        return base.Buy();
    }

    public void ReturnMoney()
    {
        foreach (var money in _money)
        {
            // Adds back each amount the command charged, reversing the deduction made by base.Buy.
            player.PlayerMoney.Get.AddMoneyTyped(money.Key, money.Value, false);
        }
    }

    public void OperationFinishSuccess()
    {
        // The tutorial check runs only when a finish action was given.
        if (_onOperationFinish != null)
        {
            player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_upgrade_home_infowindow_button_tv");

            _onOperationFinish();
        }
    }
}
