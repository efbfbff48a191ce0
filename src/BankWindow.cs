/*
 * Shows the bank as a text list of store positions for one money type, rebuilt from ProductStorage
 * by UpdateWindow. ShowWindow reuses an open window and only switches its money type; otherwise it
 * loads a new window, which registers itself in OnShow. The offers flag is static, so a value set
 * while the window is closed takes effect at the next update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bank: the store positions for gems or gold, and the offer wall entry when offers exist.
/// </summary>
public class BankWindow : BaseWindow2
{
	public UILabel titleLabel;

	public UILabel positionsLabel;

	public GameObject offersButton;

	private static bool _offersAvailible;

	private MoneyType _moneyType = MoneyType.Gems;

	private List<ProductData> _positions = new List<ProductData>();

	private static BankWindow _instance;

	public static BankWindow Get
	{
		get { return _instance; }
	}

	public static void ShowWindow(MoneyType moneyType)
	{
		if (_instance != null)
		{
			_instance._moneyType = moneyType;
			_instance.UpdateWindow();
			return;
		}

		BankWindow window = LoadUI("BankWindow") as BankWindow;
		window.windowParams.layer = 2;
		window.windowParams.wholeScreen = true;
		window.Show(moneyType);
	}

	public static void SetOffersAvailible(bool isAvailible)
	{
		_offersAvailible = isAvailible;

		if (_instance != null)
		{
			RSNGUITools.SetActive(_instance.offersButton, _offersAvailible);
		}
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;
		// userData must be a MoneyType; ShowWindow always passes one.
		_moneyType = (MoneyType)userData;
		UpdateWindow();
	}

	public override void OnHide()
	{
		base.OnHide();
		_instance = null;
		Release();
	}

	public void UpdateWindow()
	{
		// A null result becomes an empty list, so the list text and BuyPosition's bounds check
		// both work with no positions.
		_positions = ProductStorage.Get.GetBankPositions(_moneyType) ?? new List<ProductData>();

		titleLabel.text = LocalizationStorage.text("bank.title");

		string text = string.Empty;

		for (int i = 0; i < _positions.Count; i++)
		{
			// Positions are numbered from 1 for display, so the first line reads "1. title x100 -
			// price", while BuyPosition takes the 0-based index.
			text += string.Format("{0}. {1} x{2} - {3}\n", i + 1, _positions[i].title, _positions[i].amount, _positions[i].storePrice);
		}

		positionsLabel.text = text;

		RSNGUITools.SetActive(offersButton, _offersAvailible);
	}

	public void BuyPosition(int index)
	{
		if (index < 0 || index >= _positions.Count)
		{
			return;
		}

		BillingStorage.Get.BuyBankPosition(_positions[index].productId);
	}

	public void OnCloseClick()
	{
		Hide();
	}
}
