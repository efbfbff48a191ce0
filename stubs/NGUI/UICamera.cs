// Stand-in for NGUI's UICamera: keeps the selection and delivers the host's clicks, presses, drags and keys as NGUI messages.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	private static GameObject mSelected;
	private static int mCheckedFrame = -1;
	private static Camera mCurrentCamera;

	public static UICamera current;
	public static int currentTouchID = -1;

	public static Camera mainCamera
	{
		get
		{
			UICamera cam = First();
			Camera c = cam != null ? cam.GetComponent<Camera>() : null;
			return c != null ? c : Camera.main;
		}
	}

	public static Camera currentCamera
	{
		get { return mCurrentCamera != null ? mCurrentCamera : mainCamera; }
		set { mCurrentCamera = value; }
	}

	public static GameObject selectedObject
	{
		get
		{
			if (!ReferenceEquals(mSelected, null) && mSelected == null)
				mSelected = null;
			// Once a frame: an object left over from before an engine reset is no longer in the scene.
			if (mSelected != null && mCheckedFrame != Time.frameCount)
			{
				mCheckedFrame = Time.frameCount;
				if (System.Array.IndexOf(EngineLoop.GetRootObjects(), mSelected.transform.root.gameObject) < 0)
					mSelected = null;
			}
			return mSelected;
		}
		set
		{
			GameObject old = selectedObject;
			if (old == value)
				return;
			mSelected = null;
			if (old != null)
				Notify(old, "OnSelect", false);
			mSelected = value;
			if (value != null)
				Notify(value, "OnSelect", true);
		}
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// Stand-in only: the host's tap on an object (press, selection, release, click), as NGUI delivers it.
	public static void Click(GameObject go)
	{
		Press(go, true);
		Press(go, false);
		Send(go, "OnClick", null);
	}

	// Stand-in only: a press (true) or release (false) on an object; a press selects it.
	public static void Press(GameObject go, bool isPressed)
	{
		if (isPressed && go != null && go.activeInHierarchy)
			selectedObject = go;
		Send(go, "OnPress", isPressed);
	}

	// Stand-in only: a drag by delta (pixels) over an object.
	public static void Drag(GameObject go, Vector2 delta)
	{
		Send(go, "OnDrag", delta);
	}

	// Stand-in only: a key press sent to the selected object.
	public static void Key(KeyCode key)
	{
		GameObject go = selectedObject;
		if (go != null)
			Send(go, "OnKey", key);
	}

	// Stand-in only: makes an object the selection (OnSelect(false) to the old one, OnSelect(true) to the new).
	public static void Select(GameObject go)
	{
		selectedObject = go;
	}

	private static void Send(GameObject go, string funcName, object obj)
	{
		if (go == null)
			return;
		UICamera prev = current;
		current = First();
		int prevTouch = currentTouchID;
		currentTouchID = -1;
		try
		{
			Notify(go, funcName, obj);
		}
		finally
		{
			current = prev;
			currentTouchID = prevTouch;
		}
	}

	private static UICamera First()
	{
		return (UICamera)Object.FindObjectOfType(typeof(UICamera));
	}
}
