// Stand-in for NGUI's UIScrollView: moves its content and its panel's clip offset together.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	// Pixels moved per unit of Scroll().
	private const float ScrollPixels = 1000f;

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public bool dragEnabled = true;

	private UIPanel mPanel;
	private bool mStartSaved;
	private Vector3 mStartPosition;
	private Vector2 mStartClipOffset;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
				if (mPanel == null)
					mPanel = gameObject.AddComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	public bool canMoveHorizontally
	{
		get
		{
			return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f);
		}
	}

	public bool canMoveVertically
	{
		get
		{
			return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f);
		}
	}

	private void Awake()
	{
		SaveStart();
	}

	private void SaveStart()
	{
		if (mStartSaved)
			return;
		mStartSaved = true;
		mStartPosition = transform.localPosition;
		mStartClipOffset = panel.clipOffset;
	}

	public void MoveRelative(Vector3 relative)
	{
		SaveStart();
		transform.localPosition = transform.localPosition + relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
	}

	// Brings the content back to where it started.
	public void ResetPosition()
	{
		SaveStart();
		transform.localPosition = mStartPosition;
		panel.clipOffset = mStartClipOffset;
	}

	// Content bounds are not measured here, so nothing is ever out of bounds.
	public bool RestrictWithinBounds(bool instant)
	{
		return false;
	}

	// No scroll bars are drawn here.
	public void UpdateScrollbars(bool recalculateBounds)
	{
	}

	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || !dragEnabled)
			return;
		if (canMoveVertically)
			MoveRelative(new Vector3(0f, -delta * ScrollPixels, 0f));
		else if (canMoveHorizontally)
			MoveRelative(new Vector3(delta * ScrollPixels, 0f, 0f));
	}
}
