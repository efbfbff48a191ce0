/*
 * Gives a one-time real-money reward when a social login succeeds. Init subscribes to AUTH
 * integration events. Each event pays priceConnected only if it comes from a FacebookIntegration
 * whose auth succeeded and whose reward flag in user settings is still 0. SOCIAL_NETWORK_CONNECT
 * is fired after every AUTH event, whatever the outcome.
 */
using UnityEngine;

using evbenia;
using evbenia.integrations;



public class SocialRewardManager
{
	#region Params
	/// <summary>
	/// Setting keys that hold 0 until a reward is granted; in this class only the first key is ever
	/// set to 1.
	/// </summary>
	private static string FB_USER_REWARD = "fb_user_reward";
	private static string VK_USER_REWARD = "vk_user_reward";
	private static string TW_USER_REWARD = "tw_user_reward";

	#endregion

	#region Properties

	private static SocialRewardManager _instance;

	/// <summary>
	/// Starts at 0; the amount paid is whatever this holds when the AUTH event arrives.
	/// </summary>
	private int _priceConnected;
	#endregion


	#region Constructors

	public static SocialRewardManager Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SocialRewardManager();
			}

			return _instance;
		}
	}

	private SocialRewardManager() { }
	#endregion


	#region Methods

	public void Init()
	{
		IntegrationsManager.Get.AddListener(IntegrationEventType.AUTH, this.OnIntegrationEvent);
	}

	// true, если награда получена
	public bool isRewardedFB { get { return UserSettingsStorage.Get.getInt(FB_USER_REWARD) == 0 ? false : true; } }
	public bool isRewardedVK { get { return UserSettingsStorage.Get.getInt(VK_USER_REWARD) == 0 ? false : true; } }
	public bool isRewardedTW { get { return UserSettingsStorage.Get.getInt(TW_USER_REWARD) == 0 ? false : true; } }

	public int priceConnected
	{
		get { return _priceConnected; }
		set { _priceConnected = value; }
	}

	// Обработка событий интеграций
	private void OnIntegrationEvent(IIntegration integration, IntegrationEvent evnt)
	{
		if (evnt.typeEvent != IntegrationEventType.AUTH)
			return;

		// isRewardMoneyAdded is checked first, so canSetRewardStatus, which writes the flag, runs
		// only while no reward has been given.
		if (!isRewardMoneyAdded(integration) && canSetRewardStatus(integration, evnt))
		{
            player.PlayerMoney.Get.AddRealMoney(_priceConnected, false);
		}

		// После обработки всех событий интеграций (в одном фрейме) отсылаем данное глобальное событие
		EventManager.Get.FireEvent(EngineEvent.SOCIAL_NETWORK_CONNECT);
		// Fired and committed for every AUTH event, rewarded or not.
		EventManager.Get.CommitSyncEvents();
	}

	// Проверяем, можно ли выдавать награду текущему социальному интегратору за соц. подключение и выдача награды
	private bool canSetRewardStatus(IIntegration integrationType, IntegrationEvent evnt)
	{
		IntegrationEventAuth auth = evnt as IntegrationEventAuth;

		// The flag is stored here, before the caller adds the money.
		if ((integrationType.GetType() == typeof(FacebookIntegration)) && auth != null && auth.resultEvent)
		{
			UserSettingsStorage.Get.setInt(FB_USER_REWARD, 1);
			return true;
		}

		return false;
	}

	// Была ли выдана награда за соц. подключение для определенного типа следования
	private bool isRewardMoneyAdded(IIntegration integrationType)
	{
		bool rewardMoneyAdded = false;

		// Other integration types always count as not rewarded, but canSetRewardStatus then
		// refuses them.
		if (integrationType.GetType() == typeof(FacebookIntegration))
		{
			return isRewardedFB;
		}

		return rewardMoneyAdded;
	}

	#endregion
}
