/// <summary>
/// Генерация событий на сервере Gi-center (через Funzay).
/// <example>
/// // Init account id (should be done once).
/// GIPlatform.Instance.AccountId = "<account-id>";
/// // Log notification allow.
/// GIPlatform.Instance.SetNotificationsAllowed(true);
/// </example>
/// </summary>
public interface IGICenterPlatform
{
	/// <summary>
	/// Инициализация платформы.
	/// </summary>
	bool Init();
	
	/// <summary>
	/// Mirrors Unity's application pause callback; pauseStatus is true when the app goes into the
	/// background.
	/// </summary>
	void OnApplicationPause(bool pauseStatus);
	
	/// <summary>
	/// Mirrors Unity's quit callback, the last chance to hand events on before the process ends.
	/// </summary>
	void OnApplicationQuit();
	
	/// <summary>
	/// Сохраняет событие покупки аккаунтом.
	/// </summary>
	/// <param name="productId">Идентификатор приобретаемого товара.</param>
	/// <param name="isoCurrency">Валюта, в которой отображён товар.</param>
	/// <param name="price">Цена в валюте isoCurrency.</param>
	/// <param name="subjectCurrency">Валюта, в которую переведён товар (в нашем случае реальные деньги).</param>
	/// <param name="subjectAmount">Стоимость товара, переведённая в реальные деньги.</param>
	void SavePayment(string productId, string isoCurrency,
		double price, string subjectCurrency, double subjectAmount);
	
	/// <summary>
	/// Задаёт разрешения для системы уведомлений для игрока.
	/// </summary>
	/// <param name="allow">Разрешить или запретить их использование.</param>
	void SetNotificationsAllowed(bool allow);
	
	/// <summary>
	/// Сохраняет уровень игрока в базу.
	/// </summary>
	/// <param name="level">Уровень игрока.</param>
	void SetPlayerLevel(int level);
	
	/// <summary>
	/// Задаёт разрешения для пушей для игрока.
	/// </summary>
	/// <param name="allow">Разрешить или запретить их использование.</param>
	void SetPushesAllowed(bool allow);
	
	/// <summary>
	/// Сохраняет id игрока.
	/// </summary>
	/// <param name="supportId">id игрока.</param>
	void SetSupportId(string supportId);
	
	/// <summary>
	/// Показ плагина funzay.
	/// </summary>
	void ShowFunzay();
	
	/// <summary>
	/// Закрывает видимое окно funzay.
	/// </summary>
	/// <returns>Если видимое окно функции funzay есть, и было закрыто, то возвращает true</returns>
	bool HideFunzay();
	
	/// <summary>
	/// Показ плагина funzay с указанием тригерной локации.
	/// </summary>
	/// <param name="location">Id тригерной локации.</param>
	void ShowFunzay(string location);
	
	/// <summary>
	/// The push token arrives as raw bytes and is passed on without being turned into text.
	/// </summary>
	void RegisterNotifications(byte[] pushToken);
	
	/// <summary>
	/// Объект фанзая.
	/// </summary>
	fzPlugin pluginObject { get; set; }
};
