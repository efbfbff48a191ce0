using UnityEngine;

/// <summary>
/// NGUI helpers of the game: a null-safe SetActive and layer changes for a whole hierarchy.
/// </summary>
public static class RSNGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null)
		{
			return;
		}

		if (go.activeSelf != state)
		{
			go.SetActive(state);
		}
	}

	public static void RSSetActive(this GameObject go, bool state)
	{
		SetActive(go, state);
	}

	public static void SetLayerRecursively(this GameObject go, int layer)
	{
		if (go == null)
		{
			return;
		}

		go.layer = layer;

		Transform t = go.transform;

		for (int i = 0; i < t.childCount; i++)
		{
			SetLayerRecursively(t.GetChild(i).gameObject, layer);
		}
	}
}
