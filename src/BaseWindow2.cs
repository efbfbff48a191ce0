using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game's windows. LoadUI instantiates the window prefab (inactive); Show hands it to
/// WindowManager, which activates it and calls OnShow; Hide goes back through WindowManager, which
/// calls OnHide. Windows call Release from OnHide to destroy themselves.
/// </summary>
public class BaseWindow2 : MonoBehaviour
{
	public BaseWindowParams windowParams;

	public ChildPanel[] childPanels = new ChildPanel[0];

	public bool isShown;

	public GameObject StartSelectedObject { get; set; }

	private UIPanel _panel;

	public UIPanel panel
	{
		get
		{
			if (_panel == null)
			{
				_panel = GetComponent<UIPanel>();
				if (_panel == null)
				{
					_panel = gameObject.AddComponent<UIPanel>();
				}
			}
			return _panel;
		}
	}

	public static BaseWindow2 LoadUI(string name)
	{
		GameObject go = ScreenManager.Get.LoadUI(name);

		if (go == null)
		{
			return null;
		}

		BaseWindow2 window = go.GetComponent<BaseWindow2>();

		if (window == null)
		{
			Debug.LogError("BaseWindow2|LoadUI: no window component on " + name);
		}

		return window;
	}

	public void Show()
	{
		Show(null);
	}

	public void Show(object userData)
	{
		WindowManager.Get.ShowWindow(this, userData);
	}

	public void Hide()
	{
		WindowManager.Get.HideWindow(this);
	}

	/// <summary>
	/// Hides the window one frame later, so the click that asked for it finishes first.
	/// </summary>
	public IEnumerator HideDelay()
	{
		yield return null;

		Hide();
	}

	public void Release()
	{
		Destroy(gameObject);
	}

	public virtual void OnShow(object userData)
	{
		if (DeviceInfoIsTV())
		{
			OnShowTV();
		}
	}

	public virtual void OnHide()
	{
	}

	/// <summary>
	/// Called when the window becomes the top one again after the window above it closed.
	/// </summary>
	public virtual void OnBecameActive()
	{
		if (DeviceInfoIsTV() && StartSelectedObject != null)
		{
			UICamera.selectedObject = StartSelectedObject;
		}
	}

	public virtual void ActivateGamePad(bool activate)
	{
		if (activate && StartSelectedObject != null)
		{
			UICamera.selectedObject = StartSelectedObject;
		}
	}

	protected virtual void OnShowTV()
	{
		if (StartSelectedObject != null)
		{
			UICamera.selectedObject = StartSelectedObject;
		}
	}

	private static bool DeviceInfoIsTV()
	{
		return evbenia.plugins.DeviceInfo.Get.IsAndroidTV;
	}
}
