/// <summary>
/// DevToDev sdk service.
/// 
/// <example>
/// // Init id's.
/// Dev2DevIntegration.Instance.AccessKey = "<access-key>";
/// Dev2DevIntegration.Instance.OAuthKey = "<oauth-key>";
/// 
/// // Init
/// Dev2DevIntegration.Instance.Init();
/// </example>
/// </summary>
public interface IDev2DevPlatform
{
	/// <summary>
	/// Инициализация внешнего сервиса.
	/// Сервис не будет инициализирован, если не был задан AccessKey или OAuthKey.
	/// Возвращает false - в случае неудачи.
	/// </summary>
	bool Init();
	
	/// <summary>
	/// Проверка покупки в приложении в магазине на предмет её достоверности.
	/// </summary>
	/// <param name="receipt">Данные купленного товара.</param>
	/// <param name="signature">Данные подписи покупки.</param>
	/// <returns>Флагval = true - если достоверность подтверждена, val = false - если достоверность не подтверждена.</returns>
	bool InAppRealMoneyPurchaseValidate(string receipt, string signature);
};
