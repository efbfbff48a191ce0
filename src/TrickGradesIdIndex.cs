using evbenia;

/// <summary>
/// Хэш-индекс по идентификатору грейда трюка
/// </summary>
public sealed class TrickGradesIdIndex : HashUniqueIndex<TrickGradesData, int>
{
	/// <summary>
	/// Supplies the grade id as the key for GetTrickGradeById lookups.
	/// </summary>
	public override int GetIndexField (TrickGradesData data)
	{
		return data.id;
	}
}
