/*
 * Keeps quest_icons rows reachable by id and by code, and offers named id and code constants for
 * common icons. Every lookup goes through the shared instance from Get.
 */
using evbenia;

/// <summary>
/// The general icons (quest_icons), by id or by code. The id constants agree with SpriteId.
/// </summary>
[DataStorageMetaInfo("quest_icons")]
public sealed class QuestIconStorage : AbstractDataStorage<QuestIconData>
{
	public static readonly string DIRECTORY_GENERAL_ICONS = "StreamingAssets/images/icons/";

	public const int ENERGY_ICON = 3;
	public const int EXPERIENCE_ICON = 4;
	public const int STARS = 5;
	public const int GOLD_ICON = 7;
	public const int MANA_ICON = 8;
	public const int HEALTH_ICON = 9;
	public const int RAGE_ICON = 10;
	public const int ABSORB_DAMAGE = 11;

	public const string NO_FLOOR_ICON = "no_floor";
	public const string PVP_HOUSE_ICON = "pvp_house";
	public const string PVP_GOLD = "pvp_gold";
	public const string PVP_HOME = "pvp_home";
	public const string PVP_GUARD = "pvp_guard";

	private static QuestIconStorage _instance;

	public static QuestIconStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new QuestIconStorage();
			}
			return _instance;
		}
	}

	public QuestIconStorage()
	{
		// Index order matters here: the id index takes position 0 and the code index position 1,
		// which are the literals getGeneralIcon and getIconByCode pass.
		AddIndex(new QuestIconIndexId());
		AddIndex(new QuestIconCodeIndex());
	}

	public QuestIconData getGeneralIcon(int id)
	{
		return SearchItemIntKey(0, id);
	}

	public QuestIconData getIconByCode(string code)
	{
		// A null code returns null before the string index is searched.
		if (code == null)
		{
			return null;
		}
		return SearchItemStringKey(1, code);
	}
}
