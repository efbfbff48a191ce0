// Stand-in for NGUI's UITexture: a widget that keeps its texture and UV rectangle.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] private Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}
}
