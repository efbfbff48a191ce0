/*
 * Names the keys under which game settings are looked up in SettingsStorage. Each value must equal
 * the name column of a SettingData row, and a missing row reads as 0 from getInt or as an empty
 * string from getString. Only the string values reach the data, so a field's name and its key can
 * differ.
 */
using evbenia;
using UnityEngine;
using play.markets;
using player;

/// <summary>
/// The fields are static but neither const nor readonly, so code can reassign them, and a lookup
/// uses whatever value a field holds at that moment.
/// </summary>
public sealed class SETTING
{
    
    /// <summary>
    /// The key strings differ from the field names here: REGISTER_BONUS reads REGISTRATION_BONUS_ID
    /// and REGISTER_LOCATION reads REGISTRATION_FLOOR_ID.
    /// </summary>
    public static string REGISTER_BONUS = "REGISTRATION_BONUS_ID"; 
    public static string REGISTER_LOCATION = "REGISTRATION_FLOOR_ID"; 
    public static string LEVEL_MAX = "LEVEL_MAX";
    public static string LEVEL_CALC_FIRST = "LEVEL_CALC_FIRST";
    public static string LEVEL_CALC_INTERVAL_EXP_ADD = "LEVEL_CALC_INTERVAL_EXP_ADD";
    public static string LEVEL_CALC_INTERVAL = "LEVEL_CALC_INTERVAL";
    public static string LEVEL_CALC_EXP_ADD = "LEVEL_CALC_EXP_ADD";
    public static string LEVEL_COMMON_BONUS = "LEVEL_COMMON_BONUS";
    
    public static string HIDDEN_COMMON_BONUS_ID = "HIDDEN_COMMON_BONUS_ID";
    
    /// <summary>
    /// These keys follow the LEVEL_ group above, each with an AUTHORITY_ prefix.
    /// </summary>
    public static string AUTHORITY_LEVEL_MAX = "AUTHORITY_LEVEL_MAX";
    public static string AUTHORITY_LEVEL_CALC_FIRST = "AUTHORITY_LEVEL_CALC_FIRST";
    public static string AUTHORITY_LEVEL_CALC_INTERVAL_EXP_ADD = "AUTHORITY_LEVEL_CALC_INTERVAL_EXP_ADD";
    public static string AUTHORITY_LEVEL_CALC_INTERVAL = "AUTHORITY_LEVEL_CALC_INTERVAL";
    public static string AUTHORITY_LEVEL_CALC_EXP_ADD = "AUTHORITY_LEVEL_CALC_EXP_ADD";
    public static string AUTHORITY_LEVEL_COMMON_BONUS = "AUTHORITY_LEVEL_COMMON_BONUS";
    
    public static string HIDDEN_CLICK_ENERGY_PERCENT = "HIDDEN_CLICK_ENERGY_PERCENT";
    public static string HIDDEN_CLICK_MONEY_PERCENT = "HIDDEN_CLICK_MONEY_PERCENT";
    public static string HIDDEN_CLICK_EXP_PERCENT = "HIDDEN_CLICK_EXP_PERCENT";
    
    /// <summary>
    /// QUEST_ACTIVE_MAX is read by QuestsStorage.prepare through getInt, where 0 means no cap on
    /// active quests.
    /// </summary>
    public static string QUEST_ACTIVE_MAX_FOR_RND = "QUEST_ACTIVE_MAX_FOR_RND";
    public static string QUEST_ACTIVE_MAX = "QUEST_ACTIVE_MAX";

    public static string DEFAULT_MANA_BOTTLE = "DEFAULT_MANA_BOTTLE";
    public static string DEFAULT_RAGE_BOTTLE = "DEFAULT_RAGE_BOTTLE";
    public static string DEFAULT_HEALTH_BOTTLE = "DEFAULT_HEALTH_BOTTLE";
    public static string RESURECTION_START_PRICE = "RESURECTION_START_PRICE";
    public static string RESURECTION_INCREASE_RATIO = "RESURECTION_INCREASE_RATIO";
    public static string RESURECTION_ARTIKUL = "RESURECTION_ARTIKUL";
   
    public static string RESURECTION_OFFER_DURABILITY = "RESURECTION_OFFER_DURABILITY";
    public static string RESURECTION_INVULNERABILITY_TIME = "RESURECTION_INVULNERABILITY_TIME";
    
    public static string PROBABILITY_ATTACK_SLOW_MOTION = "PROBABILITY_ATTACK_SLOW_MOTION";
   
    public static string RAGE_SPEED_DOWN_TIME = "RAGE_SPEED_DOWN_TIME";
    
    
    public static string INTRO_LEVEL = "INTRO_LEVEL";

    public static string SHIELD_PERCENT = "SHIELD_PERCENT";

    public static string BONUS_SCORE = "BONUS_SCORE";
    public static string GOLD_SCORE = "GOLD_SCORE";
    public static string MANA_SCORE = "MANA_SCORE";
    public static string LIFE_SCORE = "LIFE_SCORE";
    public static string RAGE_SCORE = "RAGE_SCORE";
    public static string EXP_SCORE = "EXP_SCORE";
    public static string ENERGY_SCORE = "ENERGY_SCORE";
    public static string BARREL_SCORE = "BARREL_SCORE";
    
    public static string PVP_COST = "PVP_COST";
    public static string PVP_REROLL_COST = "PVP_REROLL_COST";
    
    public static string PLAY_UP_MIN_SPEED = "PLAY_UP_MIN_SPEED";
    public static string PLAY_UP_MIN_SPEED_CNT = "PLAY_UP_MIN_SPEED_CNT";
    public static string PLAY_UP_MAX_SPEED = "PLAY_UP_MAX_SPEED";
    public static string PLAY_UP_MAX_SPEED_CNT = "PLAY_UP_MAX_SPEED_CNT";
    public static string PLAY_UP_INCR_SPEED_DISTANCE = "PLAY_UP_INCR_SPEED_DISTANCE";
      
    /// <summary>
    /// The key text is FIRST_STORY_QUEST, without the _ID suffix of the field name.
    /// </summary>
    public static string FIRST_STORY_QUEST_ID = "FIRST_STORY_QUEST"; 
    
    public static string K1_LEVEL = "K1_LEVEL"; 
    public static string K2_LOCATION = "K2_LOCATION"; 
    public static string K3_GEMS = "K3_GEMS"; 
    public static string K4_LEVEL_EXP = "K4_LEVEL_EXP"; 
    public static string K5_LOCATION_EXP = "K5_LOCATION_EXP"; 
    
    
    

    public static string DEGREE_ROUND_BLOCKED_TIME = "DEGREE_ROUND_BLOCKED_TIME";
    public static string DISABLE_ENEMY_HINTS = "DISABLE_ENEMY_HINTS";
    
    public static string TIME_INVULNERABILITY_AFTER_EAGLE_BONUS = "TIME_INVULNERABILITY_AFTER_EAGLE_BONUS";

    public static string MINI_STORE_ENERGY = "MINI_STORE_ENERGY";

    public static string ENERGY_RECOVER = "ENERGY_RECOVER";

    /// <summary>
    /// The key text is STAR_LIMIT, in the singular, unlike the field name.
    /// </summary>
    public static string STARS_LIMIT = "STAR_LIMIT";

    /// <summary>
    /// The key text is QUEST_REROL_PAY, so searching the data for the field name's words will not
    /// find it.
    /// </summary>
    public static string PRICE_FOR_REROLL_QUEST = "QUEST_REROL_PAY";
    
    public static string FARM_SMH_START_PLAYER_LEVEL = "FARM_SMH_START_PLAYER_LEVEL";

    public static string DEFAULT_TOUCH_RATIO = "DEFAULT_TOUCH_RATIO";
}
