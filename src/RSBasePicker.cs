using UnityEngine;

/// <summary>
/// Base of the recycling list pickers: a fixed set of row widgets (_widgets) shows a window of
/// the content; UpdateWidget fills one row with one content index. Gamepad moves use the item
/// size steps that CalcItemSize works out.
/// </summary>
public abstract class RSBasePicker : MonoBehaviour
{
	public RSScrollView scrollView;

	public UIWidget itemPrefab;

	public UIWidget[] _widgets = new UIWidget[0];

	[HideInInspector]
	public UIWidget[] items;

	[HideInInspector]
	public int itemCount;

	/// <summary>
	/// Index of the selected content element, used to scroll by whole rows on a new selection.
	/// </summary>
	[HideInInspector]
	public int currentSelectedElement;

	protected Vector3 _itemSize;
	protected Vector3 _moveUp;
	protected Vector3 _moveDown;
	protected Vector3 _moveLeft;
	protected Vector3 _moveRight;

	private int _firstContentIndex;

	public abstract void UpdateWidget(int widgetIndex, int contentIndex);

	public virtual void Init()
	{
		currentSelectedElement = 0;
		_firstContentIndex = 0;
		CalcItemSize();
	}

	public virtual void Setup(int count)
	{
		itemCount = count;
		Reset(count);
	}

	/// <summary>
	/// Shows the content from its start.
	/// </summary>
	public void Reset(int count)
	{
		ResetAtIndex(count, 0);
	}

	/// <summary>
	/// Shows the content from the given index; widgets past the end are filled with indices past
	/// the content, which the pickers show empty.
	/// </summary>
	public void ResetAtIndex(int count, int index)
	{
		itemCount = count;
		_firstContentIndex = Mathf.Max(0, index);

		if (_widgets == null)
		{
			return;
		}

		for (int i = 0; i < _widgets.Length; i++)
		{
			UpdateWidget(i, _firstContentIndex + i);
		}
	}

	public void ScrollOnItemSelect(Transform item, int index)
	{
		if (scrollView != null && scrollView.draggablePanel != null && index != currentSelectedElement)
		{
			scrollView.draggablePanel.MoveRelative(new Vector3(0f, (index - currentSelectedElement) * scrollView.spacing, 0f));
		}

		currentSelectedElement = index;
	}

	public virtual GameObject GetItem(int contentIndex)
	{
		int widgetIndex = contentIndex - _firstContentIndex;

		if (_widgets == null || widgetIndex < 0 || widgetIndex >= _widgets.Length)
		{
			return null;
		}

		return _widgets[widgetIndex].gameObject;
	}

	protected virtual void Move(float delta)
	{
		if (scrollView != null && scrollView.draggablePanel != null && scrollView.draggablePanel.dragEnabled)
		{
			scrollView.draggablePanel.MoveRelative(new Vector3(0f, delta, 0f));
		}
	}

	protected virtual void CalcItemSize()
	{
		if (_widgets == null || _widgets.Length == 0)
		{
			return;
		}

		_itemSize = new Vector3(_widgets[0].width, _widgets[0].height, 0f);
		_moveUp = new Vector3(0f, _itemSize.y, 0f);
		_moveDown = new Vector3(0f, -_itemSize.y, 0f);
		_moveLeft = new Vector3(_itemSize.x, 0f, 0f);
		_moveRight = new Vector3(-_itemSize.x, 0f, 0f);
	}
}
