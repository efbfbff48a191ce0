/// <summary>
/// События
/// Атомарные, генерируемые игрой
/// </summary>
public enum GameEvent
{
	/// <summary>
	/// The one negative value; real events start at 1000, so -1 can mark a missing event.
	/// </summary>
	DEFAULT_UNUSED				= -1,
	UNUSED_EVENT				= 1000,
	BONUS_RECEIVED				= 1001,
	HEALTH_RECEIVED				= 1002,
	MANA_RECEIVED				= 1003,
	RAGE_RECEIVED				= 1004,
	ENERGY_RECEIVED				= 1005,
	RAGE_UPDATE					= 1006,
	MANA_UPDATE					= 1007,
	HIT_POINTS_UPDATE			= 1008,
	SCORE_UPDATE				= 1009,
	LOCATION_UNLOCKED			= 1010,
	
	LOBBY_IS_SHOWN				= 1011,
	COLLECTIONS_UPDATE			= 1012,
	
	INVENTORY_UPDATE			= 1013,
	EQUIPMENT_UPDATE			= 1014,
	
	ACTION_BTN_CLICKED			= 1015,
	AMULET_UPDATE				= 1016,
	SKILL_UPDATE				= 1017,
	
	LEVEL_UP					= 1018,
	ABILITY_USE					= 1019,
	STOP_ABILITY_EFFECT			= 1020,
	
	RUN_MODE_ITEMS_DROP			= 1021,
	/// <summary>
	/// Values are written out by hand, so a new event needs the next free number, currently 1070,
	/// and existing numbers must never move.
	/// </summary>
	RUN_MODE_WAVE_ELEMENT_RECEIVED = 1022,	
	RUN_MODE_WAVE_ELEMENT_STOPPED = 1023,
	
	UPDATE_CONTENT_GROUP		= 1024,
	EFFECT_DELETED				= 1025,
	USER_QUEST_UPDATE			= 1026,
	USER_QUEST_START			= 1027,
	
	RAGE_IS_READY				= 1028,
	RAGE_STATE_START			= 1029,
	RAGE_STATE_END				= 1030,

	SHOW_CUT_SCENE_GUI_ELEMENT	= 1031,
	HIDE_CUT_SCENE_GUI_ELEMENT	= 1032,
	
	RESET_MISSION_BOX_INFO		= 1033,
	UPDATE_ENTER_MISSION		= 1034,
	MONEY_UPDATE				= 1035,
	UPDATE_TUTOR_STEP			= 1036,
	SEND_NETWORK_EVENTS			= 1037,
	EXPERIENCE_RECEIVED			= 1038,
	UPDATE_TIME_CONTENT_GROUP	= 1039,
	UPDATE_USER_NAME			= 1040,
	LIFE_RECEIVED				= 1041,
	SHOW_ITEM_ON_HERO			= 1042,
	USER_QUEST_FIN				= 1043,
	UPDATE_ENTER_MISSION_RECOMMEND = 1044,

	/// <summary>
	/// The Vector2 carried as the event parameter picks which dialog to show.
	/// </summary>
	CHECK_DIALOGS_TO_SHOW		= 1045, // ищет диалоговое окно для показа исходя из Vector2 значения параметов события

	EQUIPMENT_UPGRADED			= 1046, // улучшение вещей (в бункере)
	
	ON_APPLICATION_FOCUS		= 1047,
	ON_APPLICATION_PAUSE		= 1048,
	ON_APPLICATION_QUIT			= 1049,
	
	ARTIKUL_USED				= 1050,
	
	NEED_SEND_PING_COMMAND		= 1051,
	CHECK_DROP_TO_SHOW			= 1052,

	/// <summary>
	/// The name is spelled INTERGATION; every handler refers to it under that spelling.
	/// </summary>
	INTERGATION_UPDATE_EVENT	= 1053,	//GI-Center integration

	SET_USER_SETTING			= 1054, // изменения настроек пользователя

	DISCOUNTS_UPDATED			= 1055,
	CHECK_DISCOUNT_TO_SHOW		= 1056,

	UPDATED_HOME_DATA			= 1057, // данные хаты обновлены, актуальны
	CHECK_HOUSE_PROFIT			= 1058, // проверка есть ли входящий прибыток

	RESET_ADDITION_DROP_ITEM	= 1059, // очистить аддишн айтем
	ADDITIONAL_DROP_ITEM_UPDATE = 1060, // update в AdditionalDropData

	UPDATE_HOLIDAY_EVENT_STATE	= 1061, // обновление состояния ивента
	UPDATE_META_QUEST_STATE		= 1062, // обновление состояния мета-квеста

	DIALOG_HIDE					= 1063, // окно закрыто

	/// <summary>
	/// A fully charged collection also triggers the discount display.
	/// </summary>
	COLLECTION_CHARGED			= 1064, // полная зарядка коллекции - Show Discount Working (SDW)

	PVP_RUN_FINISHED			= 1065,
	PVP_HOUSE_UPGRADED			= 1066,
	PVP_CARD_UPGRADED			= 1067,

	EQUIP_HERO_UPDATE_VIEW		= 1068, // вещи в слоте надеты
	
	/// <summary>
	/// The highest value in use; a new event takes 1070.
	/// </summary>
	SHOW_DISCOUNT_ITEM_ON_HERO	= 1069, // показать дискаунт вещи на персонаже
};
