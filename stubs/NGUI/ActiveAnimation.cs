// Stand-in for NGUI's ActiveAnimation: plays a clip on an Animation, then fires onFinished and disables the object if asked.
// The AnimationOrTween enums live in the game's own code, so Play takes them as type parameters and reads their values:
// Direction -1 reverse, 0 toggle, 1 forward; EnableCondition 1 enable then play; DisableCondition -1 after reverse, 1 after forward.
using System.Collections.Generic;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	public static ActiveAnimation current;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private Animation mAnim;
	private string mClip;
	private int mLastDirection = 1;
	private int mDisableDirection;
	private bool mNotify;
	private int mStartFrame;

	public static ActiveAnimation Play<TDirection, TEnable>(Animation anim, string clipName, TDirection playDirection, TEnable enableBeforePlay)
		where TDirection : struct, System.Enum
		where TEnable : struct, System.Enum
	{
		return Play(anim, clipName, System.Convert.ToInt32(playDirection), System.Convert.ToInt32(enableBeforePlay), 0);
	}

	public static ActiveAnimation Play<TDirection, TEnable, TDisable>(Animation anim, string clipName, TDirection playDirection, TEnable enableBeforePlay, TDisable disableCondition)
		where TDirection : struct, System.Enum
		where TEnable : struct, System.Enum
		where TDisable : struct, System.Enum
	{
		return Play(anim, clipName, System.Convert.ToInt32(playDirection), System.Convert.ToInt32(enableBeforePlay), System.Convert.ToInt32(disableCondition));
	}

	public static ActiveAnimation Play<TDirection, TEnable, TDisable>(Animation anim, string clipName, TDirection playDirection, TEnable enableBeforePlay, TDisable disableCondition, bool dualState)
		where TDirection : struct, System.Enum
		where TEnable : struct, System.Enum
		where TDisable : struct, System.Enum
	{
		return Play(anim, clipName, System.Convert.ToInt32(playDirection), System.Convert.ToInt32(enableBeforePlay), System.Convert.ToInt32(disableCondition));
	}

	private static ActiveAnimation Play(Animation anim, string clipName, int playDirection, int enableBeforePlay, int disableCondition)
	{
		if (anim == null)
			return null;
		GameObject go = anim.gameObject;
		if (!NGUITools.GetActive(go))
		{
			if (enableBeforePlay != 1)
				return null;
			NGUITools.SetActive(go, true);
		}
		ActiveAnimation aa = go.GetComponent<ActiveAnimation>();
		if (aa == null)
			aa = go.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;
		aa.mClip = clipName;
		aa.mDisableDirection = disableCondition;
		aa.mLastDirection = playDirection == 0 ? -aa.mLastDirection : playDirection;
		aa.mNotify = true;
		aa.mStartFrame = Time.frameCount;
		aa.enabled = true;
		if (string.IsNullOrEmpty(clipName))
		{
			anim.Play();
		}
		else
		{
			anim.Play(clipName);
			AnimationState state = anim[clipName];
			if (state != null && aa.mLastDirection < 0)
			{
				state.speed = -Mathf.Abs(state.speed);
				state.time = state.length;
			}
		}
		return aa;
	}

	// Finished once the clip stops playing, at the earliest on the frame after it starts.
	private void Update()
	{
		if (!mNotify || Time.frameCount <= mStartFrame)
			return;
		if (mAnim != null && (string.IsNullOrEmpty(mClip) ? mAnim.isPlaying : mAnim.IsPlaying(mClip)))
			return;
		mNotify = false;
		enabled = false;
		if (current != null)
			return;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
			if (mDisableDirection != 0 && mLastDirection == mDisableDirection)
				NGUITools.SetActive(gameObject, false);
		}
		finally
		{
			current = null;
		}
	}
}
