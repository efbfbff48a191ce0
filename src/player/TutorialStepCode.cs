/*
 * Defines the string keys for individual tutorial steps as public constants. They fall into four
 * groups: pointer steps, pointer steps for TV, a TV home-upgrade sequence, and TV action steps.
 * Because they are const, their values are copied into the code that reads them. Changing a value
 * therefore means rebuilding those callers, and each value has to stay distinct from the others.
 */
namespace player {

    public class TutorialStepCode
    {
        /// <summary>
        /// Steps are matched by their string value, not by the constant name. For example,
        /// PointOnHomeUpgradeButton holds point_on_upgrade_button, with no home part in it.
        /// </summary>
        public const string PointToGetReward = "point_on_room_reward";
        public const string PointToLocation = "point_on_room";
        public const string PointToStartLocationButton = "point_on_start_button";
        public const string PointOnRetryButton = "point_on_retry_button";
        public const string PointOnCollection = "point_on_collection";
        public const string PointOnCollectionCharge = "point_on_collection_charge";
        public const string PointOnClothesButton = "point_on_clothes";
        public const string PointOnSwitchForward = "point_on_switch_forward";
        public const string PointOnStatistic = "point_on_statistic";
        public const string PointOnEquipmentButton = "point_on_equipment";
        public const string PointOnTabEquipment = "point_on_tab_equipment";
        public const string PointOnElementScrollEquipment = "point_on_element_equipment";
        public const string PointOnUpgradeWindowButton = "point_on_upgrade_window_button";
        public const string PointOnButtonBuyLife = "point_on_button_buy_life";
        public const string PointOnPvpButton = "point_on_pvp";
        public const string PointOnStartBattle = "point_on_start_battle";
        public const string PointOnPvpStart = "point_on_pvp_start";
        public const string PointOnHomeButton = "point_on_home_button";
        public const string PointOnHomeUpgradeButton = "point_on_upgrade_button";
        public const string PointOnCardUpgrade = "point_on_card_upgrade";
        public const string PointOnBattleLogButton = "point_on_battle_log_button";
        public const string PointOnEnemyVendetta = "point_on_enemy_vendetta";
        public const string PointOnFindLevelElement = "point_on_find_level_element";
        public const string PointOnFoundLevelElement = "point_on_found_level_element";
        public const string PointOnMetaQuestPlane = "point_on_meta_quest_plane";
        public const string PointOnPvPShieldShop = "point_on_pvp_shield_shop";

        public const string PointShowPVPWindowTV = "show_enter_pvp_window_tv";
        public const string PointOnPvpStartTV = "point_on_pvp_start_tv";
        /// <summary>
        /// Not every TV constant has a _tv suffix in its value. This one is point_on_home_tab, and
        /// PointOnHomeCloseTV is point_on_home_close_button, while point_on_home_tab_tv belongs to
        /// PointOnHomeTabToLeftTV below.
        /// </summary>
        public const string PointOnHomeTabTV = "point_on_home_tab";
        public const string PointOnCardUpgradeTV = "point_on_card_upgrade_tv";
        public const string PointOnHomeCloseTV = "point_on_home_close_button";
        public const string PointOnPvPShieldShopTV = "point_on_pvp_shield_shop_tv";

        /// <summary>
        /// Keys for the menu-driven home upgrade: open the menu, press home, move to the tab,
        /// upgrade, confirm in the info window, then close.
        /// </summary>
        public const string PointOnOpenMenuTV = "point_on_open_menu_home_tv";
        public const string PointOnMenuHomeButtonTV = "point_on_menu_home_button_tv";
        public const string PointOnHomeTabToLeftTV = "point_on_home_tab_tv";
        public const string PointOnHomeUpgradeTV = "point_on_home_upgrade_tv";
        public const string PointOnHomeUpgradeConfirmButtonTV = "point_on_upgrade_home_infowindow_button_tv";
        public const string PointOnHomeUpgradeCloseTV = "point_on_home_close_tv";

        /// <summary>
        /// Unlike the groups above, these values have no point_on prefix. They name actions such as
        /// entering equipment, selecting the first sword and upgrading it.
        /// </summary>
        public const string TVFindFreePlace = "find_free_place";
        public const string TVMapMenuEnter = "map_menu_enter";
        public const string TVEnterEquipment = "enter_equipment";
        public const string TVSelectWeaponTab = "select_weapon_tab";
        public const string TVSelectSword = "select_first_sword";
        public const string TVUpgradeSword = "upgrade_sword";
        public const string TVExitEquipment = "exit_equipment";
    }
}
