using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A QTE of "clouds": screen points the player must tap, each within its radius, before the time
/// runs out. The points are either given on the screen or follow target objects of the scene.
/// </summary>
public class CloudQTE : BaseQTE
{
	private List<Vector2> _points = new List<Vector2>();
	private List<GameObject> _targets = new List<GameObject>();
	private float _radius;
	private float _timeLeft;

	public CloudQTE(Vector2 iCenter, int iCount, float iRadius, float iDuration)
	{
		_radius = iRadius;
		_timeLeft = iDuration;
		for (int i = 0; i < Mathf.Max(1, iCount); i++)
		{
			_points.Add(iCenter);
		}
	}

	public CloudQTE(GameObject[] iTargets, float iDuration)
	{
		_radius = Screen.height * 0.1f;
		_timeLeft = iDuration;
		if (iTargets != null)
		{
			for (int i = 0; i < iTargets.Length; i++)
			{
				if (iTargets[i] != null)
				{
					_targets.Add(iTargets[i]);
				}
			}
		}
	}

	private int Count
	{
		get { return _points.Count + _targets.Count; }
	}

	public override void Update(float deltaTime)
	{
		base.Update(deltaTime);
		if (Done)
		{
			return;
		}

		// The time runs in real seconds while the game is slowed.
		_timeLeft -= Time.timeScale > 0 ? deltaTime / Time.timeScale : deltaTime;

		if (Input.GetMouseButtonDown(0))
		{
			Hit(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
		}
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
			{
				Hit(touch.position);
			}
		}

		if (Count == 0 || _timeLeft <= 0)
		{
			Done = true;
			Result = Count == 0;
			Time.timeScale = 1.0f;
			DisplayCaption();
		}
	}

	private void Hit(Vector2 tap)
	{
		for (int i = 0; i < _points.Count; i++)
		{
			if ((_points[i] - tap).magnitude <= _radius)
			{
				_points.RemoveAt(i);
				return;
			}
		}

		Camera camera = Camera.main;
		for (int i = 0; i < _targets.Count; i++)
		{
			Vector3 screen = camera != null ? camera.WorldToScreenPoint(_targets[i].transform.position) : Vector3.zero;
			if ((new Vector2(screen.x, screen.y) - tap).magnitude <= _radius)
			{
				_targets.RemoveAt(i);
				return;
			}
		}
	}

	public override void Close()
	{
		_points.Clear();
		_targets.Clear();
	}
}
