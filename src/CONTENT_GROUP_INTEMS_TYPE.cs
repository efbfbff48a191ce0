/// <summary>
/// String keys for kinds of content-group entries. Values such as "rooms" for LOCATION don't always
/// match the constant names.
/// </summary>
public static class CONTENT_GROUP_INTEMS_TYPE
{
	public const string ARTIKUL = "artifact_artikuls";
	public const string BONUS = "bonuses";
	public const string QUEST = "quests";
	public const string LOCATION = "rooms";
	public const string ARTIKUL_SET = "artifact_sets";
	public const string STORE_DISCOUNT = "store_discounts";
	public const string META_QUEST = "meta_quests";
	public const string HOLIDAY_EVENT = "events";
};
