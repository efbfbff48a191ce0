using UnityEngine;

/// <summary>
/// Действие, которое необходимо произвести после первой покупки.
/// </summary>
public enum BuyAction
{ 
	/// <summary>
	/// Zero, matching a default value, means nothing happens after a first purchase.
	/// </summary>
	NO_ACTION = 0,
	
	/// <summary>
	/// Показать магазин и закрыть.
	/// </summary>
	SHOW_BANK = 1,
	
	/// <summary>
	/// Показать сообщение.
	/// </summary>
	SHOW_MESSSAGE = 2,
	
	/// <summary>
	/// Показать окно с ценой после нажатия купить.
	/// </summary>
	SHOW_BUY_WINDOW_FIRST = 3
};

/// <summary>
/// Тип покупки.
/// </summary>
public enum BuyResult
{ 
	/// <summary>
	/// Values are written out by hand and may be stored or compared as numbers, so keep them.
	/// </summary>
	BUY_OK			  = 0,	//!< Покупка совершена.
	BUY_NO_MONEY	  = 1,	//!< Нет денег для совершения покупки.
	BUY_CANCEL		  = 2,	//!< Покупка отменена.
	BUY_NOTHING_TO_BUY= 3,	//!< Покупать нечего.
	/// <summary>
	/// The dialog was shown, but its contents were used right away.
	/// </summary>
	BUY_DIALOG_SHOWN  = 4,	//!< Окно успешной покупки показано, но начинка была использована сразу.
	
	/// <summary>
	/// При этом был показан магазин.
	/// </summary>
	BUY_USE	 		  = 5,
	
	/// <summary>
	/// Удачная покупка, любой может забирать.
	/// </summary>
	BUY_FINISH   	  = 6,

	Success           = BUY_OK
};

/// <summary>
/// Тип использования вещью за реал.
/// </summary>
public enum BuyUseType
{
	/// <summary>
	/// Values go from 0 to 3 as written; zero means no use.
	/// </summary>
	NO_USE = 0,		//!< Не использовать.
	ONCE_USE = 1,	//!< Использовать один раз.
	GAME_USE = 2,	//!< Использовать только для 1 забега.
	MULTI_USE = 3	//!< Много раз.
}
