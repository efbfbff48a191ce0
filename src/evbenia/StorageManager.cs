using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Amf;
using Ionic.Zlib;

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
				AbstractStorage st = (AbstractStorage)_storages[i];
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
				AbstractStorage st = (AbstractStorage)_storages[i];
                if (!st.IsWritable())
					continue;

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
		
		private static StorageManager _instance = null;
		private List<AbstractStorage> _storages = new List<AbstractStorage>();
		private List<IStorageWriter> _storageWriters = new List<IStorageWriter>();
	}
}
