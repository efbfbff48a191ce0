using UnityEngine;
using evbenia;

/// <summary>
/// класс хранит данные из таблицы  tricks
/// </summary>

[DataStorageMetaInfo("tricks")]
public sealed class TricksData : AbstractStorageData
{
	/// <summary>
	/// This is the key for TricksIdIndex, so ids must be unique across rows.
	/// </summary>
	[DataStorageMetaInfo("id")]	
	public int id {get; set;}
	
	[DataStorageMetaInfo("code")]	
	public string code {get; set;}
	
	[DataStorageMetaInfo("icon")]	
	public string icon {get; set;}
	
	[DataStorageMetaInfo("title")]	
	public string title {get; set;}
	
	[DataStorageMetaInfo("price_type")]	
	public int priceType {get; set;}
	
	[DataStorageMetaInfo("price")]	
	public int price {get; set;}
	
	[DataStorageMetaInfo("unlock_quest_id")]	
	public int unlockQuestId {get; set;}
	
	[DataStorageMetaInfo("grade1_area")]	
	public int grade1Area {get; set;}
	
	[DataStorageMetaInfo("grade2_area")]	
	public int grade2Area {get; set;}
	
	[DataStorageMetaInfo("grade3_area")]	
	public int grade3Area {get; set;}
	
	[DataStorageMetaInfo("score")]	
	public int score {get; set;}
	
	/// <summary>
	/// загрузка иконки трюка из таблицы в память
	/// для кэширования
	/// </summary>
	/// <returns>
	/// The texture.
	/// </returns>
	public Texture2D GetTexture()
	{
		// The icon column is appended to the folder as is: icon "a" gives
		// "StreamingAssets/images/trick_icons/a".
		return IconLoader.getTexture (TricksStorage.DIRECTORY_TRICKS_ICONS + icon);
	}
}
