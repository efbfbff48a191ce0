/*
 * Shared game definitions: enums for damage, player, view, visibility, slot, payment, store and
 * tween states, string keys for skills and user data tables, int result and achievement codes, and
 * small parameter structs. None of these types holds logic; they only name values. Several enums
 * have aliases or start above zero, which changes what a default value means and which cases a
 * switch can list.
 */
using UnityEngine;
using evbenia;
using player;

/// <summary>
/// Count is three, one past Arrow, so it equals the number of damage kinds listed before it.
/// </summary>
public enum PlayerDamageType
{
		Sword = 0,
		Bomb = 1,
		Arrow = 2,
		Count = 3
}

/// <summary>
/// Implicit numbering after Run gives Turning one, CrossBar two, Pitfall three, DamageWithFall four
/// and Dead five.
/// </summary>
public enum PlayerState
{
		Run = 0,
		Turning,
		CrossBar,
		Pitfall,
		DamageWithFall,
		Dead,
		/// <summary>
		/// Aliases add no states: Default and PlayerState_Running are zero like Run, and Idle is
		/// two like CrossBar, so a switch cannot list an alias beside its target.
		/// </summary>
		Default = Run,
		Idle = CrossBar,
		PlayerState_Running = Run
}


/// <summary>
/// Values are explicit, zero through four, so the default zero is Invulnerability.
/// </summary>
public enum PlayerMatSetType
{
	
	Invulnerability = 0,
	RageReady = 1,
	RageAfterUse = 2,
	HeroShadow = 3,
	ShadowDance = 4
}

/// <summary>
/// Run is zero and the rest count up implicitly, ending with AttackWide at four.
/// </summary>
public enum PersecutorEventType
{
	Run = 0,
	Strafe,
	Jump,
	SubRoll,
	AttackWide
}

/// <summary>
/// A mutable struct, so assigning it copies all four fields and changing the copy leaves the source
/// untouched.
/// </summary>
public struct PlayerParamsStruct
{
	public float StrafeDelta;
	public float StrafeSpeed;
	public int AnimationNum;
	public bool StrafeCamera;
}

/// <summary>
/// Bundles an ability id, an integer Weigth, its RoomAbilitiesData and the isUserAbility flag in
/// one copyable value.
/// </summary>
public struct RandomAbilityStruct
{
	public int AbilityId;
	public int Weigth;
	public RoomAbilitiesData RoomAbilitiesData;
	public bool isUserAbility;
}

/// <summary>
/// Explicit values zero to eight; Start is the default zero.
/// </summary>
public enum ViewState
{
	Start = 0,
	Normal = 1,
	Side = 2,
	Cinematic = 3,
	Death = 4,
	CrossBar = 5,
	Eagle = 6,
	Finish = 7,
	Rage = 8
}

/// <summary>
/// Dynamic is zero, so an unset Visibility reads as Dynamic, not None, which is three.
/// </summary>
public enum Visibility
{
	Dynamic = 0,
	Static = 1,
	Always = 2,
	None = 3
}

/// <summary>
/// Skill keys as string constants; const members of a struct are static, so no instance is needed
/// to read them.
/// </summary>
public struct SKILLS
{
	/// <summary>
	/// Parentheses around each literal have no effect; the constant is the plain string, like the
	/// unparenthesized house keys at the end.
	/// </summary>
	public const string STAR_MAX = ("STAR_MAX");
	public const string ENERGY = ("ENERGY");

	public const string ENERGY_MAX = ("ENERGY_MAX");
	public const string ENERGY_RESTORE_T = ("ENERGY_RESTORE_T");
	public const string ENERGY_UPTIME = ("ENERGY_UPTIME");
	public const string ENERGY_RESTORE_T_MODP = ("ENERGY_RESTORE_T_MODP");
	public const string ENERGY_RESTORE_T_MOD = ("ENERGY_RESTORE_T_MOD");
	public const string DROP_CHANCE = ("DROP_CHANCE");
	public const string EXP = ("EXP");
	public const string MAX_HIT_POINTS = ("MAX_HIT_POINTS");
	public const string HIT_POINTS = ("HIT_POINTS");

	public const string MANA_MAX = ("MANA_MAX");


	public const string ABILITY = ("ABILITY");

	public const string SCORE = ("SCORE");
	public const string ABILITY_MANA = ("ABILITY_MANA");
	public const string ABILITY_HP = ("ABILITY_HP");
	public const string ABILITY_RAGE = ("ABILITY_RAGE");

	//survival mode
	public const string RAGE = ("RAGE");
	/// <summary>
	/// Value is MAX_RAGE, not RAGE_MAX, while MANA_MAX keeps its own order, so the string must be
	/// used as written.
	/// </summary>
	public const string RAGE_MAX = ("MAX_RAGE");
	public const string MANA = ("MANA");
	public const string CURRENT_STAR = ("CURRENT_STAR");
	public const string EQUIP_ITEM_GRADE = ("EQUIP_ITEM_GRADE");

	public const string HIT_POINTS_ADD = ("HIT_POINTS_ADD"); //Допольнительное ХП - приходит отдельным скилом

	public const string MANA_ADD = ("MANA_ADD"); //Дополнительная мана - приходит отдельным скилом
	public const string RAGE_ADD = ("RAGE_ADD"); // Дополнительный рейдж - приходит отдельным скилом
	public const string MANA_CURRENT = ("MANA_CURRENT"); 
	public const string RAGE_CURRENT = ("RAGE_CURRENT"); 
	
	/// <summary>
	/// Rage_damage is the only mixed-case value here; every other key value is upper case.
	/// </summary>
	public const string RAGE_ON_KILL = ("Rage_damage"); //Получить рейдж за убийство

	/// <summary>
	/// One chance key plus four resistance keys for physics, fire, ice and poison.
	/// </summary>
	public const string RESISTANCE_CHANCE = ("RESISTANCE_CHANCE");
	public const string RESISTANCE_PHYSICS = ("RESISTANCE_PHYSICS");
	public const string RESISTANCE_FIRE = ("RESISTANCE_FIRE");
	public const string RESISTANCE_ICE = ("RESISTANCE_ICE");
	public const string RESISTANCE_POISON = ("RESISTANCE_POISON");

	/// <summary>
	/// Duration keys, one per effect, each value equal to its constant name.
	/// </summary>
	public const string DURATION_EAGLE = ("DURATION_EAGLE");
	public const string DURATION_INVULNERABILITY = ("DURATION_INVULNERABILITY");
	public const string DURATION_MAGNET = ("DURATION_MAGNET");
	public const string DURATION_SHIELD = ("DURATION_SHIELD");
	public const string DURATION_DREAM_SOUL = ("DURATION_DREAM_SOUL");
	public const string DURATION_SHADOW_DANCE = ("DURATION_SHADOW_DANCE");
	public const string ADD_TO_SPEED = ("ADD_TO_SPEED");

	public const string SPEED_MAGNET = ("SPEED_MAGNET");
	public const string RADIUS_MAGNET = ("RADIUS_MAGNET");
	public const string ABSORB_DAMAGE = ("ABSORB_DAMAGE");

	public const string DEC_MAX_SPEED = ("DEC_MAX_SPEED");
	public const string DEC_LEVEL_INC_SPEED = ("DEC_LEVEL_INC_SPEED");

	public const string INC_MAX_HP = ("INC_MAX_HP");
	public const string INC_MAX_MANA = ("INC_MAX_MANA");
	public const string INC_RAGE = ("INC_RAGE");

	public const string SKILL_BANK_MULTP = ("SKILL_BANK_MULTP");
	public const string MODIFIER_GOLD = ("MODIFIER_GOLD");
	public const string MODIFIER_EXP = ("MODIFIER_EXP");
	public const string MODIFIER_MANA = ("MODIFIER_MANA");

	public const string WEAPON_POWER = ("WEAPON_POWER");
	public const string INVULNERABILITY_WORK_DISTANCE = ("INVULNERABILITY_WORK_DISTANCE");
	public const string INVULNERABILITY_ON_EFFECT = ("INVULNERABILITY_ON_EFFECT");

	public const string ENEMY_HELP_ARROW_ON = ("ENEMY_HELP_ARROW_ON");
	public const string EAGLE_WORK_DISTANCE = ("EAGLE_WORK_DISTANCE");

	// PVP params
	public const string PVP_LEVEL_LENGHT = ("PVP_LEVEL_LENGHT");
	/// <summary>
	/// PVP keys keep the PVP_ prefix in their values, and the LENGHT and PERSEQUTOR spellings are
	/// part of the stored strings.
	/// </summary>
	public const string PVP_DIFFICULT = ("PVP_DIFFICULT");

	public const string PVP_RUNNER_LEVEL = ("PVP_RUNNER_LEVEL"); //Опыт пробежки 

	public const string PVP_PLAYER_SPEED_START = ("PVP_PLAYER_SPEED_START");
	public const string PVP_PLAYER_SPEED_MAX = ("PVP_PLAYER_SPEED_MAX");
	public const string PVP_PLAYER_SPEED_INCREMENT = ("PVP_PLAYER_SPEED_INCREMENT");
	public const string PVP_PLAYER_SPEED_INCREMENT_DISTANCE = ("PVP_PLAYER_SPEED_INCREMENT_DISTANCE");

	public const string PVP_PERSEQUTOR = ("PVP_PERSEQUTOR");
	public const string PVP_PERSEQUTOR_TIME = ("PVP_PERSEQUTOR_TIME");
	public const string PVP_PERSEQUTOR_DAMAGE = ("PVP_PERSEQUTOR_DAMAGE");
	/// <summary>
	/// Damage keys, one per hazard or enemy name, from PVP_DAMAGE_BARREL to PVP_DAMAGE_ELITE_ENEMY.
	/// </summary>
	public const string PVP_DAMAGE_BARREL = ("PVP_DAMAGE_BARREL");
	public const string PVP_DAMAGE_BOOM_BARREL = ("PVP_DAMAGE_BOOM_BARREL");
	public const string PVP_DAMAGE_ROCK = ("PVP_DAMAGE_ROCK");
	public const string PVP_DAMAGE_CHEST = ("PVP_DAMAGE_CHEST");
	public const string PVP_DAMAGE_COLUMN = ("PVP_DAMAGE_COLUMN");
	public const string PVP_DAMAGE_SPIKES = ("PVP_DAMAGE_SPIKES");
	public const string PVP_DAMAGE_CAVE = ("PVP_DAMAGE_CAVE");
	public const string PVP_DAMAGE_DRAGON = ("PVP_DAMAGE_DRAGON");
	public const string PVP_DAMAGE_ROLLER = ("PVP_DAMAGE_ROLLER");
	public const string PVP_DAMAGE_ENEMY = ("PVP_DAMAGE_ENEMY");
	public const string PVP_DAMAGE_ELITE_ENEMY = ("PVP_DAMAGE_ELITE_ENEMY");

	/// <summary>
	/// House info keys are written without parentheses but hold values of the same form as the
	/// rest.
	/// </summary>
	public const string PVP_INFO_HOUSE_SAFETY = "PVP_INFO_HOUSE_SAFETY";
	public const string PVP_INFO_HOUSE_DIFFICULT = "PVP_INFO_HOUSE_DIFFICULT";
	public const string PVP_INFO_HOUSE_TRAPS = "PVP_INFO_HOUSE_TRAPS";
	public const string PVP_INFO_HOUSE_SENTINEL = "PVP_INFO_HOUSE_SENTINEL";
};

namespace player
{
	/// <summary>
	/// Result codes are int constants, not an enum, so any int compiles where one is expected; OK
	/// is zero and the other codes run one to seven.
	/// </summary>
	public struct AUSE_RESULT
	{
		public const int OK				= 0;
		public const int BAD_DATA		= 1;
		public const int CANT_USE		= 2;
		public const int NOT_ENOUGHT	= 3;
		public const int NOT_AMULET		= 4;
		public const int BLOCKED		= 5;
		public const int FULL_ENERGY	= 6;
		public const int FULL_MANA		= 7;
	}
}

/// <summary>
/// Bundles a LocationData with a level id in one value.
/// </summary>
public struct locationWindowParams
{
	public LocationData location;
	public int levelId;
}

/// <summary>
/// Achievement states as int constants, from NONE at zero to UNLOCK at three.
/// </summary>
public static class USER_ACHIEVEMENT_STATE
{
	public const int NONE           = 0;
	public const int REVEAL         = 1;
	public const int INCREMENTAL    = 2;
	public const int UNLOCK         = 3;

	/// <summary>
	/// Aliases share numbers: ACHIEVE_NOT_COMPLITE is one, ACHIEVE_COUNTER two and
	/// ACHIEVE_IS_COMPLITE three, so comparing against either name gives the same result.
	/// </summary>
	public const int ACHIEVE_NOT_COMPLITE = REVEAL;
	public const int ACHIEVE_COUNTER      = INCREMENTAL;
	public const int ACHIEVE_IS_COMPLITE  = UNLOCK;
}

/// <summary>
/// Table names whose values do not always follow the constant name: USER_ACHIEVEMENTS is
/// achievements, STAT_USER_MONEY is user_money_levels and USER_STORE_ARTIKULS is store_artikuls.
/// </summary>
public static class USER_TABLES_NAME 
{
	public const string USER_EVENTS_LOG = "user_events_log";
	public const string USER_NETWORK_COMMANDS = "user_network_commands";
	public const string USER_ACHIEVEMENTS = "achievements";
	public const string USER_ARTIFACTS  = "artifacts"; 
	public const string USER_BONUSES        = "user_bonuses";
	public const string USER_CONTENT_GROUPS = "content_groups";
	public const string USER_CUT_SCENES = "user_cut_scenes";
	public const string USER_GEARS = "user_gears";
	public const string USER_LEADERBOARDS  = "leaderboards";
	public const string USER_ROOMS     	= "user_rooms"; 
	public const string USER_MONEY      = "user_money";
	public const string STAT_USER_MONEY = "user_money_levels";
	public const string USER_QUEST_DROP = "user_quest_drop";
	public const string USER_QUEST_GOALS = "user_quest_goals";
	public const string USER_QUESTS = "user_quests";

	public const string USER_SETS   = "user_sets";
	public const string USER_SETTINGS   = "user_settings"; 
	public const string USER_SKILLS     = "user_skills";
	public const string USER_DATA = "user_data";
	public const string USER_TUTORIALS = "user_tutorials";
	public const string USER_STORE_ARTIKULS   = "store_artikuls";
	public const string IAP_PRODUCTS = "iap_products";
	public const string IAP_PAYMENTS = "iap_payments";
	public const string USER_DISCOUNTS = "user_discounts";
    /// <summary>
    /// Floor, holiday, meta quest and DLC tables keep the user_ prefix, and USER_HOLIDAY_EVENT maps
    /// to the plural user_holiday_events.
    /// </summary>
    public const string USER_FLOORS  = "user_floors"; 
    public const string USER_FLOOR_CARDS  = "user_floor_cards"; 
    public const string USER_FLOOR_CARD_UNLOCKS  = "user_floor_card_unlocks"; 
    public const string USER_HOLIDAY_EVENT  = "user_holiday_events"; 
    public const string USER_META_QUESTS  = "user_meta_quests"; 
    public const string USER_META_QUEST_DROPS = "user_meta_quest_drops"; 
    public const string USER_FLOOR_TRANSACTIONS = "user_floor_transactions"; 
    public const string USER_HOLIDAY_DROP_EVENT = "user_holiday_drop_events"; 
    public const string USER_DLC = "user_dlc"; 
}


// Типы наборов
public enum SetType
{
	/// <summary>
	/// Values start at one, so a default zero SetType matches no member.
	/// </summary>
	COMMON = 1,
	GLOVE  = 2,
	TRICK  = 3
}


/// <summary>
/// NOT_ANDROID_PLATFORM is zero, so an unset STATUS_OBB reads as that state.
/// </summary>
public enum STATUS_OBB
{
	NOT_ANDROID_PLATFORM = 0,
	NOT_EXTERNAL_STORAGE = 1,
	START_SCENE_LOADING  = 2,
}

/// <summary>
/// HALF and FULL are aliases: HALF is one like DIALOG and FULL is zero like ENTER_LOCATION_SCREEN,
/// so they add no image types.
/// </summary>
public enum TypeNpcImage
{
	ENTER_LOCATION_SCREEN = 0,
	DIALOG = 1,
	DIALOG_3D = 2,
	QUEST_ICON = 3,
	HALF = DIALOG,
	FULL = ENTER_LOCATION_SCREEN
}

/// <summary>
/// New and InputDialog both equal two, so they cannot be separate switch cases and the value two
/// may print as either name.
/// </summary>
public enum WindowLayer2
{
	Normal = 0,
	Top = 1,
	New = 2,
	InputDialog = 2
}

/// <summary>
/// Slots start at one, so the default zero names no slot.
/// </summary>
public enum PuppetSlotType
{
	SLOT_HEAD 			= 1,
	SLOT_SUIT 			= 2,
	SLOT_DECORATIVE_SUIT= 3,
	SLOT_WEAPON 		= 4,
	SLOT_RING 			= 5,
	SLOT_BRACELET 		= 6,
	SLOT_AMULET 		= 7,
	SLOT_BROACH 		= 8,
	SLOT_GLOVE 			= 9
}

namespace player
{
	/// <summary>
	/// NONE is zero, so a fresh HouseFloorProduction has NONE as its production type.
	/// </summary>
	public enum HouseProductionType
	{
		NONE = 0,
		GOLD = 1
	}
}

/// <summary>
/// Values are three and four, so the default zero, and also one and two, match no member.
/// </summary>
public enum PaymentStatus
{
	NotPassed = 3,
	Passed = 4
}

/// <summary>
/// NORMAL is zero and therefore the default difficulty.
/// </summary>
public enum QuestDifficulty
{
	NORMAL     = 0,
	HEROIC     = 1
}

/// <summary>
/// Implicit values zero to four; NEED_STAR is the default and NONE is four.
/// </summary>
public enum SlotPvPType
{
	NEED_STAR,
	REWARD_MONEY,
	REWARD_HONOR,
	REWARD_SCORE,
	NONE
}

/// <summary>
/// A top-level enum without an access modifier is internal, visible only inside its assembly.
/// </summary>
enum StrafeAnimation
{
	Simple   = 0,
	RoofJump = 1
}


/// <summary>
/// STORE is zero and INVENTORY one; the trailing comma adds no member.
/// </summary>
public enum StoreMode 
{
	STORE 		= 0,
	INVENTORY 	= 1,
}

namespace NativeDialogModes
{
    /// <summary>
    /// Implicit values: WEBVIEW_DIALOG_MODE is zero and FAST_APP_SWITCH_SHARE_DIALOG is one.
    /// </summary>
    public enum eModes
	{
	WEBVIEW_DIALOG_MODE,
	FAST_APP_SWITCH_SHARE_DIALOG
	}
}

namespace AnimationOrTween
{
	/// <summary>
	/// Reverse is minus one, so implicit counting puts Toggle at zero and Forward at one.
	/// </summary>
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward,
	}
	
	/// <summary>
	/// Signs follow Direction: minus one after reverse, one after forward and zero for no
	/// disabling.
	/// </summary>
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// DoNothing is zero, the default; EnableThenPlay is one.
	/// </summary>
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay,
	}

	/// <summary>
	/// What triggers the activation of the animation.
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// Implicit values run from OnClick at zero to OnSelectFalse at thirteen.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
