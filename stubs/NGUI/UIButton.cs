// Stand-in for NGUI's UIButton: runs its onClick delegates on OnClick while enabled and swaps its target's sprite by state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] private string mNormalSprite;
	[SerializeField] private string mHoverSprite;
	[SerializeField] private string mPressedSprite;
	[SerializeField] private string mDisabledSprite;
	[SerializeField] private bool mIsEnabled = true;
	private GameObject mTweenTarget;
	private bool mPressed;

	public GameObject tweenTarget
	{
		get { return mTweenTarget != null ? mTweenTarget : gameObject; }
		set { mTweenTarget = value; }
	}

	public bool isEnabled
	{
		// Reads the mIsEnabled flag, so a button with no collider still counts as enabled here;
		// NGUI's UIButton counts as enabled only while its collider is enabled.
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
				col.enabled = value;
			UpdateSprite();
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UpdateSprite();
		}
	}

	public string hoverSprite
	{
		get { return mHoverSprite; }
		// Kept but never shown, since UpdateSprite never picks it; NGUI shows the hover sprite
		// while the pointer is over the button.
		set { mHoverSprite = value; }
	}

	public string pressedSprite
	{
		get { return mPressedSprite; }
		set
		{
			mPressedSprite = value;
			UpdateSprite();
		}
	}

	public string disabledSprite
	{
		get { return mDisabledSprite; }
		set
		{
			mDisabledSprite = value;
			UpdateSprite();
		}
	}

	private void UpdateSprite()
	{
		GameObject target = tweenTarget;
		if (target == null)
			return;
		UISprite sprite = target.GetComponent<UISprite>();
		if (sprite == null)
			return;
		string name = !mIsEnabled ? mDisabledSprite : (mPressed ? mPressedSprite : mNormalSprite);
		if (!string.IsNullOrEmpty(name))
			sprite.spriteName = name;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled)
			return;
		mPressed = isPressed;
		UpdateSprite();
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}
