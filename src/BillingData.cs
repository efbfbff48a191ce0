/*
 * Describes one billing order as a sealed writeable storage record, pairing each property through
 * its attribute with a snake_case storage name. The properties cover order identity, timing,
 * product and price, granted amounts, status and send state, and money and reward counters.
 */
using evbenia;

public sealed class BillingData : AbstractWriteableStorageData
{
    /// <summary>
    /// Every attribute here passes the same false flag and carries its own name string, so keep
    /// that string and the property in step when editing.
    /// </summary>
    [DataStorageMetaInfo("order_id", false)]
    public string orderId { get; set; }

    [DataStorageMetaInfo("order_info", false)]
    public string orderInfo { get; set; }

    [DataStorageMetaInfo("bank_version", false)]
    public int bankVersion { get; set; }

    [DataStorageMetaInfo("player_level", false)]
    public int playerLevel { get; set; }

    /// <summary>
    /// Both times are doubles, with no unit or range checked here.
    /// </summary>
    [DataStorageMetaInfo("order_time", false)]
    public double orderTime { get; set; }

    [DataStorageMetaInfo("process_time", false)]
    public double processTime { get; set; }

    [DataStorageMetaInfo("product_id", false)]
    public string productId { get; set; }

    [DataStorageMetaInfo("currency", false)]
    public string currency { get; set; }

    [DataStorageMetaInfo("price", false)]
    public float price { get; set; }

    [DataStorageMetaInfo("amount_type", false)]
    public int amountType { get; set; }

    [DataStorageMetaInfo("amount", false)]
    public int amount { get; set; }

    [DataStorageMetaInfo("amount_multiplier", false)]
    public float amountMultiplier { get; set; }

    [DataStorageMetaInfo("artikul_id", false)]
    public int artikulId { get; set; }

    [DataStorageMetaInfo("bonus_id", false)]
    public int bonusId { get; set; }

    /// <summary>
    /// Status, send state and reward given are bare integers; nothing here limits their values.
    /// </summary>
    [DataStorageMetaInfo("status", false)]
    public int status { get; set; }

    [DataStorageMetaInfo("send_state", false)]
    public int sendState { get; set; }

    [DataStorageMetaInfo("description", false)]
    public string description { get; set; }

    [DataStorageMetaInfo("game_money", false)]
    public int gameMoney { get; set; }

    [DataStorageMetaInfo("real_money", false)]
    public int realMoney { get; set; }

    [DataStorageMetaInfo("reward_given", false)]
    public int rewardGiven { get; set; }
}
