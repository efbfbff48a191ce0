// Stand-in for NGUI's UIPlayTween: plays the tweens of one group on its target and fires onFinished when they are all done.
// The AnimationOrTween enums live in the game's own code, so the condition is held as a System.Enum.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public int tweenGroup = 0;
	public bool resetOnPlay = false;
	// An AnimationOrTween.DisableCondition: -1 after reverse, 0 never, 1 after forward.
	public System.Enum disableWhenFinished;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private GameObject mTweenTarget;
	private int mActive = 0;
	private bool mLastForward = true;

	public void Play(bool forward)
	{
		mActive = 0;
		GameObject go = mTweenTarget == null ? gameObject : mTweenTarget;
		if (!NGUITools.GetActive(go))
			return;

		mLastForward = forward;
		bool activated = false;
		UITweener[] tweens = go.GetComponents<UITweener>();
		for (int i = 0; i < tweens.Length; i++)
		{
			UITweener tw = tweens[i];
			if (tw.tweenGroup != tweenGroup)
				continue;
			activated = true;
			++mActive;
			if (tw.onFinished == null)
				tw.onFinished = new List<EventDelegate>();
			if (resetOnPlay)
			{
				tw.Play(forward);
				tw.ResetToBeginning();
			}
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			tw.Play(forward);
		}

		// Nothing of this group to play: the play is over at once.
		if (!activated)
		{
			mActive = 1;
			OnFinished();
		}
	}

	private void OnFinished()
	{
		if (--mActive != 0 || current != null)
			return;
		current = this;
		try
		{
			EventDelegate.Execute(onFinished);
			int disable = disableWhenFinished == null ? 0 : System.Convert.ToInt32(disableWhenFinished);
			if (disable != 0 && (disable > 0) == mLastForward)
				NGUITools.SetActive(mTweenTarget == null ? gameObject : mTweenTarget, false);
		}
		finally
		{
			current = null;
		}
	}
}
