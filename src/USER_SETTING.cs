/// <summary>
/// Holds the string keys for user data and game settings as public static fields, so other code can
/// refer to a key by field name instead of repeating the text. The class has no instance members.
/// The groups of fields follow the section comments inside it.
/// </summary>
public sealed class USER_SETTING
{
	/// <summary>
	/// These fields are neither const nor readonly, so assigning one anywhere changes the key that
	/// every later reader of that field gets.
	/// </summary>
	static public string GUI_SLOTS_POSITION = "gsp";

	static public string USER_HASH_PARAMS = "uhp";
	static public string REQUEST_ID       = "rid";
	static public string TIME_STATE_SEND  = "tss";
	static public string TIME_LAST_LEVELUP = "tll";
	/// <summary>
	/// Unlike the short codes above it, this key is the field name in lower case.
	/// </summary>
	static public string CONTENT_GROUP_OVERRIDE_TIME = "content_group_override_time";

	//Settings
	static public string SETTINGS_MUSIC      = "settings_music";
	static public string SETTINGS_SOUND      = "settings_sound";

	static public string SETTINGS_MASK       = "settings_mask";
	static public string SETTINGS_BLOOD      = "settings_blood";
	static public string SETTINGS_SCORE      = "settings_score";

	static public string SETTINGS_FULLSCREEN = "settings_fullscreen";
	static public string SETTINGS_RESOULUTION_WIDTH = "settings_resolution_width";
	static public string SETTINGS_RESOULUTION_HEIGHT = "settings_resolution_height";
	static public string SETTINGS_SOUND_VOLUME = "settings_sound_volume";
	static public string SETTINGS_MUSIC_VOLUME = "settings_music_volume";

	static public string FIRST_VISIT_TIME = "fvt";
	static public string LAST_VISIT_TIME = "lvt";

	static public string TIME_CHEATS_COUNT = "tchc";
	static public string TIME_CHEATS_TIME = "tcht";
	static public string TIME_CHEATS_NEED_SHOW_WND = "tchsw";
	static public string TIME_INTERVAL_SAVE_BACKUP	= "tisb";

	static public string BANK_VERSION = "bank_version";
	static public string IS_FIRST_PAY = "ifp";
	static public string EVENT_UNIQUE_ID = "euid";

	// invasion
	static public string DISABLE_ENEMY_HINTS = "disable_enemy_hints";

	// tutorial
	static public string FIRST_SET_FULL_ENERGY = "first_set_full_energy";
	static public string FIRST_CUT_MAX_GRADE_EQUIPMENT = "first_cut_max_grade_equipment";

	// AUTO BUY COMPLEX
	static public string AUTO_BUY_COMPLEX_BUFF = "AUTO_BUY_COMPLEX_BUFF";
	static public string LAST_GET_HOUSE_PROFIT = "last_get_house_profit";

	// AUTO BUY EAGLE
	static public string FIRST_APPLY_AUTO_BUY_ENEMY_ATTACK = "first_apply_auto_buy_eagle";

	// VALIDATE HOUSE
	static public string PLAYER_HOUSE_TRANSACTION_HASH = "player_house_transaction_hash";
	static public string PLAYER_HOUSE_TUTORIAL_COMPLETE = "player_house_tutorial_complete";
	static public string PLAYER_CACHED_HONOR = "player_cahed_honor";

	// SHIELD
	static public string PLAYER_SHIELD_END = "player_shield_end";
}
