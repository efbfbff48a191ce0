/*
 * Fits a frame widget around a chosen UI widget, either by tweening or instantly, and shows or
 * hides four arrow sprites. Awake caches the tween components on this GameObject and records the
 * frame's starting size as a minimum. When enabled, a coroutine waits one frame and then fits the
 * frame to the current selection.
 */
using UnityEngine;
using System.Collections;

public class SelectionFrame : MonoBehaviour
{
	int _minH;	
	int _minW;
	TweenGlobalPosition _tweenPosition;
	TweenWidth _tweenWidth;
	TweenHeight _tweenHeight;
	UIPlayTween _tweenPlay;

	public UIWidget widget;
	
	public UISprite arrowLeft;
	public UISprite arrowTop;
	public UISprite arrowRight;
	public UISprite arrowDown;	

	void Awake()
	{
		_tweenPosition = GetComponent<TweenGlobalPosition>();
		_tweenWidth = GetComponent<TweenWidth>();
		_tweenHeight = GetComponent<TweenHeight>();
		_tweenPlay = GetComponent<UIPlayTween>();
		
		// Awake must run before SetSize, since the tweens are fetched above and this starting size
		// becomes the floor for animated resizing.
		_minW = widget.width;
		_minH = widget.height;
	}

	public void SetSize(UIWidget widgetToSelect, bool animated = true)
	{
		if(animated)
		{
			_tweenWidth.from = widget.width;
			// Example: with a minimum of 100 and a target width of 60, the tween runs to 100.
			_tweenWidth.to = Mathf.Max(_minW, widgetToSelect.width);	
			
			_tweenHeight.from = widget.height;
			_tweenHeight.to = Mathf.Max(_minH, widgetToSelect.height);
			
			widget.pivot = widgetToSelect.pivot;
			
			_tweenPosition.from = widget.transform.position;
			_tweenPosition.to = widgetToSelect.transform.position;
			
			// Restarts each tween from the from values just set.
			_tweenPlay.resetOnPlay = true;
			_tweenPlay.Play(true);
		}
		else
		{
			// The instant path copies the target size without applying the minimum.
			transform.position = widgetToSelect.transform.position;
			widget.pivot = widgetToSelect.pivot;
			widget.width = widgetToSelect.width;
			widget.height = widgetToSelect.height;
		}
	}
	
	public void SetEnabledArrows(bool isLeft, bool isTop, bool isRight, bool isDown)
	{
		RSNGUITools.SetActive(arrowLeft.gameObject, isLeft);
		RSNGUITools.SetActive(arrowRight.gameObject, isRight);
		RSNGUITools.SetActive(arrowTop.gameObject, isTop);
		RSNGUITools.SetActive(arrowDown.gameObject, isDown);
	}

	void OnEnable()
	{
		StartCoroutine(EnablingSelection());
	}

	IEnumerator EnablingSelection()
	{
		if(UICamera.selectedObject == null)
			yield break;
		
		// Waits one frame, so selection is checked again before use.
		yield return null;			
		
		if(UICamera.selectedObject != null)
		{
			FrameSelection widget = UICamera.selectedObject.GetComponent<FrameSelection>();
			if(widget != null)
			{
				if(widget.widgetToSelect != null)
				{
					SetSize(widget.widgetToSelect);
				}
				else if(widget.GetComponent<UIWidget>() != null)
				{
					// Falls back to the selected object's own widget.
					SetSize(widget.GetComponent<UIWidget>());	
				}
			}
		}
	}
}
