using System.Collections.Generic;

namespace evbenia
{
	public delegate AbstractStorageData ParentFinderDelegate(AbstractStorageData data);

	public delegate List<AbstractStorageData> ParentsFinderDelegate(AbstractStorageData data);

	public delegate void DelegateFieldData(string fieldName, string fieldType);

	/// <summary>
	/// Engine events keep numbers below 1000; game events start at GAME_EVENT.
	/// </summary>
	public enum EngineEvent
	{
		/** Событие триггер. */
		TIMER_UPDATE = 0,

		/** Событие обработки смены экрана */
		SCREEN_SWITCHED = 1,

		/** Событие обработки закртия диалогов  */
		ALL_DIALOG_HIDE = 2,

		// Success connect to FB
		FB_CONNECTED = 3,

		FB_CONNECT_FAILED = 4, // login or fb.init failed
		FB_REQUEST_FAILED = 5, // for some failed request POST, GET, PUT, DELETE with JSon Error

		/**
		 * Область событий с номерами от 1000
		 */
		GAME_EVENT = 1000,
	}

	/// <summary>
	/// Rows can be read by column index or by column name.
	/// </summary>
	public interface IDataRow
	{
		object GetValue(int id);
		object this[int id]
		{
			get;
		}

		object this[string key]
		{
			get;
		}

		bool fixedCheating
		{
			get;
			set;
		}
	}

	/// <summary>
	/// ReadFirst starts reading by key and ReadNext continues from there.
	/// </summary>
	public interface IStorageReader
	{
		void Init(string initString);
		IDataRow ReadFirst(StorageKeyParser key);
		IDataRow ReadNext();
	}

	/// <summary>
	/// Writes go between Begin and Commit.
	/// </summary>
	public interface IStorageWriter : IStorageReader
	{
		void Begin();
		void Commit();
		bool SaveObject(StorageKeyParser key, int id, IDataRow values);
		bool RemoveObject(StorageKeyParser key, int id);
		bool Clear(StorageKeyParser key);
	}
}
