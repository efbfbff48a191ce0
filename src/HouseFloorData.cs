using evbenia;
using UnityEngine;

/// <summary>
/// A floor of the player's house (house_floors row) with its grades and the splash screens shown
/// when a PvP run enters and leaves it.
/// </summary>
public sealed class HouseFloorData : AbstractStorageData
{
	public HouseFloorData()
	{
		grades = new SubStorage<HouseFloorGradeData>();
	}

	[DataStorageMetaInfo("id")] public int id { get; set; }

	[DataStorageMetaInfo("title")]
	public string title
	{
		get { return LocalizationStorage.text(_title); }
		set { _title = value; }
	}
	private string _title;

	[DataStorageMetaInfo("picture")] public string picture { get; set; }
	[DataStorageMetaInfo("splash_enter_id")] public int splashEnterId { get; set; }
	[DataStorageMetaInfo("splash_exit_id")] public int splashExitId { get; set; }

	public SubStorage<HouseFloorGradeData> grades { get; private set; }

	public Texture2D GetTexture()
	{
		return IconLoader.getTexture(HouseCardStorage.DIRECTORY_HOUSE_ICONS + picture);
	}
}
