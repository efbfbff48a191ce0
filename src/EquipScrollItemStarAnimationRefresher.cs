/*
 * Applies a fixed width and height to a widget each time the component is enabled, or on demand.
 */
using UnityEngine;

public class EquipScrollItemStarAnimationRefresher : MonoBehaviour {

    public UIWidget targetObject;
    public int dimensionWidth = 100;
    public int dimensionHeght = 100;

    public void ResetDimensionSize()
    {
        targetObject.SetDimensions ( dimensionWidth, dimensionHeght );
    }
	
	void OnEnable() {
        targetObject.SetDimensions ( dimensionWidth, dimensionHeght );
        // Disabling itself makes the resize run once per enable.
        enabled = false;
	}
}
