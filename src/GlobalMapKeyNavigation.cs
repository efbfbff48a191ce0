/*
 * Holds four inspector-assigned neighbour anchors and axis names; NavigateTo moves the map to a
 * given anchor when it is not null.
 */
using UnityEngine;

public class GlobalMapKeyNavigation : MonoBehaviour 
{
	public MapAnchor left;
	public MapAnchor right;
	public MapAnchor up;
	public MapAnchor down;
	
	public string AxisHorizontal = "Horizontal";
	public string AxisVertical = "Vertical";
	
	void Update()
	{
	}
	
	void NavigateTo(MapAnchor anchor)
	{
		if (anchor != null)
		{
			GlobalMap.Get.MoveToMapAnchor(anchor);
		}
	}
}
