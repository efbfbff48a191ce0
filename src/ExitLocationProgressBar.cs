/*
 * Shows map loading progress as a filled bar and a percentage label. StartWaitingLoadingEnd resets
 * the bar to 0 and starts a coroutine that polls the loading info every frame until loading
 * finishes. It then pauses briefly, blocks the global map screen if one exists, and switches the
 * HUD to its loaded state.
 */
using System.Collections;
using UnityEngine;

public class ExitLocationProgressBar : MonoBehaviour
{
	public ExitLocationHUD		exitLocationHUD;
	public UISprite				background;
	public UISprite				progressBar;
	public UILabel				progressBarLabel;

	private bool _isVisible = true;
	public bool Visible
	{
		get { return _isVisible; }
		set
		{
			_isVisible = value;
			RSNGUITools.SetActive(background.gameObject, _isVisible);
		}
	}

	#region Progress bar methods
		public void StartWaitingLoadingEnd()
		{
			SetLoadLevelValue(0);
			StartCoroutine(WaitLoadingEnd());
		}
		
		public IEnumerator WaitLoadingEnd()
		{
			while (MapLoadingInfo.loadingInfo.IsLoaded == false)
			{
				SetLoadLevelValue(MapLoadingInfo.loadingInfo.ProgressPercents);
				yield return null;
			}
			// The loop exits without drawing the last value, so this update shows the final
			// percentage.
			SetLoadLevelValue(MapLoadingInfo.loadingInfo.ProgressPercents);
			
			yield return new WaitForSeconds(.3f);

			if (ScreenManager.Get.globalMapScreen != null)
				ScreenManager.Get.globalMapScreen.Block();
			exitLocationHUD.SetLoadedState();
		}
		
		public void SetLoadLevelValue(int value)
		{
			// The value is a percent, so 100 gives a full bar.
			progressBar.fillAmount	= value * 0.01f;
			progressBarLabel.text	= string.Format("{0}%", value);
		}
	#endregion
}
