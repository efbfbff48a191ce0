/*
 * Turns touches on the enter-location background into screen switches. A horizontal swipe switches
 * the screen once per gesture, and a click or any held key switches it as well. After the first
 * click, the screen advances by itself once the player has been idle past a timeout. Only the
 * touch that started a gesture is followed until it is released.
 */
using UnityEngine;

public class EnterLocationBackgroundTouchCatcher : MonoBehaviour 
{
	public EnterLocationHUD enterLocationHUD;

	private bool _isDragStarted = false;
	private float _touchDeltaX = 0;
    private bool _scrollSended = false;
	private float _waitTime = 0;
	private bool _firstClickProcessed = false;

    private int _touchId = -1;
	/// <summary>
	/// Accumulated horizontal drag, in UI units, that a gesture must exceed to count as a swipe.
	/// </summary>
	private float _minSwipeDelata = 60f;
	/// <summary>
	/// Idle seconds before the screen auto-advances.
	/// </summary>
	private float _waitTimeOut = 3f;

    private void OnPress(bool isDown)
    {
        // The first press event starts a gesture and locks onto its touch id; presses from other
        // touches are ignored until release.
        if(!_isDragStarted)
        {
            _isDragStarted = true;
            _scrollSended = false;
            _touchDeltaX = 0;
            _waitTime = 0;
            _touchId = UICamera.currentTouchID;
        }

        if(_touchId != UICamera.currentTouchID)
        {
            return;
        }

        if(isDown)
        {
            return;
        }

        // Releasing the tracked touch ends the gesture and frees the id.
        _isDragStarted = false;
          _touchId = -1;
    }

    private void OnClick()
    {
    	enterLocationHUD.SwitchScreenState();
		_firstClickProcessed = true;
    }

	private void OnDrag(Vector2 delta)
    {
        if(!_isDragStarted)
          return;

        if(_touchId != UICamera.currentTouchID)
        {
            return;
        }

        // Drag deltas add up across frames. For example, -30 then -35 gives -65, which is past 60,
        // so SwitchScreenState(true) is called once; _scrollSended blocks further switches until
        // the next gesture.
        _touchDeltaX += delta.x;
        bool isSwipe = Mathf.Abs(_touchDeltaX) > _minSwipeDelata;

        if(isSwipe && !_scrollSended)
        {
			// сдвиг вправо
			if(_touchDeltaX < 0)
			{
		        _scrollSended = true;
		        _waitTime = 0;
                enterLocationHUD.SwitchScreenState(true);
			}
			
			// сдвиг влево
			else
			{
		        _scrollSended = true;
		        _waitTime = 0;
                enterLocationHUD.SwitchScreenState(false);
			}
		}
    }

    bool IsBlockAutoScrollByTutor()
	{
		if (EnterLocationHUD.Get == null)
		{
			return false;
		}
		return EnterLocationHUD.Get.IsBlockAutoScrollByTutor;
	}

    private void Update()
    {
    	// Input.anyKey stays true while a key is held, so the screen switch runs every frame in
    	// that time; this check comes before the Android TV and tutor guards.
    	if(Input.anyKey)
		{
			enterLocationHUD.SwitchScreenState();
			_firstClickProcessed = true;
		}

        if(evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
        {
            return;
        }

        if(EnterLocationHUD.windowFirstOpen == false)
        {
            return;
        }

        if(IsBlockAutoScrollByTutor())
        {
            return;
        }

        // The idle timer runs only between gestures and only after a click or key press has been
        // processed.
        if(!_isDragStarted && _firstClickProcessed)
        {
            _waitTime += Time.deltaTime;
        }

        if(_waitTime > _waitTimeOut)
        {
            _waitTime = 0;
            enterLocationHUD.SwitchScreenState(true);
        }
    }

	public void ResetToFirstClick()
	{
		// Stops idle time from building up until the next click or key press.
		_firstClickProcessed = false;
	}

	public void ResetWaitTime()
	{
		_waitTime = 0;
	}
}
