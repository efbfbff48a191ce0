/*
 * Keeps splash_screens rows in one storage created on first use, indexed by each row's lowercase
 * id field.
 */
using evbenia;

public sealed class SplashScreenIdIndex : HashUniqueIndex<SplashScreenData, int>
{
	public override int GetIndexField(SplashScreenData data)
	{
		return data.id;
	}
}

/// <summary>
/// The splash screen pictures, by id.
/// </summary>
[DataStorageMetaInfo("splash_screens")]
public sealed class SplashScreenStorage : AbstractDataStorage<SplashScreenData>
{
	public static readonly string DIRECTORY_SPLASH_SCREENS = "StreamingAssets/images/splash/";

	private static SplashScreenStorage _instance;

	public static SplashScreenStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SplashScreenStorage();
			}
			return _instance;
		}
	}

	public SplashScreenStorage()
	{
		// The only index, so it is index 0, which getPartById searches.
		AddIndex(new SplashScreenIdIndex());
	}

	public SplashScreenData getPartById(int id)
	{
		return SearchItemIntKey(0, id);
	}
}
