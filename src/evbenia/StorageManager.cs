/*
 * Central registry for data storages and the writers that persist them, reached through one lazily
 * created instance. LoadStorages drives startup: it opens the SQLite user file, makes every
 * storage class register itself, then fills read-only storages from the deploy data and writable
 * ones from the user file before setting up the player model. MakeDump and SyncData move writable
 * storages to and from an AMF3 array, optionally GZip-compressed. release closes the user file,
 * and a later LoadStorages opens it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;
using System.Reflection;
using Amf;
using Ionic.Zlib;
using evbenia.network;

namespace evbenia
{
	public sealed class StorageManager
	{
        /// <summary>
        /// Get singlenote object
        /// </summary>
        public static StorageManager Get
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StorageManager();
                }
                return _instance;
            }
        }
	
		private StorageManager () 
		{
		}
		
		/** Get arry of connected storages */
		public List<AbstractStorage> Storages { get { return _storages; }}
		
		/** Add storage to Storage Manager */
		public void AddStorage(AbstractStorage storage) { _storages.Add(storage); }
		
		/** Add storage writer to Storage Manager */
		public void AddStorageWriter(IStorageWriter writer) { _storageWriters.Add(writer); }
		
		/** Get storage writer by id */
		public IStorageWriter GetStorageWriter(int id) 
		{ 
			// An empty list yields null; otherwise id is used directly, and an out-of-range id
			// throws from the list.
			if (_storageWriters.Count == 0) 
				return null;
			return _storageWriters[id]; 
		}
		
		/** Array of connected storage writer */
		public List<IStorageWriter> StorageWriters { get { return _storageWriters; } }
		
		/** Dump whole user data to amf3 array */
		public void MakeDump(Amf3Array dump, bool excludeInternal, List<string> excludeStorages = null)
		{
			if (_storages.Count == 0 || dump == null)
				return;
			
			// make first dump version
			for (int i = 0; i < _storages.Count; ++i)
			{
				AbstractStorage st = _storages[i];
                // Only writable storages are dumped, and internal ones are also skipped when
                // excludeInternal is set. A non-empty excludeStorages list further drops storages
                // by table name.
                if (!st.IsWritable() || (excludeInternal && st.IsInternal()))
					continue;

                if (excludeStorages != null && excludeStorages.Count != 0)
                {
                    if (!excludeStorages.Contains(st.GetStorageKey().table))
                    {
                        st.DumpStorage(dump);
                    }
                }
                else
                {
                    st.DumpStorage(dump);
                }
			}
		}
		
		/** Dump whole user data to zip array */
		public void MakeDump(out byte[] dumpGZip, bool excludeInternal, List<string> excludeStorages = null)
		{
			// create new array
			Amf3Array dump = new Amf3Array();
			MakeDump (dump, excludeInternal, excludeStorages);

			using (MemoryStream ms = new MemoryStream())
			{
				try
				{
					Amf3Writer amfWriter = new Amf3Writer(ms);
					amfWriter.Write(dump);
					// The whole AMF3 encoding is compressed in one step. Any failure logs a
					// warning and returns null in dumpGZip instead of throwing.
					dumpGZip = GZipStream.CompressBuffer(ms.ToArray());
				}
				catch (Exception ex)
				{
                    UnityEngine.Debug.LogWarning(string.Format("Make buckup error! error: {0}", ex.ToString()));
					dumpGZip = null;
				}
				// little GC...
				ms.Close();
				ms.Dispose();
			}
		}
		
		/** Sync data from amf3 array to storages (make increment backup and save data) */
		public void SyncData(Amf3Array dump)
		{
			if (_storages.Count == 0 || dump == null)
				return;
			
			for (int i = 0; i < _storages.Count; ++i)
			{
				AbstractStorage st = _storages[i];
                if (!st.IsWritable())
					continue;

                // Every writable storage is given the same whole array.
                st.SyncStorage(dump);
			}
		}
		
		/** Sync data from zip array to storages (make increment backup and save data) */
		public void SyncData(byte[] dumpGZip)
		{
			MemoryStream ms = null;
			Amf3Array dump = null;
			try
			{
				ms = new MemoryStream(GZipStream.UncompressBuffer(dumpGZip));
				Amf3Parser amfParser = new Amf3Parser(ms);
				// A payload that isn't an AMF3 array becomes null through the as cast, and any
				// decoding error also ends in null. In both cases the SyncData call below returns
				// at once.
				dump = amfParser.ReadNextObject() as Amf3Array;
			}
			catch (Exception ex)
			{
				dump = null;
                UnityEngine.Debug.LogWarning(string.Format("Error get data from backup {0}!!", ex.ToString()));
			}
			finally
			{
				if (ms != null)
				{
					ms.Close();
					ms.Dispose();
					ms = null;
				}
			}
			// sync all data from dump
			SyncData(dump);
		}
		
		/** Name of the user data file in Application.persistentDataPath */
		public const string USER_DB_FILE = "user.db";

		/** True when the user data file did not exist at the first load: a first start */
		public bool isFirstStart { get { return _isFirstStart; } }

		/** Storages to load, -1 before LoadStorages has counted them */
		public int totalStorageForLoadCount { get { return _totalStorageForLoadCount; } }

		/** Storages loaded so far */
		public int loadedStorageCount { get { return _loadedStorageCount; } }

		/** Loaded share, 0..1 */
		public float loadingProgress
		{
			get
			{
				// The total is -1 until LoadStorages counts the storages, so progress reads 0
				// rather than a negative share. With 3 of 12 loaded, this gives 0.25.
				if (_totalStorageForLoadCount <= 0)
					return 0f;
				return (float)_loadedStorageCount / _totalStorageForLoadCount;
			}
		}

		/** True once every storage is loaded */
		public bool storagesInited { get { return _storagesInited; } }

		/**
		 * Creates every storage, then reads the deploy storages from the current deploy
		 * (AmfStorageReader) and the user storages from the SQLite user file, in that order, and
		 * fills the localization from the deploy's language file.
		 */
		public void LoadStorages()
		{
			_storagesInited = false;
			_loadedStorageCount = 0;

			// Both calls return early after the first time, so running LoadStorages again reuses
			// the open writer and the storages already registered.
			CreateWriter();
			CreateStorages();

			_deployReader = CreateDeployReader();
			LocalizationStorage.Init(DeployLangData());

			List<AbstractStorage> deployStorages = new List<AbstractStorage>();
			List<AbstractStorage> userStorages = new List<AbstractStorage>();
			// IsWritable splits the storages: read-only ones load from the deploy, writable ones
			// from the user file.
			for (int i = 0; i < _storages.Count; ++i)
			{
				if (_storages[i].IsWritable())
					userStorages.Add(_storages[i]);
				else
					deployStorages.Add(_storages[i]);
			}
			// The user loads first: a cheat found while loading another table blocks that user.
			if (userStorages.Remove(UserStorage.Get))
				userStorages.Insert(0, UserStorage.Get);
			// The content groups load last: loading closes their rows in the other tables.
			if (deployStorages.Remove(ContentGroupStorage.Get))
				deployStorages.Add(ContentGroupStorage.Get);
			// The total is set only now, so loadingProgress stays 0 until the count is known.
			// Deploy storages are counted even when there is no deploy reader.
			_totalStorageForLoadCount = deployStorages.Count + userStorages.Count;

			for (int i = 0; i < deployStorages.Count; ++i)
			{
				AbstractStorage st = deployStorages[i];
				try
				{
					// Each storage is cleared first so a reload doesn't mix old rows with new
					// ones. With no deploy data, the storage simply stays empty.
					st.Clear();
					if (_deployReader != null)
						st.Init(_deployReader);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogWarning(string.Format("Error loading storage {0}: {1}", st.GetType().Name, ex));
				}
				// The counter rises even when loading failed, so progress always reaches 1 and one
				// broken storage doesn't stop the rest.
				_loadedStorageCount++;
			}

			for (int i = 0; i < userStorages.Count; ++i)
			{
				AbstractStorage st = userStorages[i];
				try
				{
					st.Clear();
					st.Init();
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogWarning(string.Format("Error loading storage {0}: {1}", st.GetType().Name, ex));
				}
				_loadedStorageCount++;
			}

			// init data model
			player.PlayerEquipment.Get.Setup();
			player.PlayerSkills.Get.resetSkills();
			// The quests' reverse links, so that a closed quest queues the ones it opens, and the
			// quests whose needs are met started.
			QuestsStorage.Get.prepare();
			player.PlayerQuest.Instance.RollAllLocationQuest();
			player.PlayerHolidayEvents.Get.Setup();
			PlayerDiscounts.Setup();
			HallGroupsStorage.Get.Prepare();
			// Meta-quest data is initialized only when that storage loaded empty.
			if (UserMetaQuestStorage.Get.Size() == 0)
				PlayerMetaQuest.Get.InitializeUserQuestData();
			AudioManager.SetMusicMute(!player.PlayerSettings.IsMusicOn);
			AudioManager.SetSoundMute(!player.PlayerSettings.IsSoundOn);
			AudioManager.SetMusicVolume(player.PlayerSettings.MusicVolume);
			AudioManager.SetSoundVolume(player.PlayerSettings.SoundVolume);

			_storagesInited = true;
		}

		/**
		 * Reads the runner level levelId (its row and its parts, blocks and elements) from the
		 * deploy into RunnerLevelStorage.
		 */
		public IEnumerator InitOneLevel(int levelId)
		{
			// Levels can load without LoadStorages, or after release has cleared the reader; in
			// that case a new reader is built from the current deploy.
			if (_deployReader == null)
				_deployReader = CreateDeployReader();

			for (int i = 0; i < _storages.Count; ++i)
			{
				ILevelStorage levelStorage = _storages[i] as ILevelStorage;
				// Every storage that implements ILevelStorage receives the level. With no deploy
				// data, nothing is loaded.
				if (levelStorage != null && _deployReader != null)
					levelStorage.LoadLevel(_deployReader, levelId);
			}
			// The single yield makes this a coroutine that finishes after one step, with all the
			// work done before it.
			yield return null;
		}

		/** Closes the user file */
		public void release()
		{
			if (_writer != null)
			{
				// The writer is taken out of the list before it closes, so GetStorageWriter never
				// hands out the closed writer.
				_storageWriters.Remove(_writer);
				_writer.Release();
				_writer = null;
			}
			// _storagesCreated stays set, so a later LoadStorages keeps the registered storages
			// and only reopens the file.
			_deployReader = null;
			_storagesInited = false;
		}

		private void CreateWriter()
		{
			if (_writer != null)
				return;

			string path = Path.Combine(UnityEngine.Application.persistentDataPath, USER_DB_FILE);
			// The check happens before the writer opens the path, because opening the SQLite file
			// creates it.
			_isFirstStart = !File.Exists(path);
			_writer = new SQLiteStorageReadWriter();
			_writer.Init(path);
		}

		/** Touches the Get singleton of every storage class, which registers it here */
		private void CreateStorages()
		{
			// This guard means the reflection scan runs only once per process.
			if (_storagesCreated)
				return;
			_storagesCreated = true;

			// Generic type definitions are skipped because their static property can't be read
			// without type arguments. A getter that throws is logged, and the scan continues with
			// the next type.
			foreach (Type t in typeof(StorageManager).Assembly.GetTypes())
			{
				if (t.IsAbstract || t.IsGenericTypeDefinition || !typeof(AbstractStorage).IsAssignableFrom(t))
					continue;
				PropertyInfo getter = t.GetProperty("Get", BindingFlags.Public | BindingFlags.Static)
					?? t.GetProperty("get", BindingFlags.Public | BindingFlags.Static);
				if (getter == null || !typeof(AbstractStorage).IsAssignableFrom(getter.PropertyType))
					continue;
				try
				{
					getter.GetValue(null, null);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogWarning(string.Format("Error creating storage {0}: {1}", t.Name, ex));
				}
			}
		}

		private static LgAmfDeployManager DeployManager()
		{
			// This returns null when the client or its deploy manager is missing; both callers
			// then fall back to null data.
			return LgAmfFatClient.Get != null ? LgAmfFatClient.Get.deployManager : null;
		}

		private static AmfStorageReader CreateDeployReader()
		{
			LgAmfDeployManager deploy = DeployManager();
			Amf3Array data = deploy != null ? deploy.data : null;
			if (data == null)
			{
				UnityEngine.Debug.LogWarning("No deploy data to load storages from");
				return null;
			}
			AmfStorageReader reader = new AmfStorageReader();
			reader.Init(data);
			return reader;
		}

		private static Amf3Array DeployLangData()
		{
			LgAmfDeployManager deploy = DeployManager();
			return deploy != null ? deploy.langData : null;
		}

		private bool _isFirstStart = false;
		private bool _storagesCreated = false;
		private bool _storagesInited = false;
		private int _totalStorageForLoadCount = -1;
		private int _loadedStorageCount = 0;
		private SQLiteStorageReadWriter _writer = null;
		private AmfStorageReader _deployReader = null;

		private static StorageManager _instance = null;
		private List<AbstractStorage> _storages = new List<AbstractStorage>();
		private List<IStorageWriter> _storageWriters = new List<IStorageWriter>();
	}
}
