using UnityEngine;

/// <summary>
/// The draggable content of a picker's scroll view: dragging can be switched off, the content
/// size can be forced, and the content can be moved by an offset. onDragStart runs when a drag
/// begins.
/// </summary>
public class RSDraggablePanel : MonoBehaviour
{
	public bool dragEnabled = true;

	public System.Action onDragStart;

	private float _contentCustomSize = -1f;

	private bool _isDragging;

	public void SetContentCustomSize(float size)
	{
		_contentCustomSize = size;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
	}

	private void OnPress(bool isPressed)
	{
		_isDragging = false;
	}

	private void OnDrag(Vector2 delta)
	{
		if (!dragEnabled)
		{
			return;
		}

		if (!_isDragging)
		{
			_isDragging = true;

			if (onDragStart != null)
			{
				onDragStart();
			}
		}

		MoveRelative(new Vector3(0f, delta.y, 0f));
	}
}
