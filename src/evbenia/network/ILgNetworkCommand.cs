using Amf;

namespace evbenia.network
{
	/** Состояние обработки ответа на команду со стороны сервера
	 * данное состояние обязательно для ответа. */
	public enum StatusPart
	{
		/// <summary>
		/// Every server answer carries one of these statuses; 0 means success.
		/// </summary>
		STATUS_OK							= 0,
		STATUS_ERROR						= 1,
		STATUS_AUTH_ERROR					= 2,
		STATUS_DEPLOY_UPDATE_NEED			= 3,
		STATUS_SERVER_OFFLINE				= 4,
		STATUS_CLIENT_VERSION_BAD			= 5,
		STATUS_CLIENT_USER_BANNED			= 6
	}

	/**
	 * Базовые имена команд.
	 */
	public static class BASE_COMMAND_NAME
	{
		// выполняется при потере или в отсутствии сети, сохраняя локальные данные для
		// отдачи при первом доступном входе
		public const string CMD_OFFLINE_PROFILE_SAVE 	= "offline_profile_save";
		// информация об устройстве
		public const string CMD_DEVICE_INFO_UPDATE 		= "devices_update_info";
		// ping нужен для определения наличия связи без витого входа в игру
		public const string CMD_OFFLINE_PING 			= "ping";
	}

	/** Контракт исполняемых команд */
	public interface ILgNetworkCommand
	{
		/** Получение данных. */
		ObjectWriter	getCmdData();

		/** Выполнение команды. */
		void			run();

		/** статус о возможности ожидания команды при отсутствии результата вза заданный период. */
		bool	canWait();

	}

	/** Контракт сообщения события. */
	public interface INetworkEvent
	{
		// событие результата выполнения сетевой команды.
		void onCmdOk(string cmdName, Amf3Array cmdData);
		// событие результата выполнения с ошибкой
		void onCmdError(string cmdName, Amf3Array cmdData);
    }
}
