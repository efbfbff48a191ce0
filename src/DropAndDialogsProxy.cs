using evbenia;
using player;

/// <summary>
/// Shows the story dialogs queued by quest events once the player is back on the global map.
/// </summary>
public static class DropAndDialogsProxy
{
	private static bool _initialized;

	public static void Init()
	{
		if (_initialized)
		{
			return;
		}

		_initialized = true;

		EventManager.Get.AddListener(EngineEvent.SCREEN_SWITCHED, OnScreenSwitched);
	}

	private static void OnScreenSwitched(EngineEvent eventType, EventData eventParams)
	{
		if (ScreenManager.Get.isGlobalMapMode && PlayerDialogs.isQueued)
		{
			PlayerDialogs.CheckDialogsToShow(eventType, eventParams);
		}
	}
}
