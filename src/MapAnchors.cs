/*
 * Finds map anchors by location id and shows or hides the effects of all anchors at once.
 */
using UnityEngine;

public class MapAnchors : MonoBehaviour
{
	public MapAnchor[] anchors;

	public MapAnchor GetAnchorForLocation(int locationId)
	{
		// For example, location 7 matches an object named "_map_button_7". The first match wins,
		// and null is returned when no anchor matches.
		var anchorName = "_map_button_" + locationId;

		for(int i = 0; i < anchors.Length; i++)
		{
			if(anchors[i].gameObject.name == anchorName)
			{
				return anchors[i];
			}
		}
		
		return null;
	}
	
	public void HideEffects()
	{
		for(int i = 0; i < anchors.Length; i++)
		{
			anchors[i].Hide();
		}
	}

	public void ShowEffects()
	{
		for(int i = 0; i < anchors.Length; i++)
		{
			anchors[i].Show();
		}
	}
}
