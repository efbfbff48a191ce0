/*
 * Carries the settings an InfoWindow is opened with: a window code, an optional title and
 * description, two integers, two callbacks taking an object, a buy command and a flag. Each
 * constructor sets wndCode and a chosen subset of the other fields, leaving the rest at their C#
 * defaults. The class also exposes shared static instances built with the parameterless or
 * single-string constructor, so each carries only a code, with nulls, zeros and false elsewhere.
 */
using System;

/// <summary>
/// Holds all additional parameters for InfoWindow.
/// </summary>
public class InfoWindowParameters
{
    /// <summary>
    /// Code naming the window variant; the parameterless and title/description constructors set it
    /// to "default".
    /// </summary>
    public string wndCode;
    public string title;
    public string description;
    /// <summary>
    /// HomeItemInfoWindowController passes value1 to HouseCardStorage.Get.GetCardById as the house
    /// card id, so for that window it has to identify a card.
    /// </summary>
    public int value1;
    public int value2;
    public Action<object> callBack;
    public Action<object> cancelCallBack;
    /// <summary>
    /// Typed as the base BuyCommand; BuyAllArtikulWindowController casts it to ArtikulBuyCommand
    /// and fills nothing when the cast fails.
    /// </summary>
    public BuyCommand buyCommand;
    public bool isNeedCancelCallbackOnHide;

    /// <summary>
    /// new InfoWindowParameters() gives wndCode "default", null title, description, callbacks and
    /// buyCommand, value1 = value2 = 0, and false for the flag.
    /// </summary>
    public InfoWindowParameters()
    {
        wndCode = "default";
    }

    /// <summary>
    /// Stores wndCode as passed, null included, and leaves every other field at its default.
    /// </summary>
    public InfoWindowParameters(string wndCode)
    {
        this.wndCode = wndCode;
    }

    /// <summary>
    /// Title, description, callbacks and buyCommand stay null here; only the code and the two
    /// integers are set.
    /// </summary>
    public InfoWindowParameters(string wndCode, int value1, int value2)
    {
        this.value1 = value1;
        this.value2 = value2;
        this.wndCode = wndCode;
    }

    /// <summary>
    /// With two string arguments, overload resolution picks this constructor rather than the
    /// wndCode one, so new InfoWindowParameters("a", "b") sets title "a", description "b" and
    /// wndCode "default".
    /// </summary>
    public InfoWindowParameters(string title, string description)
    {
        wndCode = "default";
        this.title = title;
        this.description = description;
    }

	/// <summary>
	/// Holds the same values as a fresh parameterless instance, but one object is shared by all
	/// callers.
	/// </summary>
	public static readonly InfoWindowParameters infoWindowsDefaultParameters = new InfoWindowParameters();

	/// <summary>
	/// static readonly fixes only the reference; the fields of these shared instances stay
	/// writable. A callBack, buyCommand or value assigned to one therefore stays on it for every
	/// later user of that same instance.
	/// </summary>
	public static readonly InfoWindowParameters toBankWindowParameters = new InfoWindowParameters("to_bank");
	public static readonly InfoWindowParameters multiBuyingWindowParameters = new InfoWindowParameters("item_multi_buying");
	public static readonly InfoWindowParameters buyingPackOfItemsWindowParameters = new InfoWindowParameters("item_group_buying");
	public static readonly InfoWindowParameters unlockItemWindowParameters = new InfoWindowParameters("open_item_for_real");
	public static readonly InfoWindowParameters unwearItemWindowParameters = new InfoWindowParameters("unwear_item");
	public static readonly InfoWindowParameters unlockLocationForRealParameters = new InfoWindowParameters("open_room_for_real"); 
    public static readonly InfoWindowParameters blockHashUserParameters = new InfoWindowParameters("block_hash_user_param"); 
    public static readonly InfoWindowParameters reloadGameParameters = new InfoWindowParameters("reload_game");
    public static readonly InfoWindowParameters updateGameParameters = new InfoWindowParameters("update_message");
    public static readonly InfoWindowParameters timeCheatBlockParameters = new InfoWindowParameters("time_cheating_block");
    public static readonly InfoWindowParameters timeCheatWarningParameters = new InfoWindowParameters("cheater_warning");
    public static readonly InfoWindowParameters upgradeArtikulParameters = new InfoWindowParameters("upgrade_artikul");
    public static readonly InfoWindowParameters roomTrickBuyParameters = new InfoWindowParameters("room_trick_buy");    
    public static readonly InfoWindowParameters trickItemInfoParamaters = new InfoWindowParameters("trick_info");
	public static readonly InfoWindowParameters itemInfoParamaters = new InfoWindowParameters("item_info");

	public static readonly InfoWindowParameters setItemInfoParamaters = new InfoWindowParameters("set_item_info");
	public static readonly InfoWindowParameters useItemParameters = new InfoWindowParameters("item_use");
	public static readonly InfoWindowParameters equipItemParameters = new InfoWindowParameters("equip_item_info");

	public static readonly InfoWindowParameters locationReqFindOrBuyParameters = new InfoWindowParameters("location_req_find_or_buy");
	public static readonly InfoWindowParameters roomTrickBuyPlayParameters = new InfoWindowParameters("room_trick_buy_play");
    public static readonly InfoWindowParameters exitFromApp = new InfoWindowParameters("exit_from_app");
    public static readonly InfoWindowParameters exitFromRun = new InfoWindowParameters("run_pause_exit");
    public static readonly InfoWindowParameters FindStarsInLocation = new InfoWindowParameters("stars_low_for_entrance");
    public static readonly InfoWindowParameters BuyRerollQuestInLocation = new InfoWindowParameters("buy_reroll_quest_in_location");
	public static readonly InfoWindowParameters manaBuyOrFindParameters = new InfoWindowParameters("mana_buy_or_find");
    public static readonly InfoWindowParameters setNeedCollectParameters = new InfoWindowParameters("set_block_info");
    public static readonly InfoWindowParameters homeItemParameters = new InfoWindowParameters("home_item_info");
    public static readonly InfoWindowParameters homeUpgradeParameters = new InfoWindowParameters("upgrade_home");
    public static readonly InfoWindowParameters modelNotGoodParameters = new InfoWindowParameters("info_model");
    public static readonly InfoWindowParameters allBuyingWindowParameters = new InfoWindowParameters("item_all_buying");

	/// <summary>
	/// Like every preset here, it differs from the others only by the code string passed to the
	/// constructor.
	/// </summary>
	public static readonly InfoWindowParameters pvpLockedWindowParameters = new InfoWindowParameters("need_power");

    public static readonly InfoWindowParameters equipHealthInfoParameters = new InfoWindowParameters("show_health_info");
    public static readonly InfoWindowParameters equipProtectionInfoParameters = new InfoWindowParameters("show_defence_info");
    public static readonly InfoWindowParameters equipRageInfoParameters = new InfoWindowParameters("show_rage_per_kill_info");


    /// <summary>
    /// PvP-related presets; each sets nothing beyond its wndCode.
    /// </summary>
    public static readonly InfoWindowParameters infoWindowsErrorEnterPvP =  new InfoWindowParameters("error_enter_pvp");
    public static readonly InfoWindowParameters infoWindowsPlayerPvP = new InfoWindowParameters("info_player_pvp");
    public static readonly InfoWindowParameters infoWindowsHomeSafety = new InfoWindowParameters("rivals_home_protect");
    public static readonly InfoWindowParameters infoWindowsStarPvP = new InfoWindowParameters("stars_info");
    public static readonly InfoWindowParameters infoWindowsGetMoneyPvP = new InfoWindowParameters("money_get_pvp");

    public static readonly InfoWindowParameters infoWindowsGetAuthorityPvP = new InfoWindowParameters("authority_get_pvp");
    public static readonly InfoWindowParameters infoWindowsGetScorePvP = new InfoWindowParameters("prey_get_pvp");
    public static readonly InfoWindowParameters infoWindowsCantStartPvP = new InfoWindowParameters("cant_start_pvp");

    /// <summary>
    /// Reward-status presets; as elsewhere in this class, all other fields stay at their defaults.
    /// </summary>
    public static readonly InfoWindowParameters infoWindowsRewardAlreadyReceived = new InfoWindowParameters("reward_already_received");
    public static readonly InfoWindowParameters infoWindowsRewardExpired = new InfoWindowParameters("reward_expired");

    public static readonly InfoWindowParameters infoWindowsNoInternet = new InfoWindowParameters("bad_connect");
    public static readonly InfoWindowParameters infoWindowFindRequisit = new InfoWindowParameters("need_requisit");
}
