// Stand-in for NGUI's UIGrid: places its active children in a row of cellWidth.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public BetterList<Transform> GetChildList()
	{
		Transform t = transform;
		BetterList<Transform> list = new BetterList<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child != null && child.gameObject.activeSelf)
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
		BetterList<Transform> list = GetChildList();
		for (int i = 0; i < list.size; i++)
		{
			Transform t = list[i];
			// Always one row at y 0, and cellHeight is never used; NGUI's UIGrid also lays
			// children out in columns or wraps them by its arrangement settings.
			t.localPosition = new Vector3(cellWidth * i, 0f, t.localPosition.z);
		}
	}

	private void Start()
	{
		Reposition();
	}
}
