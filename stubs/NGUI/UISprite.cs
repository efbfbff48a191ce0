// Stand-in for NGUI's UISprite: a widget that keeps its atlas, sprite name and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] private string mSpriteName = "";
	[SerializeField] private float mFillAmount = 1f;
	private UIAtlas mAtlas;

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			mSpriteName = value;
			MarkAsChanged();
		}
	}

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			mFillAmount = Mathf.Clamp01(value);
			MarkAsChanged();
		}
	}
}
