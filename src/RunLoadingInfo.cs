/// <summary>
/// Steps of MazeGenerator building a level; Preloader and the location screen wait on it.
/// Pooling the prefabs takes most of the bar.
/// </summary>
public static class RunLoadingInfo
{
	private const float POOLS_START = 0.1f;
	private const float POOLS_PART = 0.7f;

	public static readonly LoadingProgress loadingInfo = new LoadingProgress();

	public static void LoadingStart()
	{
		loadingInfo.Start();
	}

	/// <summary>
	/// A cleared level is no longer loaded: the location screen waits for the next one from
	/// before its build starts.
	/// </summary>
	public static void ClearLevel()
	{
		loadingInfo.Start();
		loadingInfo.SetProgress(0.05f);
	}

	public static void InitPools()
	{
		loadingInfo.SetProgress(POOLS_START);
	}

	public static void AddPrefab(int prefabNumber, int totalPrefabCount)
	{
		if (totalPrefabCount <= 0)
		{
			return;
		}

		loadingInfo.SetProgress(POOLS_START + POOLS_PART * prefabNumber / totalPrefabCount);
	}

	public static void LoadSpecification()
	{
		loadingInfo.SetProgress(0.85f);
	}

	public static void CreateMissions()
	{
		loadingInfo.SetProgress(0.9f);
	}

	public static void StartLevel()
	{
		loadingInfo.SetProgress(0.95f);
	}

	public static void LoadingEnd()
	{
		loadingInfo.End();
	}
}
