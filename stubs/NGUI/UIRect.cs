// Stand-in for NGUI's UIRect: the base of widgets and panels (alpha, corners, anchors, parent rect).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	// The alpha drawn: this rect's own times its parent rect's (a panel's for its widgets).
	public float finalAlpha
	{
		get { return parent != null ? alpha * parent.finalAlpha : alpha; }
	}

	public abstract Vector3[] localCorners { get; }

	public abstract Vector3[] worldCorners { get; }

	public UIRect parent
	{
		get
		{
			Transform t = transform.parent;
			while (t != null)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null)
					return r;
				t = t.parent;
			}
			return null;
		}
	}

	public bool isAnchored
	{
		get
		{
			return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null;
		}
	}

	public void Update()
	{
		if (isAnchored)
			UpdateAnchors();
	}

	public void UpdateAnchors()
	{
		OnAnchor();
	}

	protected virtual void OnAnchor()
	{
	}

	// The four corners of an anchor's target in this rect's parent space (bottom-left, top-left, top-right, bottom-right).
	protected Vector3[] GetTargetCorners(Transform target)
	{
		UIRect rect = target.GetComponent<UIRect>();
		Vector3[] corners;
		if (rect != null)
		{
			corners = rect.worldCorners;
		}
		else
		{
			Vector3 p = target.position;
			corners = new Vector3[] { p, p, p, p };
		}
		Transform parentTrans = transform.parent;
		if (parentTrans != null)
		{
			for (int i = 0; i < 4; i++)
				corners[i] = parentTrans.InverseTransformPoint(corners[i]);
		}
		return corners;
	}
}
