/*
 * MonoBehaviour bridge to the native overlay library. It sizes the native director to the screen
 * on Start, draws on OnPostRender, forwards the first touch from OnGUI, and exposes pause, resume
 * and destroy.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using IJavaObject = System.IntPtr;

public class fzPlugin : MonoBehaviour
{
	private const string FUNZAY_NATIVE_MODULE = "funzay";
	private bool inTouch;
	
	[DllImport(FUNZAY_NATIVE_MODULE)] 
	private static extern void FzDirector_init(int width, int height);
	
	[DllImport(FUNZAY_NATIVE_MODULE)] 
	private static extern void FzDirector_draw();
	
	[DllImport(FUNZAY_NATIVE_MODULE)] 
	private static extern int FzDirector_touch(int touchEvent, float x, float y);
	
	[DllImport(FUNZAY_NATIVE_MODULE)] 
	private static extern int FzDirector_state(int state);
	
	[DllImport(FUNZAY_NATIVE_MODULE)] 
	private static extern void FzDirector_destroy();
    
	// Use this for initialization
	void Start() {
		FzDirector_init(Screen.width, Screen.height);
	}

	void OnPostRender() {
		FzDirector_draw();
	}
	
	void OnGUI() {
		if(Event.current.isMouse && Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			int touchEvent = -1;
			switch(touch.phase) {
				case TouchPhase.Began:
					touchEvent = (int)TouchEventType.TOUCH_DOWN;
					this.inTouch = true;
					break;
				case TouchPhase.Moved:
					touchEvent = (int)TouchEventType.TOUCH_MOVE;
					break;
				case TouchPhase.Ended:
					touchEvent = (int)TouchEventType.TOUCH_UP;
					break;
				case TouchPhase.Canceled:
					touchEvent = (int)TouchEventType.TOUCH_CANCEL;
					break;
				// Other phases, such as Stationary, return without a call.
				default:
					return;
			}
			
			// A gesture is forwarded only after a Began phase sets inTouch. Once the native side
			// returns 0, the flag clears and later phases are ignored until the next Began.
			if(this.inTouch) {
				// Unity measures y from the bottom edge, and the subtraction gives the native side
				// y from the top: with a height of 1920, a touch at y=100 is sent as 1820.
				int needRedraw = FzDirector_touch(touchEvent, touch.position.x, Screen.height - touch.position.y);
				if(needRedraw == 0) {
					this.inTouch = false;
				}
			}
		}
	}
 
	public void OnDestroy() {
		FzDirector_destroy();
	}
	
	public void OnPauseGame() {
		FzDirector_state((int)FzStates.PAUSE);
	}
	
	public void OnResumeGame() {
		FzDirector_state((int)FzStates.ACTIVE);
	}
	
	public bool isInTouch() {
		return inTouch;
	}
}
