// Stand-in for NGUI's UIKeyNavigation: explicit or nearest neighbours that arrow keys move the selection to.
using UnityEngine;

public class UIKeyNavigation : MonoBehaviour
{
	public enum Constraint
	{
		None,
		Vertical,
		Horizontal,
		Explicit,
	}

	public Constraint constraint = Constraint.None;

	private GameObject mOnUp;
	private GameObject mOnDown;
	private GameObject mOnLeft;
	private GameObject mOnRight;

	public GameObject onUp
	{
		get { return mOnUp; }
		set { mOnUp = value; }
	}

	public GameObject onDown
	{
		get { return mOnDown; }
		set { mOnDown = value; }
	}

	public GameObject onLeft
	{
		get { return mOnLeft; }
		set { mOnLeft = value; }
	}

	public GameObject onRight
	{
		get { return mOnRight; }
		set { mOnRight = value; }
	}

	public GameObject GetLeft()
	{
		if (NGUITools.GetActive(mOnLeft))
			return mOnLeft;
		if (constraint == Constraint.Vertical || constraint == Constraint.Explicit)
			return null;
		return Get(new Vector3(-1f, 0f, 0f), true);
	}

	public GameObject GetRight()
	{
		if (NGUITools.GetActive(mOnRight))
			return mOnRight;
		if (constraint == Constraint.Vertical || constraint == Constraint.Explicit)
			return null;
		return Get(new Vector3(1f, 0f, 0f), true);
	}

	public GameObject GetUp()
	{
		if (NGUITools.GetActive(mOnUp))
			return mOnUp;
		if (constraint == Constraint.Horizontal || constraint == Constraint.Explicit)
			return null;
		return Get(new Vector3(0f, 1f, 0f), false);
	}

	public GameObject GetDown()
	{
		if (NGUITools.GetActive(mOnDown))
			return mOnDown;
		if (constraint == Constraint.Horizontal || constraint == Constraint.Explicit)
			return null;
		return Get(new Vector3(0f, -1f, 0f), false);
	}

	// The nearest other active navigation object in that direction, off-axis distance weighted double.
	protected GameObject Get(Vector3 dir, bool horizontal)
	{
		Vector3 me = transform.position;
		GameObject best = null;
		float bestDist = float.MaxValue;
		Object[] all = Object.FindObjectsOfType(typeof(UIKeyNavigation));
		for (int i = 0; i < all.Length; i++)
		{
			UIKeyNavigation nav = (UIKeyNavigation)all[i];
			if (nav == null || nav == this || !NGUITools.GetActive(nav))
				continue;
			Vector3 d = nav.transform.position - me;
			float along = d.x * dir.x + d.y * dir.y;
			if (along <= 0f)
				continue;
			float across = horizontal ? d.y : d.x;
			float dist = along * along + 2f * across * across;
			if (dist < bestDist)
			{
				bestDist = dist;
				best = nav.gameObject;
			}
		}
		return best;
	}

	protected virtual void OnKey(KeyCode key)
	{
		if (!NGUITools.GetActive(this))
			return;
		GameObject go = null;
		switch (key)
		{
			case KeyCode.LeftArrow:
				go = GetLeft();
				break;
			case KeyCode.RightArrow:
				go = GetRight();
				break;
			case KeyCode.UpArrow:
				go = GetUp();
				break;
			case KeyCode.DownArrow:
				go = GetDown();
				break;
			// Shift is ignored, so Tab always tries right first; NGUI tries left first while Shift
			// is held.
			case KeyCode.Tab:
				go = GetRight();
				if (go == null) go = GetDown();
				if (go == null) go = GetUp();
				if (go == null) go = GetLeft();
				break;
		}
		if (go != null)
			UICamera.selectedObject = go;
	}
}
