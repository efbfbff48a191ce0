using UnityEngine;

/// <summary>
/// The draggable content of a picker's scroll view: dragging can be switched off, the content
/// size can be forced, and the content can be moved by an offset.
/// </summary>
public class RSDraggablePanel : MonoBehaviour
{
	public bool dragEnabled = true;

	private float _contentCustomSize = -1f;

	public void SetContentCustomSize(float size)
	{
		_contentCustomSize = size;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
	}
}
