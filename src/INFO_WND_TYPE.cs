using UnityEngine;

/// <summary>
/// Типы окон.
/// </summary>
public static class INFO_WND_TYPE
{
	/// <summary>
	/// Дефолтный.
	/// </summary>
    public const string DEFAULT = "default";

	/// <summary>
	/// Окно покупки.
	/// </summary>
    public const string BUYING = "item_buying";

	/// <summary>
	/// Окно покупки с выбором множественного использования итема.
	/// </summary>
    public const string MULTI_BUYING = "item_multi_buying";

	/// <summary>
	/// Окно для покупки нескольких итемов.
	/// </summary>
    public const string PACK_OF_ITEMS_BUYING = "item_group_buying";

	/// <summary>
	/// Окно "Попасть в Банк".
	/// </summary>
    public const string TO_BANK = "to_bank";

	/// <summary>
	/// Окно "Открыть вещь за реал".
	/// </summary>
    public const string UNLOCK_ITEM = "open_item_for_real";

	/// <summary>
	/// Окно "Снять надетую вещь".
	/// </summary>
    public const string UNWEAR_ITEM = "unwear_item";

	/// <summary>
	/// Окно "Открыть комнату за реал".
	/// </summary>
    public const string UNLOCK_LOCATION_FOR_REAL = "open_room_for_real";

	/// <summary>
	/// Окно "Пользователь читер, профиль заблокирован".
	/// </summary>
    public const string BLOCK_HASH_USER_PARAMS = "block_hash_user_param";

	/// <summary>
	/// Окно "Перезагрузить игру".
	/// </summary>
    public const string RELOAD_GAME = "reload_game";

	/// <summary>
	/// Окно "Обновить игру".
	/// </summary>
    public const string UPDATE_GAME = "update_message";

	/// <summary>
	/// Окно "Блокировка за читерство по времени".
	/// </summary>
    public const string TIME_CHEATING_BLOCK = "time_cheating_block";

	/// <summary>
	/// Окно "Предупреждение за читерство по времени".
	/// </summary>
    public const string TIME_CHEATING_WARNING = "cheater_warning";

	/// <summary>
	/// Окно "Улучшить артикул".
	/// </summary>
    public const string UPGRADE_ARTIKUL = "upgrade_artikul";

	/// <summary>
	/// Окно "Купить трюк на локации".
	/// </summary>
    public const string ROOM_TRICK_BUY = "room_trick_buy";

	/// <summary>
	/// Окно информации об опыте.
	/// </summary>
	public const string INFO_EXP = "show_exp_info";

	/// <summary>
	/// Окно информации о жизни.
	/// </summary>
    public const string INFO_LIFE = "show_live_info";

	/// <summary>
	/// Окно информации о мане.
	/// </summary>
	public const string INFO_MANA = "show_mana_info";
	
	/// <summary>
	/// Окно информации о трюке.
	/// </summary>
    public const string INFO_TRICK = "trick_info";

	/// <summary>
	/// Окно информации о надетом итеме.
	/// </summary>
    public const string INFO_EQUIP_ITEM = "equip_item_info";

	/// <summary>
	/// Окно информации о параметре надетого итема.
	/// </summary>
    public const string INFO_EQUIP_PARAM = "show_equip_param_info";
	
	/// <summary>
	/// Окно информации о вещи при входе на локацию.
	/// </summary>
    public const string INFO_ITEM = "item_info";

	/// <summary>
	/// Окно информации о комплектах.
	/// </summary>
    public const string INFO_SET_ITEM = "set_item_info";

	/// <summary>
	/// Окно "Требования к локации ".
	/// </summary>
    public const string LOCATION_REQ_FIND_OR_BUY = "location_req_find_or_buy";

	/// <summary>
	/// Окно "Эта группа вещей закрыта".
	/// </summary>
    public const string LOCKED_TAB = "locked_tab";

	/// <summary>
	/// Окно "В разработке".
	/// </summary>
    public const string COMING_SOON = "coming_soon";

	/// <summary>
	/// Окно "В пвп магазине в разработке".
	/// </summary>
	public const string PVP_SHOP_COMING_SOON = "coming_soon_pvp_shop";

	/// <summary>
	/// Окно "Использовать итем?".
	/// </summary>
    public const string ITEM_USE = "item_use";

	/// <summary>
	/// Окно  "Купить трюк в комнате за реал" (?).
	/// </summary>
    public const string ROOM_TRICK_BUY_PLAY = "room_trick_buy_play";

	/// <summary>
	/// Окно "Выйти из игры".
	/// </summary>
    public const string EXIT_FROM_APP = "exit_from_app";

	/// <summary>
	/// Окно выхода из забега (по окончании времени).
	/// </summary>
	public const string EXIT_FROM_RUN = "run_pause_exit";

	/// <summary>
	/// Окно о необходимости получения звезд для входа на локацию.
	/// </summary>
    public const string FIND_STARS_FOR_LOCATION = "stars_low_for_entrance";

	/// <summary>
	/// Окно о запросе покупки на рерол квеста.
	/// </summary>
	public const string BUY_REROLL_QUEST_IN_LOCATION = "buy_reroll_quest_in_location";

	/// <summary>
	/// Окно информации о необходимости восполнения маны.
	/// </summary>
    public const string MANA_BUY_OR_FIND = "mana_buy_or_find";

	/// <summary>
	/// Окно информации о необходимости восполнения комнаты.
	/// </summary>
    public const string INFO_SET_NEED_COLLECT = "set_block_info";

	/// <summary>
	/// Окно информации об итеме комнаты.
	/// </summary>
    public const string INFO_HOME_ITEM = "home_item_info";

	/// <summary>
	/// Окно улучшения комнаты.
	/// </summary>
    public const string UPGRADE_HOME = "upgrade_home";

	/// <summary>
	/// Окно информации о защите комнаты.
	/// </summary>
    public const string HOME_INFO_SAFETY = "home_info_safety";

	/// <summary>
	/// Окно информации о размере комнаты.
	/// </summary>
    public const string HOME_INFO_SIZE = "home_info_size";

	/// <summary>
	/// Окно информации о сложности комнаты.
	/// </summary>
    public const string HOME_INFO_DIFFICULTY = "home_info_difficulty";

	/// <summary>
	/// Окно информации о урозе комнаты.
	/// </summary>
    public const string HOME_INFO_DAMAGE = "home_info_damage";

	/// <summary>
	/// Окно информации о прочности комнаты.
	/// </summary>
    public const string HOME_INFO_STRENGTH = "home_info_strength";
	
	/// <summary>
	/// Окно - старая модель устройства с плохой OS.
	/// </summary>
	public const string MODEL_BAD_OS = "info_os8_device";
	
	/// <summary>
	/// Окно - модель устройства старая.
	/// </summary>
	public const string MODEL_NOT_GOOD_ENOUGH = "info_model";
	
	/// <summary>
	/// Окно покупки всех предметов.
	/// </summary>
	public const string ALL_BUYING = "item_all_buying";

	/// <summary>
	/// Окно покупки - нужно больше энергии.
	/// </summary>
	public const string PVP_LOCKED = "need_power";

	/// <summary>
	/// Окно "В разработке".
	/// </summary>
	public const string PVP_COMING_SOON = "coming_soon";
	
	/// <summary>
	/// Окно информации о жизне надетого итема.
	/// </summary>
	public const string EQUIP_HEALTH_INFO = "show_health_info"; 
	
	/// <summary>
	/// Окно информации о защите надетого итема.
	/// </summary>
	public const string EQUIP_PROTECTION_INFO = "show_defence_info";

	/// <summary>
	/// Окно информации о сьедаемой ярости надетого итема.
	/// </summary>
	public const string EQUIP_RAGE_INFO = "show_rage_per_kill_info";
	
	/// <summary>
	/// Окно информации о авторитете.
	/// </summary>
	public const string HONOR_INFO = "show_authority_info";
	
	/// <summary>
	/// Окно информации о звездах.
	/// </summary>
	public const string STARS_INFO = "Show_stars_info";
	
	/// <summary>
	/// Окно информации о читерстве.
	/// </summary>
	public const string SOCIAL_BLOCK = "cheater_user_exlude_pvp";

	/// <summary>
	/// Окно с информацией об ошибке входа в пвп.
	/// </summary>
	public const string ERROR_ENTER_PVP_BY_NETWORK = "error_enter_pvp";
	
	/// <summary>
	/// Окно - информация по игроку о пвп.
	/// </summary>
	public const string INFO_PLAYER_PVP = "info_player_pvp";

	/// <summary>
	/// Окно - информация по дому игрока.
	/// </summary>
	public const string HOME_SAFETY_PVP = "rivals_home_protect";

	/// <summary>
	/// Окно - информация по защите.
	/// </summary>
	public const string STAR_PVP_INFO = "stars_info";

	/// <summary>
	/// Окно - информация о количестве хаты.
	/// </summary>
	public const string GET_MONEY_PVP = "money_get_pvp";
	
	/// <summary>
	/// Окно - информация о количестве авторитета.
	/// </summary>
	public const string GET_AUTHORITY_PVP = "authority_get_pvp";

	/// <summary>
	/// Окно - информация о результате пвп.
	/// </summary>
	public const string GET_SCORE_PVP = "prey_get_pvp";
	
	/// <summary>
	/// Окно - информация о том, что напал.
	/// </summary>
	public const string CANT_START_PVP = "cant_start_pvp";
	
	/// <summary>
	/// Окно - информация о том, что награда уже получена.
	/// </summary>
	public const string REWARD_ALREADY_RECEIVED = "reward_already_received";

	/// <summary>
	/// Окно - информация о том, награда просрочена.
	/// </summary>
	public const string REWARD_EXPIRED = "reward_expired";

	/// <summary>
	/// Окно информации о том, что не подключен инет.
	/// </summary>
	public const string NO_INTERNET = "bad_connect";

	/// <summary>
	/// Окно - нет реквизитов.
	/// </summary>
	public const string FIND_REQUISITS = "need_requisit";
}
