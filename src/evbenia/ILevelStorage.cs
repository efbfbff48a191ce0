namespace evbenia
{
	/// <summary>
	/// A storage that holds the data of one runner level at a time; StorageManager.InitOneLevel
	/// fills it.
	/// </summary>
	public interface ILevelStorage
	{
		void LoadLevel(IStorageReader reader, int levelId);
	}
}
