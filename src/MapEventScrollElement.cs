/*
 * Shows one discount entry with a caption, an icon and a countdown to endTime that is refreshed on
 * each TIMER_UPDATE event. The owning panel sets the public fields before Start, and Start falls
 * back to a localized caption and to the discount's first article texture when needed. A click
 * opens the discount window.
 */
using evbenia;
using System;
using UnityEngine;

public class MapEventScrollElement : MonoBehaviour
{
	public double endTime;

	public string caption;

	public UIWidget animationContainer;

	public UILabel timerLabel;

	public UILabel captionLabel;

	public UITexture placeholderTexture;

	public string icon;

	[NonSerialized]
	public UserDiscountData discount;

	private void Start()
	{
		OnEnable();
		if (!string.IsNullOrEmpty(caption))
		{
			captionLabel.text = caption;
		}
		else
		{
			captionLabel.text = LocalizationStorage.text("event.label");
		}
		if (!string.IsNullOrEmpty(icon))
		{
			Texture2D texture = IconLoader.getTexture(icon);
			if (texture != null)
			{
				placeholderTexture.mainTexture = texture;
			}
			else
			{
				placeholderTexture.mainTexture = PlayerDiscounts.GetFirstArtikulInDiscount(discount.DiscountId).GetTexture();
			}
		}
	}

	public void Setup()
	{
		// Only the discount with id 1 shows the animation container.
		bool flag = discount.DiscountId == 1;
		RSNGUITools.SetActive(animationContainer.gameObject, flag);
	}

	private void OnTimer(EngineEvent eventType, EventData parameters)
	{
		// Remaining time is endTime minus the current system time, truncated toward zero; for
		// example, 100.7 − 40 = 60.7 is shown as 60.
		double num = endTime - (double)GameInfo.Get.systemTime;
		timerLabel.text = Utils.FormatTimeExtended((long)num);
	}

	private void OnEnable()
	{
		EventManager.Get.AddListener(EngineEvent.TIMER_UPDATE, OnTimer);
	}

	private void OnDisable()
	{
		EventManager.Get.RemoveListener(EngineEvent.TIMER_UPDATE, OnTimer);
	}

	/// <summary>
	/// Unsubscribes here as well, through the same removal used when the element is disabled.
	/// </summary>
	private void OnDestroy()
	{
		OnDisable();
	}

	private void OnClick()
	{
		DiscountWindow.ShowWindow(discount);
	}
}
