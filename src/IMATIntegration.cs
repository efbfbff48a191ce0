/// <summary>
/// MobileAppTracker sdk service.
/// 
/// <example>
/// // Init id's.
/// MobileAppTrackerIntegration.Instance.AdvertiserIdKey = "<advertiser-id>";
/// MobileAppTrackerIntegration.Instance.ConversionIdKey = "<conversion-key>";
///
/// // Init app ID (should be done once)
/// MobileAppTrackerIntegration.Instance.Init();
/// </example>
/// </summary>
public interface IMATIntegration
{
	/// <summary>
	/// Инициализация внешнего сервиса.
	/// Сервис не будет инициализирован, если не был задан AdvertiserIdKey или ConversionIdKey.
	/// Возвращает false - в случае неудачи.
	/// </summary>
	bool Init();
	
	/// <summary>
	/// Отправляет событие сервиса о первом запуске приложения на устройстве.
	/// </summary>
	void FirstRun();

	/// <summary>
	/// Отправляет событие сервиса о последующих запусках приложения на устройстве.
	/// </summary>
	void OtherRuns();
	
	/// <summary>
	/// Задаёт уникальный идентификатор для игрока.
	/// </summary>
	/// <param name="userId">Id игрока.</param>
	void SetUserId(int userId);
	
	/// <summary>
	/// Отправляет событие сервиса об окончании обучения.
	/// </summary>
	void TutorialComplete();
	
	/// <summary>
	/// Отправляет событие сервиса о первой покупке игроком в игре.
	/// </summary>
	void FirstPay();
};
