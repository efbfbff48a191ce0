using evbenia;

/// Хранилище данных по tricks

[DataStorageMetaInfo("tricks")]
public sealed class TricksStorage : AbstractDataStorage<TricksData>
{
	//Перечень сигнатур индексов
	public enum INDICES
	{
		ID,
	}
	
	/// <summary>
	/// TricksData.GetTexture appends icon names directly, so the trailing slash must stay.
	/// </summary>
	public static readonly string DIRECTORY_TRICKS_ICONS = "StreamingAssets/images/trick_icons/";
	private static TricksStorage _instance;
	/// <summary>
	/// Created on first use and then shared by every caller.
	/// </summary>
	public static TricksStorage Get { get { return _instance ?? (_instance = new TricksStorage ()); } }
	
	public TricksStorage()
	{
		// Для обеспечения возможности получения данных по идентификатору
		// создаём уникальный хэш-индекс
		AddIndex(new TricksIdIndex());
	}
	
	public TricksData GetTrickById( int trickId )
	{
		return base.SearchItemIntKey((int)INDICES.ID, trickId);
	}
} //end class
