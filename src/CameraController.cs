/*
 * Tracks the camera's state for a run: the view state, whether animations may play, the current
 * named animation with its start time and length, the FOV preset, the level setting and the shown
 * skybox. playAnimation and BlendAnimation record an animation, and isPlaying compares the clock
 * against that record. resetCamera returns everything to the start view and requests StartGame.
 * Two calls work together on skyboxes: SetActiveAllSkyboxes sets the on-off flag, and setSkyBox
 * picks the one index that may show while that flag is on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The run's camera rig: the dummy that follows the player, the guide arrow, the black plane, the
/// named camera animations, the skyboxes of the level and the FOV presets. Animations are kept as
/// state (name, start, length); the stand-in engine plays none of them.
/// </summary>
public class CameraController : MonoBehaviour
{
	private const float DEFAULT_ANIMATION_LENGTH = 1f;

	public CameraDummy cameraDummy;

	public Arrow arrow;

	public GameObject blackPlane;

	public GameObject[] skyboxes = new GameObject[0];

	private ViewState _cameraViewState = ViewState.Start;

	private EnableAnimationState _enableAnimation = EnableAnimationState.Enable;

	private string _currentAnimation;

	private float _animationStartTime;

	private float _animationLength;

	private float _animationSpeed = 1f;

	private int _currentSkyBox = -1;

	private readonly List<int> _levelSkyboxes = new List<int>();

	private bool _skyboxesActive;

	private int _levelSettingId;

	private FOVPresetType _fovPresetType = FOVPresetType.Normal;

	private static float _shakeRadius;
	private static float _shakeEndTime;
	private static float _shakeFrequency;

	private static CameraController _instance;

	public static CameraController Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(CameraController)) as CameraController;
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// Hides the inherited camera member. It looks on this object first and then in its children,
	/// and may return null.
	/// </summary>
	public new Camera camera
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			if (cam == null)
			{
				cam = GetComponentInChildren<Camera>();
			}
			return cam;
		}
	}

	public ViewState CameraViewState
	{
		get { return _cameraViewState; }
		set { _cameraViewState = value; }
	}

	public EnableAnimationState EnableAnimation
	{
		get { return _enableAnimation; }
		set { _enableAnimation = value; }
	}

	public void playAnimation(CameraAnimations animationName)
	{
		playAnimation(animationName.ToString(), 0f);
	}

	public void playAnimation(CameraAnimations animationName, float blendTime)
	{
		playAnimation(animationName.ToString(), blendTime);
	}

	/// <summary>
	/// While animations are switched off (a cinematic owns the camera), requests are ignored.
	/// </summary>
	public void playAnimation(string animationName, float blendTime)
	{
		if (_enableAnimation == EnableAnimationState.None)
		{
			return;
		}

		_currentAnimation = animationName;
		_animationStartTime = Time.time;
		// The length is divided by the speed, with the divisor kept at least 0.01. At speed 2, a
		// 1-second animation counts as playing for 0.5 s.
		_animationLength = GetAnimationLength(animationName) / Mathf.Max(0.01f, _animationSpeed);
	}

	public void BlendAnimation(string animationName, float targetWeight, float blendTime)
	{
		_currentAnimation = animationName;
		_animationStartTime = Time.time;
		// A blend is recorded as an animation that lasts blendTime, so isPlaying is true for that
		// name until the blend time has passed.
		_animationLength = blendTime;
	}

	public bool isPlaying(string animationName)
	{
		// True only for the last recorded name and only until start plus length; any new request
		// replaces the record.
		return _currentAnimation == animationName && Time.time < _animationStartTime + _animationLength;
	}

	public float GetAnimationLength(CameraAnimations animationName)
	{
		return GetAnimationLength(animationName.ToString());
	}

	public float GetAnimationLength(string animationName)
	{
		// Every named animation reports the same 1-second length, and an empty or null name
		// reports 0.
		return string.IsNullOrEmpty(animationName) ? 0f : DEFAULT_ANIMATION_LENGTH;
	}

	/// <summary>
	/// Run animations follow the player's speed; a negative state keeps the current animation.
	/// </summary>
	public void resetAnimationSpeed(float speed, int stateId)
	{
		// Zero or negative speeds fall back to 1. The new speed only affects animations started
		// afterwards, because playAnimation divides at start.
		_animationSpeed = speed <= 0f ? 1f : speed;
	}

	public void resetCamera()
	{
		_cameraViewState = ViewState.Start;
		_enableAnimation = EnableAnimationState.Enable;
		_animationSpeed = 1f;
		// The record is cleared first, and animations were just enabled, so the StartGame request
		// is always recorded.
		ResetChachedStates();
		playAnimation(CameraAnimations.StartGame);
	}

	public void ResetChachedStates()
	{
		_currentAnimation = null;
		_animationLength = 0f;
	}

	public void setSideView(bool isSide)
	{
		_cameraViewState = isSide ? ViewState.Side : ViewState.Normal;
	}

	public void SetFOVPreset(FOVPresetType presetType, bool instantly)
	{
		_fovPresetType = presetType;
	}

	public void setLevelSetting(int settingId)
	{
		_levelSettingId = settingId;
	}

	public void FillSkyboxes(List<int> skyboxIds)
	{
		_levelSkyboxes.Clear();

		if (skyboxIds != null)
		{
			_levelSkyboxes.AddRange(skyboxIds);
		}
	}

	public void ClearSkyboxes()
	{
		_levelSkyboxes.Clear();
		_currentSkyBox = -1;
		SetActiveAllSkyboxes(false);
	}

	public void SetActiveAllSkyboxes(bool active)
	{
		_skyboxesActive = active;

		for (int i = 0; i < skyboxes.Length; i++)
		{
			if (skyboxes[i] != null)
			{
				// With no skybox chosen (-1), every skybox shows while active; otherwise only the
				// chosen one does, so _currentSkyBox 2 with active true turns on only index 2.
				skyboxes[i].SetActive(active && (i == _currentSkyBox || _currentSkyBox < 0));
			}
		}
	}

	/// <summary>
	/// 0 removes the sky (the map); a level's skybox ids index its skyboxes.
	/// </summary>
	public void setSkyBox(int skyBoxId)
	{
		_currentSkyBox = skyBoxId;

		for (int i = 0; i < skyboxes.Length; i++)
		{
			if (skyboxes[i] != null)
			{
				// An id that matches no index, such as -1, hides every skybox here, unlike in
				// SetActiveAllSkyboxes; nothing shows while the on-off flag is false.
				skyboxes[i].SetActive(_skyboxesActive && i == skyBoxId);
			}
		}
	}

	public static void StartShake(float radius, float duration, float frequency)
	{
		_shakeRadius = radius;
		_shakeFrequency = frequency;
		_shakeEndTime = Time.time + duration;
	}
}
