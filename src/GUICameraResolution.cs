/*
 * Keeps the attached camera orthographic with a size of half the screen height, so one world unit
 * spans one pixel. This is applied in Awake, and every frame too when RunOnlyOnce is false.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUICameraResolution : MonoBehaviour 
{

	public float baseHeight = 768;
	public bool RunOnlyOnce = true;
	
	private Camera _guiCamera = null;
	
	// Use this for initialization
	void Awake() 
	{
		_guiCamera = GetComponent<Camera>();
		_guiCamera.orthographic = true;
		_guiCamera.orthographicSize =GetCurrentCameraSize();				
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!RunOnlyOnce)
		{
			if (_guiCamera != null)
			{
				_guiCamera.orthographicSize =GetCurrentCameraSize();				
			}
		}
	}
	
	private float GetCurrentCameraSize()
	{
		return (Screen.height * 0.5f);
	}

}
