/// <summary>
/// App's Flyer sdk service.
/// 
/// <example>
/// // Init id's.
/// AppsFlyerIntegration.Instance.AppleAppIdKey = "<apple-app-id>";
/// AppsFlyerIntegration.Instance.AppsFlyerDevKey = "<appsflyer-dev-key>";
///
/// // Init app ID (should be done once)
/// AppsFlyerIntegration.Instance.Init();
/// </example>
/// </summary>
public interface IAppsFlyerIntegration
{
	/// <summary>
	/// Инициализация внешнего сервиса.
	/// Сервис не будет инициализирован, если не был задан AppsFlyerDevKey.
	/// Возвращает false - в случае неудачи.
	/// </summary>
	bool Init();
	
	/// <summary>
	/// Отправляет событие сервиса о законченном обучении.
	/// </summary>
	void TutorialComplete();
	
	/// <summary>
	/// Отправляет событие сервиса о первой покупке.
	/// </summary>
	/// <param name="price">Сумма в долларах.</param>
	void FirstPay(float price);
};
