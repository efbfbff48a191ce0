/*
 * Describes how a purchase behaves: when to confirm, what to do on missing funds, and the dialog
 * text and icon that commands write into it. Each factory lazily creates one static instance and
 * resets its flags on every call, so all callers of a factory share one object; title, message and
 * icon are not reset and keep whatever the last command wrote. ShopPolicy and BuyEquipPolicy share
 * one instance, as do MiniStorePolicy and MiniStoreMultiPolicy, so calling one overwrites the
 * flags returned by the other.
 */
using UnityEngine;

public sealed class BuyPolicy
{
	/// <summary>
	/// 0 asks for confirmation for every money type; any other value asks only for that money type,
	/// as checked in BuyCommand.Run.
	/// </summary>
	public int showConfirmMoneyType;
	/// <summary>
	/// BuyCommand.Run replaces SHOW_BUY_WINDOW_FIRST with SHOW_BANK after showing the dialog, which
	/// changes the shared instance.
	/// </summary>
	public BuyAction noMoneyAction;
	public string message;
	public string title;
	public string icon;
	public BuyUseType useType;
	public bool multiBuy;

    private static BuyPolicy _bpShop;
    private static BuyPolicy _bpShopOnce;
	private static BuyPolicy _bpMiniShop;
	private static BuyPolicy _bpNeed;
	private static BuyPolicy _bpNetworkBuy;
	private static BuyPolicy _bpDefault;

	public static BuyPolicy ShopPolicy()
	{
		if (_bpShop == null)
		{
			_bpShop = new BuyPolicy();
		}
		
		_bpShop.useType = BuyUseType.MULTI_USE;
		_bpShop.multiBuy = true;
		_bpShop.showConfirmMoneyType = 0;
		// Shop purchases open the dialog first and fall back to the bank once it has been shown.
		_bpShop.noMoneyAction = BuyAction.SHOW_BUY_WINDOW_FIRST;
		
		return _bpShop;
	}

    public static BuyPolicy ShopOncePolicy()
    {
        if (_bpShopOnce == null)
        {
            _bpShopOnce = new BuyPolicy();
        }

        _bpShopOnce.useType = BuyUseType.ONCE_USE;
        _bpShopOnce.multiBuy = false;
        _bpShopOnce.showConfirmMoneyType = 0;
        _bpShopOnce.noMoneyAction = BuyAction.SHOW_BUY_WINDOW_FIRST;

        return _bpShopOnce;
    }

    public static BuyPolicy BuyEquipPolicy()
    {
        if (_bpShop == null)
        {
            _bpShop = new BuyPolicy();
        }
        
        _bpShop.useType = BuyUseType.ONCE_USE;
        _bpShop.multiBuy = false;
        _bpShop.showConfirmMoneyType = 0;
        _bpShop.noMoneyAction = BuyAction.SHOW_BANK;
        
        return _bpShop;
    }

    public static BuyPolicy MiniStorePolicy()
    {
        if (_bpMiniShop == null)
        {
            _bpMiniShop = new BuyPolicy();
        }

        _bpMiniShop.useType = BuyUseType.ONCE_USE;
        _bpMiniShop.multiBuy = false;
        _bpMiniShop.showConfirmMoneyType = 0;
        _bpMiniShop.noMoneyAction = BuyAction.SHOW_BANK;

        return _bpMiniShop;
    }

	public static BuyPolicy MiniStoreMultiPolicy()
	{
		if (_bpMiniShop == null)
		{
			_bpMiniShop = new BuyPolicy();
		}
		
		_bpMiniShop.useType = BuyUseType.ONCE_USE;
		_bpMiniShop.multiBuy = false;
		_bpMiniShop.showConfirmMoneyType = -1;
		_bpMiniShop.noMoneyAction = BuyAction.SHOW_BANK;
		
		return _bpMiniShop;
	}

	// покупка для требований амуниции на сервере
	public static BuyPolicy NeedPolicy()
	{
		if (_bpNeed == null)
		{
			_bpNeed = new BuyPolicy();
		}
		
		_bpNeed.useType = BuyUseType.MULTI_USE;
		_bpNeed.multiBuy = false;
		_bpNeed.showConfirmMoneyType = 0;
		_bpNeed.noMoneyAction = BuyAction.SHOW_BANK;
		
		return _bpNeed;
	}

    // покупка артикула с сетевым подтверждением
    public static BuyPolicy NetworkBuy()
    {
        if (_bpNetworkBuy == null)
        {
            _bpNetworkBuy = new BuyPolicy();
        }

        _bpNetworkBuy.useType = BuyUseType.NO_USE;
        _bpNetworkBuy.multiBuy = false;
        _bpNetworkBuy.showConfirmMoneyType = -1;
        _bpNetworkBuy.noMoneyAction = BuyAction.SHOW_BANK;

        return _bpNetworkBuy;
    }

	public static BuyPolicy Default()
	{
		if (_bpDefault == null)
		{
			_bpDefault = new BuyPolicy();
		}
		
		_bpDefault.useType = BuyUseType.NO_USE;
		_bpDefault.multiBuy = false;
		_bpDefault.showConfirmMoneyType = -1;
		// With NO_ACTION, a shortfall only returns BUY_NO_MONEY, with no message or bank window.
		_bpDefault.noMoneyAction = BuyAction.NO_ACTION;
		
		return _bpDefault;
	}
}
