using UnityEngine;

/// <summary>
/// Экран шуторок для локации.
/// </summary>
public class EnterLocationShutters : MonoBehaviour
{
	/// <summary>
	/// Экран шторок.
	/// </summary>
	public UIWidget Shutters;

	/// <summary>
	/// Анимация шторок для пока звезд.
	/// </summary>
	public UIPlayTween PlayTween;

	/// <summary>
	/// Шторки, для боя с боссом ПВП.
	/// </summary>
	public UISprite[] pvpShutters;

	/// <summary>
	/// Шторки, для боя с обычным НПС.
	/// </summary>
	public UISprite[] pveShutters;

	private bool _isVisible = true;

	/// <summary>
	/// Видимость шторок.
	/// </summary>
	public bool Visible
	{
		get
		{
			return _isVisible;
		}
		set
		{
			_isVisible = value;
			RSNGUITools.SetActive(Shutters.gameObject, _isVisible);

			if (value)
			{
				PlayTween.tweenGroup = 0;
				PlayTween.Play(true);
			}
		}
	}

	/// <summary>
	/// Скрытие шторок с анимацией.
	/// </summary>
	public void HideAnimated()
	{
		// Group 1 plays the hide animation; this method leaves the Visible flag unchanged.
		PlayTween.tweenGroup = 1;
		PlayTween.Play(true);
	}

	/// <summary>
	/// The PVP and PVE sprite sets are always switched opposite to each other, so only one set is
	/// drawn.
	/// </summary>
	public void SetPVPShutters(bool isPVP)
	{
		for (int i=0; i < pvpShutters.Length; i++)
		{
			pvpShutters[i].enabled = isPVP;
		}

		for (int i=0; i < pveShutters.Length; i++)
		{
			pveShutters[i].enabled = !isPVP;
		}
	}

}
