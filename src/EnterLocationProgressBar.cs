/*
 * Shows level-loading progress on a fill bar and percent label. A coroutine polls the shared
 * loading info once per frame, and after a short pause tells whichever owning window is set to
 * enter its loading state.
 */
using UnityEngine;
using System.Collections;

public class EnterLocationProgressBar : MonoBehaviour
{
	public EnterLocationHUD enterLocationHUD;
    public EnterPVPWindow enterPVPWindow;
	
	public UISprite background;
	
	public UISprite progressBar;
	public UILabel progressBarLabel;
	
	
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
	
	#region Progress logic
	
	public void StartWaitingLoadingEnd()
	{
		SetLoadLevelValue(0);
		StartCoroutine(WaitLoadingEnd());
	}
	
    public IEnumerator WaitLoadingEnd()
	{
		while (!RunLoadingInfo.loadingInfo.IsLoaded)
		{
			SetLoadLevelValue(RunLoadingInfo.loadingInfo.ProgressPercents);		
			yield return null;
		}
		
		SetLoadLevelValue(RunLoadingInfo.loadingInfo.ProgressPercents);
		
		yield return new WaitForSeconds(0.3f);
			
		if(enterLocationHUD != null) {
			enterLocationHUD.SetLoadingLevelState();
		}
		if(enterPVPWindow != null) {
			enterPVPWindow.SetLoadingLevelState();
		}
	}
	
	private void SetLoadLevelValue(int value)
	{
		// The percent maps to the fill: 45 gives fillAmount 0.45 and the text "45%".
		progressBar.fillAmount = value * 0.01f;
		progressBarLabel.text = string.Format("{0}%", value);
	}
	#endregion
}
