using evbenia;

/// <summary>
/// Хэш-индекс по идентификатору трюка
/// </summary>
public sealed class TricksIdIndex : HashUniqueIndex<TricksData, int>
{
	#region implemented abstract members of HashUniqueIndex

	/// <summary>
	/// Supplies the trick id as the key for GetTrickById lookups.
	/// </summary>
	public override int GetIndexField (TricksData data)
	{
		return data.id;
	}
	#endregion

}
