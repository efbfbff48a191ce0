/*
 * Defines the PvP tutorial identifiers as string constants, each paired with a _TV counterpart
 * whose value ends in _tv.
 */
namespace player {

    public class TutorialCode
    {
        public const string PVP_ROB = "pvp_robbery";
        public const string PVP_HOUSE_UPGRADE = "pvp_house";
        public const string PVP_HOUSE_CARD_BUY = "pvp_buy_cards";

        public const string PVP_ROB_TV = "pvp_robbery_tv";
        public const string PVP_HOUSE_UPGRADE_TV = "pvp_house_tv";
        public const string PVP_HOUSE_CARD_BUY_TV = "pvp_buy_cards_tv";
    }
}
