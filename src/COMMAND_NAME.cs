/// <summary>
/// String constants holding command identifiers. Most are lower-case snake_case such as "get_top",
/// and "steamTxnInit" is the one camel-case value. They cover event logs, user info, payments,
/// bank, content-group and ticket data, floors with their upgrades and cards, opponents, the PvP
/// start, finish and log, a top list and a shield purchase. As consts they are compiled into every
/// caller, so editing one means rebuilding those callers.
/// </summary>
public static class COMMAND_NAME
{
	public const string CMD_OFFLINE_EVENT_LOG = "offline_event_log";
	public const string CMD_OFFLINE_UPDATE_USER_INFO = "users_update_info";
	public const string CMD_OFFLINE_PAYMENT_SAVE = "offline_payment_save";
	public const string CMD_OFFLINE_BANK_INFO = "bank_info";
	public const string CMD_OFFLINE_CONTENT_GROUPS_OVERRIDE = "content_group_override_list";
	public const string CMD_OFFLINE_TICKET_LIST = "ticket_list";  
	public const string CMD_OFFLINE_END_LEVEL_STATISTIC = "level_stat_save";
	public const string CMD_OFFLINE_GET_USER_FLOOR = "get_user_floors";
	public const string CMD_OFFLINE_GET_ENEMY_FLOOR = "get_enemy_floors";
	public const string CMD_OFFLINE_COLLECT_FLOOR_MONEY = "collect_money_floor";
	public const string CMD_OFFLINE_UPGRADE_FLOOR = "buy_floor_upgrade";
	public const string CMD_OFFLINE_UPGRADE_CARD = "buy_floor_card_upgrade";
	public const string CMD_OFFLINE_UNLOCK_CARD	= "unlock_floor_card";
	public const string CMD_OFFLINE_GET_OPPONENT = "get_opponent";
	public const string CMD_OFFLINE_GET_PVP_LOG = "pvp_battles_log";
	public const string CMD_OFFLINE_START_PVP = "start_pvp";
	public const string CMD_OFFLINE_FINISH_PVP = "finish_pvp";
	public const string CMD_OFFLINE_CLEAR_PVP_DATA	= "clear_pvp_data";
	public const string CMD_OFFLINE_GET_TOP	= "get_top";
	public const string CMD_OFFLINE_BUY_SHIELD = "buy_shield";
	public const string CMD_OFFLINE_INIT_STEAM_TXN    = "steamTxnInit";
};
