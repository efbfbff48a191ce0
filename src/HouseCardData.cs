/*
 * Holds one house card row: its ids, order, localized texts, picture and unlock terms. It also
 * holds two child collections, grades and skills, which the constructor creates empty so that
 * HouseCardStorage can fill them while loading. GetTexture builds the icon path from the storage's
 * folder prefix.
 */
using evbenia;
using UnityEngine;

/// <summary>
/// A card of the player's house (house_cards row) with its grades and skills.
/// </summary>
public sealed class HouseCardData : AbstractStorageData
{
	public HouseCardData()
	{
		grades = new SubStorage<HouseCardGradeData>();
		skills = new SubStorage<HouseCardSkillData>();
	}

	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("floor_id")] public int floorId { get; set; }
	[DataStorageMetaInfo("order")] public int order { get; set; }

	[DataStorageMetaInfo("title")]
	public string title
	{
		// Only the localization key is stored. Each read translates it again, so the text follows
		// the current language.
		get { return LocalizationStorage.text(_title); }
		set { _title = value; }
	}
	private string _title;

	[DataStorageMetaInfo("description")]
	public string description
	{
		get { return LocalizationStorage.text(_description); }
		set { _description = value; }
	}
	private string _description;

	[DataStorageMetaInfo("picture")] public string picture { get; set; }
	[DataStorageMetaInfo("is_default")] public int isDefault { get; set; }
	[DataStorageMetaInfo("unlock_level")] public int unlockLevel { get; set; }
	[DataStorageMetaInfo("unlock_price")] public int unlockPrice { get; set; }
	[DataStorageMetaInfo("unlock_price_type")] public int unlockPriceType { get; set; }

	public SubStorage<HouseCardGradeData> grades { get; private set; }
	public SubStorage<HouseCardSkillData> skills { get; private set; }

	public Texture2D GetTexture()
	{
		// The picture file name is appended to HouseCardStorage's folder prefix before the icon is
		// loaded.
		return IconLoader.getTexture(HouseCardStorage.DIRECTORY_HOUSE_ICONS + picture);
	}
}
