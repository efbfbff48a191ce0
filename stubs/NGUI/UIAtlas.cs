// Stand-in for NGUI's UIAtlas: a plain atlas holder with its replacement reference.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	private UIAtlas mReplacement;

	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value != this ? value : null; }
	}
}
