using UnityEngine;

/// <summary>
/// Base of the small notify panels. WindowManager shows one at a time, first in, first out.
/// </summary>
public class BaseNotify : MonoBehaviour
{
	public ChildPanel[] childPanels = new ChildPanel[0];

	public bool isShown;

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

	public static BaseNotify LoadUI(string name)
	{
		GameObject go = ScreenManager.Get.LoadUI(name);

		return go == null ? null : go.GetComponent<BaseNotify>();
	}

	public void Show(object userData)
	{
		WindowManager.Get.ShowNotify(this, userData);
	}

	public void Hide()
	{
		WindowManager.Get.HideNotify(this);
	}

	public void Release()
	{
		Destroy(gameObject);
	}

	public virtual void OnShow(object userData)
	{
	}

	public virtual void OnHide()
	{
	}

	/// <summary>
	/// Asks the notify to leave with its own animation; without one it hides at once.
	/// </summary>
	public virtual void OnAnimationHide()
	{
		Hide();
	}
}
