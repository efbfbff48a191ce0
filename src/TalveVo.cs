using UnityEngine;

/// <summary>
/// Older name of RSNGUITools.SetActive, kept for the files that still call it.
/// </summary>
public static class TalveVo
{
	public static void SetActive(GameObject go, bool state)
	{
		RSNGUITools.SetActive(go, state);
	}
}
