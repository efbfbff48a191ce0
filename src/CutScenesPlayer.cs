using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the video cut scenes before and after a level: the scene prefab "CutScenes/&lt;code&gt;"
/// runs for its length (or until Skip), then the prepare and final callbacks run. The HUD shows
/// the skip button, the vignette and the dialog lines on request.
/// </summary>
public class CutScenesPlayer : MonoBehaviour
{
	private const string CutScenesFolder = "CutScenes/";

	private static CutScenesPlayer _instance;

	public CutSceneHUD hud;
	public float sceneDuration = 5f;

	private GameObject _scene;
	private bool _isSkip;
	private Coroutine _playCoroutine;

	public static CutScenesPlayer Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = (CutScenesPlayer)FindObjectOfType(typeof(CutScenesPlayer));
				if (_instance == null)
				{
					GameObject go = new GameObject("CutScenesPlayer");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<CutScenesPlayer>();
				}
			}
			return _instance;
		}
	}

	public bool IsPlay
	{
		get;
		private set;
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// False when a scene is already playing or the scene is not found; the callbacks then never
	/// run.
	/// </summary>
	public bool Play(string code, bool isFinRelease, System.Action finalPlayCallback, System.Action prepareFinalCallback)
	{
		if (IsPlay || string.IsNullOrEmpty(code))
		{
			return false;
		}

		GameObject prefab = Resources.Load(CutScenesFolder + code) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("Cut scene " + code + " not found");
			return false;
		}

		IsPlay = true;
		_isSkip = false;
		_scene = (GameObject)Instantiate(prefab);
		_playCoroutine = StartCoroutine(PlayScene(isFinRelease, finalPlayCallback, prepareFinalCallback));
		return true;
	}

	private IEnumerator PlayScene(bool isFinRelease, System.Action finalPlayCallback, System.Action prepareFinalCallback)
	{
		float time = 0f;
		while (time < sceneDuration && !_isSkip)
		{
			time += Time.deltaTime;
			yield return null;
		}

		if (prepareFinalCallback != null)
		{
			prepareFinalCallback();
		}

		if (isFinRelease)
		{
			ReleaseScene();
		}
		IsPlay = false;
		_playCoroutine = null;

		if (finalPlayCallback != null)
		{
			finalPlayCallback();
		}
	}

	private void ReleaseScene()
	{
		ShowSkipButton(false);
		ShowVignette(false);
		ShowDialog(false, string.Empty);
		if (_scene != null)
		{
			Destroy(_scene);
			_scene = null;
		}
	}

	public void Skip()
	{
		if (IsPlay)
		{
			_isSkip = true;
		}
	}

	/// <summary>
	/// Stops at once without the callbacks.
	/// </summary>
	public void ForcedStop()
	{
		if (_playCoroutine != null)
		{
			StopCoroutine(_playCoroutine);
			_playCoroutine = null;
		}
		ReleaseScene();
		IsPlay = false;
	}

	public void ShowSkipButton(bool isShow)
	{
		if (hud != null)
		{
			hud.SetVisibleSkipButton(isShow);
		}
	}

	public void ShowVignette(bool isShow)
	{
		if (hud != null)
		{
			hud.SetVisibleVignette(isShow);
		}
	}

	public void ShowDialog(bool isShow, string text)
	{
		if (hud != null)
		{
			hud.SetDialogText(text, isShow);
		}
	}
}
