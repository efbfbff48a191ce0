// Stand-in for NGUI's UIWidget: a rectangle that keeps its colour, alpha, size, depth and pivot.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	[SerializeField] protected AspectRatioSource mKeepAspect = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	private Texture mTexture;

	// Turning the aspect lock on takes the current width over height as the ratio.
	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspect; }
		set
		{
			if (mKeepAspect == value)
				return;
			mKeepAspect = value;
			if (value != AspectRatioSource.Free && mHeight > 0)
				aspectRatio = (float)mWidth / mHeight;
		}
	}

	public Color color
	{
		get { return mColor; }
		set
		{
			mColor = value;
			MarkAsChanged();
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			mColor.a = value;
			MarkAsChanged();
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = Mathf.Max(2, value);
			if (mKeepAspect == AspectRatioSource.BasedOnWidth)
				mHeight = Mathf.Max(2, Mathf.RoundToInt(mWidth / aspectRatio));
			MarkAsChanged();
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = Mathf.Max(2, value);
			if (mKeepAspect == AspectRatioSource.BasedOnHeight)
				mWidth = Mathf.Max(2, Mathf.RoundToInt(mHeight * aspectRatio));
			MarkAsChanged();
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		// Only stores the pivot, so the rectangle shifts around the unchanged position; NGUI moves
		// the transform so the widget stays where it was on screen.
		set { mPivot = value; }
	}

	public Vector2 pivotOffset
	{
		get { return NGUIMath.GetPivotOffset(mPivot); }
	}

	public virtual Texture mainTexture
	{
		get { return mTexture; }
		// Stores any texture; NGUI's UIWidget takes the texture from its material and throws on
		// this setter.
		set { mTexture = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = transform;
			for (int i = 0; i < 4; i++)
				corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = Mathf.Max(2, w);
		mHeight = Mathf.Max(2, h);
		MarkAsChanged();
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		transform.localPosition = pos;
	}

	/// <summary>
	/// Empty here; in NGUI this flags the widget so its panel rebuilds its geometry.
	/// </summary>
	public virtual void MarkAsChanged()
	{
	}

	protected override void OnAnchor()
	{
		Transform t = transform;
		Vector3 pos = t.localPosition;
		Vector2 offset = pivotOffset;
		Vector3[] lc = localCorners;
		float left = pos.x + lc[0].x;
		float right = pos.x + lc[2].x;
		float bottom = pos.y + lc[0].y;
		float top = pos.y + lc[2].y;

		if (leftAnchor.target != null)
			left = AnchorValue(GetTargetCorners(leftAnchor.target), leftAnchor, true);
		if (rightAnchor.target != null)
			right = AnchorValue(GetTargetCorners(rightAnchor.target), rightAnchor, true);
		if (bottomAnchor.target != null)
			bottom = AnchorValue(GetTargetCorners(bottomAnchor.target), bottomAnchor, false);
		if (topAnchor.target != null)
			top = AnchorValue(GetTargetCorners(topAnchor.target), topAnchor, false);

		mWidth = Mathf.Max(2, Mathf.RoundToInt(right - left));
		mHeight = Mathf.Max(2, Mathf.RoundToInt(top - bottom));
		pos.x = left + offset.x * (right - left);
		pos.y = bottom + offset.y * (top - bottom);
		t.localPosition = pos;
	}

	private static float AnchorValue(Vector3[] corners, AnchorPoint ap, bool horizontal)
	{
		float a = horizontal ? corners[0].x : corners[0].y;
		float b = horizontal ? corners[2].x : corners[2].y;
		return a + (b - a) * ap.relative + ap.absolute;
	}
}
