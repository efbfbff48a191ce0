using evbenia;

/// Хранилище данных по trick_grades

[DataStorageMetaInfo("trick_grades")]
public sealed class TrickGradesStorage : AbstractDataStorage<TrickGradesData>
{
	//Перечень сигнатур индексов
	public enum INDICES
	{
		ID,
	}
	
	private static TrickGradesStorage _instance;
	/// <summary>
	/// Created on first use and then shared by every caller.
	/// </summary>
	public static TrickGradesStorage Get { get { return _instance ?? (_instance = new TrickGradesStorage ()); } }
	
	public TrickGradesStorage()
	{
		// Для обеспечения возможности получения данных по идентификатору
		// создаём уникальный хэш-индекс
		AddIndex(new TrickGradesIdIndex());
	}
	
	public TrickGradesData GetTrickGradeById( int trickGradeId )
	{
		// INDICES.ID casts to 0 and picks the index to search; only one is added above.
		return base.SearchItemIntKey((int)INDICES.ID, trickGradeId);
	}
} //end class
