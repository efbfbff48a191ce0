/*
 * Keeps each currency type's balance in UserMoneyStorage together with moneyPay, the part credited
 * from bank purchases, and logs per-level income and spending. Adds clamp the balance at zero,
 * report the actual change to PlayerMoneyStatistics, and then write the value. SetMoneyTyped fires
 * PLAYER_DATA_UPDATE and MONEY and commits them after each write. PlayerMoneyStatistics keeps one
 * record per level and money type, created on the first change at that level.
 */
using evbenia;
using UnityEngine;


namespace player
{
    public sealed class PlayerMoney
    {
        private static PlayerMoney _instance;

        private PlayerMoney()
        {
        }

        public static PlayerMoney Get
        {
            get
            {
                if (_instance == null)
                    _instance = new PlayerMoney();
                return _instance;
            }
        }

        public int GetMoneyPayTyped(int type)
        {
            UserMoneyData moneyData = UserMoneyStorage.Get.GetMoneyDataByType(type);
            if (moneyData == null)
                return 0;
            return moneyData.moneyPay;
        }

        public int GetGameMoney()
        {
            return GetMoneyTyped((int) PlayerMoneyType.Game);
        }

        public int GetRealMoney()
        {
            return GetMoneyTyped((int) PlayerMoneyType.Real);
        }

        public void AddRealMoney(int value, bool fromBank = false)
        {
            AddMoneyTyped((int) PlayerMoneyType.Real, value, fromBank);
        }

        public void AddGameMoney(int value, bool fromBank = false)
        {
            AddMoneyTyped((int) PlayerMoneyType.Game, value, fromBank);
        }

        /// <summary>
        /// The change is clamped so the balance never goes below zero. For example, a balance of 30
        /// with value -50 gives 0, and statistics record a decrease of 30. Statistics run before
        /// the write, so a new record's first field captures the balance before the change.
        /// </summary>
        public void AddMoneyTyped(int type, int value, bool fromBank = false)
        {
            int currentMoney = GetMoneyTyped(type);
            int newMoneyCount = Mathf.Max(0, currentMoney + value);
            int diffMoney = newMoneyCount - currentMoney;

            PlayerMoneyStatistics.Get.AddMoney(type, diffMoney);
            SetMoneyTyped(type, newMoneyCount, fromBank);
        }

        public int GetMoneyTyped(int type)
        {
            UserMoneyData moneyData = UserMoneyStorage.Get.GetMoneyDataByType(type);
            if (moneyData == null)
                return 0;

            return moneyData.money;
        }

        /// <summary>
        /// Only increases flagged fromBank add to moneyPay. moneyPay is then capped at the new
        /// balance: with 100 held, 80 from the bank and a new value of 50, moneyPay drops to 50.
        /// </summary>
        public void SetMoneyTyped(int type, int value, bool fromBank = false)
        {
            UserMoneyStorage store = UserMoneyStorage.Get;
            UserMoneyData moneyData = store.GetMoneyDataByType(type);
            
            if (moneyData == null)
            {
                moneyData = store.MakeNewObject();
                moneyData.moneyPay = 0;
            }
            int diff = value - moneyData.money;

            if (diff > 0 && fromBank)
                moneyData.moneyPay += diff;

            moneyData.money = value;
            moneyData.moneyType = type;
            moneyData.moneyPay = Mathf.Min(moneyData.moneyPay, moneyData.money);
            store.SaveObject(moneyData);

            EventManager.Get.FireEvent(EngineEvent.PLAYER_DATA_UPDATE);
            EventManager.Get.FireEvent(EngineEvent.MONEY);
            EventManager.Get.CommitSyncEvents();
        }

        /// <summary>
        /// Returns how much of the bank-credited part a purchase uses. With moneyPay 80, balance
        /// 100 and price 50, 50 remains, which is below 80, so 30 is returned. The result is 0 when
        /// the remainder still covers moneyPay.
        /// </summary>
        public int HelperPaymentSpendingRealMoney(int moneyType, int price)
        {
            // need to understand how much money from the bank will be written off
            int moneyPay = GetMoneyPayTyped(moneyType);

            // the amount of money that will remain when buying
            int lastMoney = GetMoneyTyped(moneyType) - price;

            // if the amount of money does not cover payments from the bank, then we subtract the money from the bank
            if (lastMoney < moneyPay)
                return moneyPay - lastMoney;

            return 0;
        }
    }

    // Пример reports
    //"moneyStatistic": [{ //статичтика по деньгам. пополнения, списания
    //"level": 4, //номер уровня, на котором это случилось
    //"moneyType": 2, // вид денег. 1-игровая, 2-реальная
    //"first": 200, //деньги, с которых начали играть
    //"inc": 100, //сколько заработано, 0 при отсутствии
    //"dec": 50, //сколько потрачено, 0 при отсутствии
    //"ctime": 122345, //время появления записи
    public sealed class PlayerMoneyStatistics
    {
        public static PlayerMoneyStatistics _instance;
        
        private PlayerMoneyStatistics()
        {
        }

        public static PlayerMoneyStatistics Get
        {
            get
            {
                if (_instance == null)
                    _instance = new PlayerMoneyStatistics();
                return _instance;
            }
        }
        
        /// <summary>
        /// Records are keyed by the current level and money type. A negative count is added to dec
        /// as a positive amount, and zero or positive counts go to inc.
        /// </summary>
        public void AddMoney(int type, int count)
        {
            int currentLevel = player.Player.Get.GetUserLevel();
            UserStatisticsMoneyStorage store = UserStatisticsMoneyStorage.Get;
            UserStatisticsMoneyData data = store.GetUserMoneyDataByLevel(currentLevel, type);

            if (data == null)
            {
                data = store.MakeNewObject();
                data.level = currentLevel;
                data.moneyType = type;
                data.first = PlayerMoney.Get.GetMoneyTyped(type);
                data.inc = 0;
                data.dec = 0;
                data.ctime = GameInfo.Get.systemTime;
            }

            if (count < 0)
                data.dec -= count;
            else
                data.inc += count;

            store.SaveObject(data);
        }
    }
}
