using UnityEngine;

/// <summary>
/// A picker's scroll view: the draggable panel and the spacing between rows.
/// </summary>
public class RSScrollView : MonoBehaviour
{
	public RSDraggablePanel draggablePanel;

	public float spacing = 100f;
}
