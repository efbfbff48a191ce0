/*
 * Six fixed icon id constants; their values are not contiguous, ranging from 31 to 50.
 */
using evbenia;
using player;

namespace player
{
	public struct SkillIcons
	{
		public const int ID_ICON_GOLD       = 37;
		public const int ID_ICON_DIAMOND    = 31;
		public const int ID_ICON_EXPIRIENCE = 38;
		public const int ID_ICON_ENERGY     = 32;
		public const int ID_ICON_STAR		= 49;
		public const int ID_ICON_MANA		= 50;
	}
}
