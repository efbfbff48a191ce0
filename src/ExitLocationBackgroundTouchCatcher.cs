/*
 * Turns horizontal swipes on the background into screen switches for the exit HUD. Once any key
 * has been pressed, it also advances the screen automatically after a stretch without touches.
 */
using UnityEngine;

public class ExitLocationBackgroundTouchCatcher : MonoBehaviour
{
	private bool _isDragStarted = false;
	private int _touchId = -1;
	private float _touchDeltaX = 0f;
	private float _minSwipeDelata = 60f;
	
	private bool _scrollSended = false;
	public ExitLocationHUD exitLocationHUD;
	public bool IsBlockAutoScroll;

	private float _waitTime = 0f;
	private float _waitTimeOut = 3f; 
	
	void OnPress (bool isDown)
	{
		if (!_isDragStarted)
		{
			// The first press claims the touch id; presses and drags from other touches are
			// ignored until that touch is released.
			_isDragStarted = true;
			_scrollSended = false;
			_touchDeltaX = 0f;
			_waitTime = 0f;
			_touchId = UICamera.currentTouchID;
		}

		if (_touchId != UICamera.currentTouchID)
		{
			return;
		}
		
		if (!isDown)
		{
			_isDragStarted = false;
			_touchId = -1;
		}
	}

	void OnClick()
	{
		exitLocationHUD.OnFreeClick();
	}
	
	void OnDrag(Vector2 delta)
	{
		if (IsBlockAutoScroll)
		{
			return;
		}

		if (!_isDragStarted || _touchId != UICamera.currentTouchID)
		{
			return;
		}
		
		_touchDeltaX += delta.x;
		
		// Deltas add up over the whole drag, and _scrollSended allows one switch per press. Past
		// 60 units, a left swipe sends true and a right swipe sends false.
		bool swipeGoodValue = Mathf.Abs(_touchDeltaX) > _minSwipeDelata;
		
		if (swipeGoodValue && !_scrollSended)
		{
			if (_touchDeltaX < 0)
			{
				_scrollSended = true;
				_waitTime = 0f;
				exitLocationHUD.SwitchScreenState( true);
			}
			else
			{
				_scrollSended = true;
				_waitTime = 0f;
				exitLocationHUD.SwitchScreenState( false);
			}
		}
	}
	
	private bool _firstClickProcessed = false;

	void Update()
	{
		if (Input.anyKey)
		{
			exitLocationHUD.OnFreeClick();
			_firstClickProcessed = true;
		}
		
		if (IsBlockAutoScroll)
		{
			return;
		}

		// The idle timer runs only after a key press and while no touch is held; past 3 seconds it
		// switches forward and starts again.
		if (!_isDragStarted && _firstClickProcessed  )
		{
			_waitTime += Time.deltaTime;
		}
		
		if (_waitTime > _waitTimeOut)
		{
			_waitTime = 0f;
			exitLocationHUD.SwitchScreenState( true);
		}
	}

	public void ResetWaitTime()
	{
		_waitTime = 0f;
	}
}
