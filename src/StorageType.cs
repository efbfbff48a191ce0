/// <summary>
/// Positions of the storage writers in StorageManager.StorageWriters.
/// </summary>
public static class StorageType
{
	/// <summary>The user file, the first writer; storages write through writer 0.</summary>
	public const int ST_GLOBAL = 0;
}
