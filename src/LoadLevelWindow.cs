/*
 * Switches the game to a runner level, or to the global map, over several frames behind the
 * preloader. The sequence is: hide the windows, clear any running maze, hide the screen, wait,
 * free unused assets, then build the level or show the map. It ends by turning the preloader off.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a level, or the global map when no level is given, behind the preloader screen: the
/// current run and windows are closed first.
/// </summary>
public static class LoadLevelWindow
{
	public static void ShowWindow(LoadLevelWindowInfo info)
	{
		// The class is static, so the coroutine is run on the GameManager.
		GameManager.Get.StartCoroutine(Load(info));
	}

	private static IEnumerator Load(LoadLevelWindowInfo info)
	{
		WindowManager.Get.HideAllWindow();

		if (Preloader.Get != null)
		{
			Preloader.Get.UpdateProgress(0f);
		}

		MazeGenerator mazeGenerator = MazeGenerator.Get;

		if (ScreenManager.Get.isRunMode && mazeGenerator != null)
		{
			mazeGenerator.ClearLevel();
		}

		ScreenManager.Get.HideActiveScreen();

		// Two frames pass so that the objects hidden or cleared above are gone before unused
		// assets are unloaded.
		yield return null;
		yield return null;

		Resources.UnloadUnusedAssets();

		// A level is built only when levelId is positive and a maze generator exists. Otherwise
		// the level holder is hidden and the global map is shown. A positive locationId also
		// updates the player's current location.
		if (info.levelId > 0 && mazeGenerator != null)
		{
			if (info.locationId > 0)
			{
				player.PlayerLevelInfo.Get.CurrentLocationId = info.locationId;
			}

			mazeGenerator.ResetPlayerPosition();

			yield return mazeGenerator.StartCoroutine(mazeGenerator.MakeMazeFromDeploy(info.levelId, info.roomAbilities, 0, info.pvpInfo));

			// After the maze coroutine finishes, this loop keeps feeding load progress to the
			// preloader until the run reports that it has loaded.
			while (!RunLoadingInfo.loadingInfo.IsLoaded)
			{
				UpdatePreloader(RunLoadingInfo.loadingInfo.ProgressValue);
				yield return null;
			}
		}
		else
		{
			if (GameManager.Get.levelHolder != null)
			{
				GameManager.Get.levelHolder.SetActive(false);
			}

			yield return GameManager.Get.StartCoroutine(GlobalMapScreen.ShowScreenAsCoroutine());
		}

		if (Preloader.Get != null)
		{
			Preloader.Get.SetActivePreloader(false);
		}
	}

	private static void UpdatePreloader(float progress)
	{
		if (Preloader.Get != null)
		{
			Preloader.Get.UpdateProgress(progress, "load level ");
		}
	}
}
