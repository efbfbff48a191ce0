/// <summary>
/// Steps of GlobalMapScreen.ShowScreenAsCoroutine; Preloader and the exit screen wait on it.
/// </summary>
public static class MapLoadingInfo
{
	public static readonly LoadingProgress loadingInfo = new LoadingProgress();

	public static void LoadingStart()
	{
		loadingInfo.Start();
	}

	public static void LoadedMapHUD()
	{
		loadingInfo.SetProgress(0.2f);
	}

	public static void LoadedGlobalMap()
	{
		loadingInfo.SetProgress(0.4f);
	}

	public static void InstantiateGlobalMap()
	{
		loadingInfo.SetProgress(0.6f);
	}

	public static void ScreenInitialized()
	{
		loadingInfo.SetProgress(0.9f);
	}

	public static void LoadingEnd()
	{
		loadingInfo.End();
	}
}
