using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The HUD container of the reward items that fly from a drop to their counters. CreateItem adds
/// a hidden item with its shadow; DropItem2.ShowDrop starts its flight and RemoveItem drops it
/// when it has landed.
/// </summary>
public class Drop : MonoBehaviour
{
	public GameObject itemPrefab;
	public GameObject shadowPrefab;
	public Transform target;

	private List<DropItem2> _items = new List<DropItem2>();

	public List<DropItem2> items
	{
		get { return _items; }
	}

	public DropItem2 CreateItem(DropData dropData)
	{
		if (itemPrefab == null)
		{
			return null;
		}

		GameObject itemObject = NGUITools.AddChild(gameObject, itemPrefab);
		DropItem2 item = itemObject.GetComponent<DropItem2>();
		if (item == null)
		{
			item = itemObject.AddComponent<DropItem2>();
		}
		item.drop = this;

		GameObject shadow = shadowPrefab != null ? NGUITools.AddChild(gameObject, shadowPrefab) : new GameObject("DropShadow");
		shadow.SetActive(false);
		item.AddShadow(shadow);
		item.SetDropData(dropData);
		item.SetTarget(target != null ? target.localPosition : Vector3.zero);
		itemObject.SetActive(false);

		_items.Add(item);
		return item;
	}

	/// <summary>
	/// True when the item was in the drop and is now taken out of it.
	/// </summary>
	public bool RemoveItem(DropItem2 item)
	{
		return _items.Remove(item);
	}
}
