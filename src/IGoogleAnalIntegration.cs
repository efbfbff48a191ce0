/// <summary>
/// Google Analytics сервис.
/// 
/// <example>
/// // Init id's.
/// GoogleAnalIntegration.Instance.AppleTrackingIdKey = "<apple-tracking-id>";
/// GoogleAnalIntegration.Instance.GooglePlayTrackingIdKey = "<google-play-tracking-id>";
///
/// // Init app ID (should be done once)
/// GoogleAnalIntegration.Instance.Init();
/// </example>
/// </summary>
public interface IGoogleAnalIntegration
{
	/// <summary>
	/// Инициализация внешнего сервиса.
	/// Сервис не будет инициализирован, если не был задан хотя-бы один из ключей идентификаторов.
	/// Возвращает false - в случае неудачи.
	/// </summary>
	bool Init();
	
	/// <summary>
	/// Сохраняет событие передачи в Google Analis события о покупке игроком товара за реальные деньги.
	/// </summary>
	/// <param name="transactionId">Идентификатор транзакции.</param>
	/// <param name="affiliation">Место, в котором прошла покупка: магазин, игра и т.д.</param>
	/// <param name="orderRevenue">Сумма покупки без налога и доставки. Если значение не задано, то оно вычисляется в рамках вызова метода ecommerce:addTransaction, как сумма нал и доставка.</param>
	/// <param name="tax">Стоимость налогов.</param>
	/// <param name="shipping">Стоимость доставки.</param>
	/// <param name="currencyCode">В какой валюте указаны цены.</param>
	/// <param name="isFirstPay">Флаг val = true - если покупка первая, val = false - покупка не первая.</param>
	void Pay(string transactionId, string affiliation, double orderRevenue, double tax, double shipping, string currencyCode, bool isFirstPay);
};
