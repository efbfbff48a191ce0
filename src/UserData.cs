/*
 * Maps one profile row to properties; each DataStorageMetaInfo attribute names the column that
 * backs its property.
 */
using evbenia;

/// <summary>
/// The player's profile row: level, flags (FLGAS), server ids and name.
/// </summary>
public sealed class UserData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("user_level")] public int userLevel { get; set; }
	[DataStorageMetaInfo("flags")] public int flags { get; set; }
	[DataStorageMetaInfo("user_id")] public int userID { get; set; }
	/// <summary>
	/// Text columns, unlike the numeric user id.
	/// </summary>
	[DataStorageMetaInfo("support_id")] public string supportId { get; set; }
	[DataStorageMetaInfo("user_name")] public string userName { get; set; }
	[DataStorageMetaInfo("fb_id")] public string fbId { get; set; }
	[DataStorageMetaInfo("floor_id")] public int floorID { get; set; }
	[DataStorageMetaInfo("name_change_pvp")] public bool isNameChangeForPvP { get; set; }
	[DataStorageMetaInfo("last_payment_time")] public double lastPaymentTime { get; set; }
}
