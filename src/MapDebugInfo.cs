/*
 * Shows a debug overlay with the platform name, a frame rate measured in unscaled time, and the
 * deploy version. Update counts frames and seconds, and the UpdateDebugInfo coroutine turns these
 * into an FPS figure every half second, then resets them.
 */
using UnityEngine;
using System.Collections;
using P31RestKit;

public class MapDebugInfo : MonoBehaviour
{
	public GameObject debugInfoContainer;
	public UILabel debugInfoLabel;
	public UILabel deployVersionLabel;
	
	private float time = 0.0f;
	private int frames = 0;
	private float frequency = 0.5f;
	private string debugInfo = string.Empty;
	private string platform = string.Empty;
	private string axisName = string.Empty;
	private string axisNamePressed = string.Empty;
	
	
	
	public bool isVisible
	{
		get {return debugInfoContainer.gameObject.activeSelf;}
	}
	
	public void SetVisible(bool visible)
	{
		RSNGUITools.SetActive(debugInfoContainer.gameObject, visible);
	}
	
	
	
	private void Start()
	{
		StartCoroutine(UpdateDebugInfo());
		
		UpdateDeployVersion();
		
		platform = System.Enum.GetName(typeof(RuntimePlatform), Application.platform);
	}

	private void OnEnable()
	{
		// Stops the earlier loop and resets the counters before running Start again.
		StopAllCoroutines();
		
		time = 0.0f;
		frames = 0;
		Start();
	}
	
	private void Update()
	{
		if (Time.timeScale > 0f)
		{
			// Dividing by timeScale gives real seconds: at scale 0.5, a deltaTime of 0.01 counts
			// as 0.02; at scale 0 nothing is counted.
			time += Time.deltaTime / Time.timeScale;
			++frames;
		}
	}
	
	private IEnumerator UpdateDebugInfo()
	{
		while(true)
		{
			if (time > 0.0f)
			{
				// For example, 30 frames over 0.5 s gives 60.
				int fps = Mathf.RoundToInt((float) frames / time);
				
				time = 0.0f;
				frames = 0;
				
				debugInfo = string.Format("{1}: FPS: {0} Axis:{2}", fps, platform, axisNamePressed);
				debugInfoLabel.text = debugInfo;
			}
			yield return new WaitForSeconds(frequency);
		}
	}
	
	
	
	public void OnCheatPanelClick()
	{
		CheatPanel.ShowWindow();
	}
	
	public void UpdateDeployVersion()
	{
		deployVersionLabel.text = "dep. " + DRNetworkClient.Get.deployManager.version;
	}
}
