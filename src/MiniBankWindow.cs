/*
 * Shows a single small bank window that offers the one product covering a missing amount of money.
 * Its button handlers buy that product, open the full bank, or close the window. The static
 * instance is set while the window is shown and cleared when it is hidden.
 */
using UnityEngine;

/// <summary>
/// The small bank that offers the one position covering a missing amount of money.
/// </summary>
public class MiniBankWindow : BaseWindow2
{
	public UILabel titleLabel;

	public UILabel positionLabel;

	private MiniBankParams _params;

	private ProductData _product;

	private static MiniBankWindow _instance;

	public static MiniBankWindow Get
	{
		get { return _instance; }
	}

	public static void ShowWindow(MiniBankParams parameters)
	{
		// Calls made while the window is already shown are ignored, so at most one can be open.
		if (_instance != null)
		{
			return;
		}

		MiniBankWindow window = LoadUI("MiniBankWindow") as MiniBankWindow;
		window.windowParams.layer = 2;
		window.Show(parameters);
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;
		_params = userData as MiniBankParams;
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
		// Missing params or no matching product leave _product null. That empties the position
		// label and makes OnBuyClick do nothing.
		_product = _params == null ? null : ProductStorage.Get.GetProductByAmount(_params.moneyType, _params.amount);

		titleLabel.text = LocalizationStorage.text("mini_bank.title");
		positionLabel.text = _product == null ? string.Empty : string.Format("{0} x{1} - {2}", _product.title, _product.amount, _product.storePrice);
	}

	public void OnBuyClick()
	{
		if (_product != null)
		{
			BillingStorage.Get.BuyBankPosition(_product.productId);
		}
	}

	public void OnBankClick()
	{
		Hide();
		// Without params the full bank opens on the Gems page.
		BillingStorage.Get.ShowBankWindow(_params == null ? MoneyType.Gems : _params.moneyType);
	}

	public void OnCloseClick()
	{
		Hide();
	}
}
