// Stand-in for NGUI's UILabel: a widget that keeps its text, font and font size.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";
	[SerializeField] private int mFontSize = 16;
	private UIFont mFont;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			MarkAsChanged();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	// Loads this label's settings into NGUIText for the measuring functions.
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.rectWidth = width;
		NGUIText.rectHeight = height;
	}
}
