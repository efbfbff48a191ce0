using System.Collections.Generic;

namespace evbenia
{
	public delegate AbstractStorageData ParentFinderDelegate(AbstractStorageData data);

	public delegate List<AbstractStorageData> ParentsFinderDelegate(AbstractStorageData data);

	public delegate void DelegateFieldData(string fieldName, string fieldType);

	/// <summary>
	/// Engine events keep numbers below 1000; game events start at GAME_EVENT.
	/// </summary>
	public enum EngineEvent
	{
		/** Событие триггер. */
		TIMER_UPDATE = 0,

		/** Событие обработки смены экрана */
		SCREEN_SWITCHED = 1,

		/** Событие обработки закртия диалогов  */
		ALL_DIALOG_HIDE = 2,

		// Success connect to FB
		FB_CONNECTED = 3,

		FB_CONNECT_FAILED = 4, // login or fb.init failed
		FB_REQUEST_FAILED = 5, // for some failed request POST, GET, PUT, DELETE with JSon Error

		/**
		 * Область событий с номерами от 1000
		 */
		GAME_EVENT = 1000,

		/**
		 * Game events with the number of the GameEvent that an item or a window fires for them
		 * ((EngineEvent)Item.ReciveEvent).
		 */
		BONUS_TYPE_RECEIVED = 1001,
		BONUS_HEALTH_RECEIVED = 1002,
		BONUS_MANA_RECEIVED = 1003,
		BONUS_RAGE_RECEIVED = 1004,
		BONUS_ENERGY_RECEIVED = 1005,
		LOCATION_UNLOCKED = 1010,
		COLLECTIONS_UPDATE = 1012,
		BONUS_EXPERIENCE_RECEIVED = 1038,
		DISCOUNTS_UPDATED = 1055,
		COLLECTION_CHARGED = 1064,

		/** Other game events: from 1100, in name order. */
		ABILITY_USED = 1100,
		ACTIVATE_TUT_POINT_ON_MAIN_MENU = 1101,
		AddEffect = 1102,
		ADD_ARTIKUL = 1103,
		ADD_ITEM_FOR_RUN = 1104,
		ADD_ITEM_TO_INVENTORY = ARTIFACT_BUY,
		APP_CHANGED_FOCUS = 1106,
		APP_CHANGED_PAUSE_STATUS = 1107,
		APP_QUIT_INITIATE = 1108,
		ARTIFACTS_CHANGED = 1109,
		ARTIFACTS_DROP_ANIMATED = 1110,
		ARTIFACTS_DROP_SCORE = 1111,
		ARTIFACTS_DROP_SCORE_ADD_GREEN = 1112,
		ARTIFACT_BUY = 1113,
		ARTIFACT_USED = 1114,
		BonusTalisman = 1115,
		BONUS_ACQUIRED = 1116,
		BONUS_END = 1117,
		BONUS_INVULNERABILITY_RECEIVED = 1118,
		BUBBLE_MASK_CHANGE = 1119,
		BulletTimeActivated = 1120,
		BUY_SKILL = 1121,
		CHANGE_RUN_DROP = 1122,
		CHANGE_USER_LEVEL_DATA = 1123,
		CHECK_DIALOG = 1124,
		CLICK_ATTACK_BUTTON = 1125,
		COMMON_GAME_EVENT = 1126,
		COMMON_GAME_EVENT_MANA_UPDATE = 1127,
		COMMON_GAME_EVENT_MISSION_INFO_RESET = 1128,
		COMMON_GAME_EVENT_RAGE_UPDATE = 1129,
		COMPLETE_MILESTONE = 1130,
		CUSTOMIZE_CHARACTER_AS_HERO = 1131,
		DISCOUNT_BUY = 1132,
		DISCOUNT_UPDATE = 1133,
		DROP_ARTIKUL = 1134,
		EARNED_RESOURCES = 1135,
		EN_RESISTWINDOW_REFRESH = 1136,
		EQUIPMENT_POCKET_UPDATED = 1137,
		EQUIPMENT_UPDATED = 1138,
		EQUIP_ARTIKUL = 1139,
		EQUIP_ITEM = 1140,
		EV_ON_EQUIPMENT_CHANGED = 1141,
		EV_ON_EQUIPMENT_ITEM_ARTIKUL_SELECTED = 1142,
		EV_ON_EQUIPMENT_ITEM_SELECTED = 1143,
		GAME_COLLECTIONS_PROGRESS_HAS_CHANGED = 1144,
		GROUP_CONENT_STATUS_UPDATE = 1145,
		HERO_SKILL_ADD = 1146,
		HIT_POINT_UPDATE = 1147,
		HOLIDAY_EVENTS_HAS_CHANGED = 1148,
		HOLIDAY_EVENT_SLOTS_UPDATE = 1149,
		HOUSE_INFO_CHANGED = 1150,
		InventoryUpdate = ARTIFACT_BUY,
		INVENTORY_UPDATED = ARTIFACT_BUY,
		LEAVE_RUN = 1153,
		LEVEL_ADD_DROP_CHANGED = 1154,
		LEVEL_ADD_DROP_PLAYER_GET = 1155,
		LEVEL_DROP_ADDITIONAL_ITEMS_EXIST = 1156,
		LEVEL_EXIT = 1157,
		LOCATIONS_UPDATED = 1158,
		LOCATION_LOAD_ERROR = 1159,
		MANA_CHANGE = 1160,
		META_QUEST_RUN_RESULT = 1161,
		MobRageDeactivate = 1162,
		MobRagedeactivateCinematic = 1163,
		MONEY = 1164,
		MONEY_CHANGED = 1165,
		MONEY_EVENT_UPDATED = 1166,
		MONEY_SET = 1167,
		MouseUpTapButton = 1168,
		NEWQUEST_CLOSE_DIALOG = 1169,
		NEWQUEST_LEVEL_DIALOG = 1170,
		NEWQUEST_START_DIALOG = 1171,
		NO_DIALOG_DISCOUNTS = 1172,
		ON_EQUIP_CHANGED = 1173,
		OPEN_DISCOUNT_COMPLETE = 1174,
		PAUSE_CHANGED = 1175,
		PlayerKill = 1176,
		PLAYER_DATA_UPDATE = 1177,
		PLAYER_HOUSE_MAPS_UPDATED = 1178,
		PLAYER_INFO_UPDATED = 1179,
		PLAYER_INVENTORY_CHANGED = 1180,
		PLAYER_LEAVES_LOCATION = 1181,
		PLAYER_LEVEL_UP = 1182,
		PLAYER_MANA_CHANGED = 1183,
		Player_RageChanged = 1184,
		PLAYER_RAGE_CHANGED = 1185,
		PLAYER_STATS_CHANGED = 1186,
		PLAYER_TAP_BUTTON = 1187,
		PLAYER_UPDATE_LEVEL = 1188,
		PLAYER_USED_ABILITY = 1189,
		QUEST_COMPLETE = 1190,
		RageActivation = 1191,
		RageReady = 1192,
		RAGE_ACTIVATE = 1193,
		RAGE_CHANGE = 1194,
		RAGE_DEACTIVATE = 1195,
		RAGE_READY = 1196,
		RANDOM_DIALOG = 1197,
		RemoveEffect = 1198,
		ROLL_QUEST_UPDATE = 1199,
		RUN_PVP_SCORE = 1200,
		RUN_STATE = 1201,
		SELL_ARTIFACT = 1202,
		SET_CHARGED = 1203,
		SKILLS_CHANGED = 1204,
		SKillS_USE = 1205,
		SKIll_USE_END = 1206,
		SOCIAL_NETWORK_CONNECT = 1207,
		STARS_COUNT_CHANGED = 1208,
		STATISTIC_EVENT_SEND = 1209,
		STORY_PROGRESS_UPDATED = 1210,
		TaskMissionFromBDWasCalculated = 1211,
		TRIGGER_COUNT_CHANGE = 1212,
		TUTORIAL_SMH_UPDATE = 1213,
		TUTORIAL_STEP_UPDATE = 1214,
		TUTOR_UPDATE = 1215,
		UI_EQUIPMENT_SELECTED = 1216,
		UI_EQUIPMENT_UPDATED = 1217,
		UNLOCK_ARTIKUL = 1218,
		UNLOCK_LEVELUP_GUI = 1219,
		UPDATE_DECORATION = 1220,
		UPDATE_DYANAMIC_OFFER_EVENT = 1221,
		UPDATE_EQUIPMENT = 1222,
		UPDATE_HOLIDAY_INFO = 1223,
		UPDATE_SCORE = 1224,
		UPGRADE_SKILL_UPDATE = 1225,
		USER_CLOSE_MAIN_MENU = 1226,
		USER_DATA_UPDATED = 1227,
		USER_FLOW_PRODUCT_GOT = PLAYER_INFO_UPDATED,
		USER_FLOW_SKILL_ADD = 1229,
		USER_FLOW_SKILL_CHANGE_MAXIMUM_VALUE = 1230,
		USER_NAME_CHANGED = 1231,
		USER_SET_CHARGED_TO_BUFF = 1232,
	}

	/// <summary>
	/// Rows can be read by column index or by column name.
	/// </summary>
	public interface IDataRow
	{
		object GetValue(int id);
		object this[int id]
		{
			get;
		}

		object this[string key]
		{
			get;
		}

		bool fixedCheating
		{
			get;
			set;
		}
	}

	/// <summary>
	/// ReadFirst starts reading by key and ReadNext continues from there.
	/// </summary>
	public interface IStorageReader
	{
		void Init(string initString);
		IDataRow ReadFirst(StorageKeyParser key);
		IDataRow ReadNext();
	}

	/// <summary>
	/// Writes go between Begin and Commit.
	/// </summary>
	public interface IStorageWriter : IStorageReader
	{
		void Begin();
		void Commit();
		bool SaveObject(StorageKeyParser key, int id, IDataRow values);
		bool RemoveObject(StorageKeyParser key, int id);
		bool Clear(StorageKeyParser key);
	}
}
