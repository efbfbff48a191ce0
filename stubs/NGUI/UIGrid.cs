// Stand-in for NGUI's UIGrid: places its children in rows or columns of cellWidth by cellHeight.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow = false;

	public BetterList<Transform> GetChildList()
	{
		Transform t = transform;
		BetterList<Transform> list = new BetterList<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || (child != null && child.gameObject.activeSelf))
				list.Add(child);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		BetterList<Transform> list = GetChildList();
		return index >= 0 && index < list.size ? list[index] : null;
	}

	public void Reposition()
	{
		repositionNow = false;
		BetterList<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		for (int i = 0; i < list.size; i++)
		{
			Transform t = list[i];
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f - cellHeight * y, depth)
				: new Vector3(cellWidth * y, 0f - cellHeight * x, depth);
			t.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}

	private void Start()
	{
		Reposition();
	}

	private void Update()
	{
		if (repositionNow)
			Reposition();
	}
}
