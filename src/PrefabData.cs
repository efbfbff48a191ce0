using evbenia;

/// <summary>
/// A prefab the level loads by folder and file name, and how its pool is kept.
/// </summary>
public sealed class PrefabData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("title")] public string Title { get; set; }
	[DataStorageMetaInfo("folder_name")] public string FolderName { get; set; }
	[DataStorageMetaInfo("file_name")] public string FileName { get; set; }
	[DataStorageMetaInfo("pool_type")] public int PoolType { get; set; }
	[DataStorageMetaInfo("pool_count")] public int PoolCount { get; set; }
}
