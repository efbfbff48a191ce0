using UnityEngine;

/// <summary>
/// Progress of one loading job (the global map or a level), read by the loading bars.
/// </summary>
public class LoadingProgress
{
	private float _progress;

	public bool IsLoaded { get; private set; }

	public float ProgressValue
	{
		get { return _progress; }
	}

	public int ProgressPercents
	{
		get { return Mathf.RoundToInt(_progress * 100f); }
	}

	public void Start()
	{
		IsLoaded = false;
		_progress = 0f;
	}

	/// <summary>
	/// Progress only moves forward while a job runs.
	/// </summary>
	public void SetProgress(float progress)
	{
		_progress = Mathf.Max(_progress, Mathf.Clamp01(progress));
	}

	public void End()
	{
		_progress = 1f;
		IsLoaded = true;
	}
}
