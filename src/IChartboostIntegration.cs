/// <summary>
/// Chartboost sdk service.
/// 
/// <example>
/// // Init ids
/// ChartboostIntegration.Instance.AppleAppSignatureKey = "<apple-app-signature>";
/// ChartboostIntegration.Instance.AppleAppIdKey = "<apple-app-id>";
/// ChartboostIntegration.Instance.GooglePlayAppSignatureKey = "<google-play-app-signature>";
/// ChartboostIntegration.Instance.GooglePlayAppIdKey = "<google-play-app-id>";
///
/// // Init app ID (should be done once)
/// ChartboostIntegration.Instance.Init();
/// </example>
/// </summary>
public interface IChartboostIntegration
{
	/// <summary>
	/// Инициализация внешнего сервиса.
	/// Сервис не будет инициализирован, если не был задан ни один из ключей (AppleIdKey, AppleAppSignatureKey,
	/// GooglePlayAppIdKey, GooglePlayAppSignatureKey).
	/// Возвращает false - в случае неудачи.
	/// </summary>
	bool Init();
};
