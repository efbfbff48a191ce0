using UnityEngine;

/// <summary>
/// The dimming plane between the inactive windows and the active one.
/// </summary>
public class ScreenFader : MonoBehaviour
{
	public UIWidget fader;

	private float _alpha = 0.75f;

	public void Show()
	{
		RSNGUITools.SetActive(gameObject, true);
		ApplyAlpha();
	}

	public void Hide()
	{
		RSNGUITools.SetActive(gameObject, false);
	}

	public void SetAlphaForce(float alpha)
	{
		_alpha = alpha;
		ApplyAlpha();
	}

	private void ApplyAlpha()
	{
		if (fader != null)
		{
			fader.alpha = _alpha;
		}
	}
}
