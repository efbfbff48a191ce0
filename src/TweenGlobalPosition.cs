using UnityEngine;

/// <summary>
/// Tweens the world position, so a frame can move onto a widget under another parent.
/// </summary>
public class TweenGlobalPosition : UITweener
{
	public Vector3 from;

	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.position = from * (1f - factor) + to * factor;
	}
}
