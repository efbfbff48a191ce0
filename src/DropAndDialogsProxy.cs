using evbenia;
using player;

/// <summary>
/// Shows the story dialogs queued by quest events once the player is back on the global map (a map
/// screen switch or the results of a level closed), then the new discounts; checked again whenever
/// a dialog closes.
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
		EventManager.Get.AddListener(EngineEvent.CHECK_DIALOG, OnScreenSwitched);
		EventManager.Get.AddListener(EngineEvent.LEVEL_EXIT, OnScreenSwitched);
		EventManager.Get.AddListener(CoreEvents.GAME_DIALOG_2D_CLOSED, OnScreenSwitched);
	}

	private static void OnScreenSwitched(EngineEvent eventType, EventData eventParams)
	{
		if (ScreenManager.Get.isGlobalMapMode && PlayerDialogs.isQueued)
		{
			PlayerDialogs.CheckDialogsToShow(eventType, eventParams);
		}
		else if (ScreenManager.Get.isGlobalMapMode && PlayerDiscounts.HaveNewDiscounts())
		{
			PlayerDiscounts.CheckDiscountsToShow(eventType, eventParams);
		}
	}
}
