/*
 * Stores key-value settings in one AMF3 array held in memory and mirrored to settings.amf3 under
 * the persistent data path. The singleton loads the file the first time it is used. setValue and
 * removeData rewrite the whole file unless told not to, and getValue casts stored objects back to
 * the requested type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Amf;
using evbenia.network;
using UnityEngine;

namespace evbenia {
	public class SharedSettings {

		#region singletone
		private static SharedSettings _instance;
		
	    /// <summary>
	    /// Field initialisers run before this body, so _data and _dataFileName are already set when
	    /// LoadData runs.
	    /// </summary>
	    private SharedSettings() { LoadData(); }	
		
		public static SharedSettings Get {
			get {
				if(_instance == null) {
					_instance = new SharedSettings();
				}
				return _instance;
			}
		}
		#endregion

		#region public methods
		public void SaveData() {
            MemoryStream mem = new MemoryStream();
			try {	
			    Amf3Writer amfWriter = new Amf3Writer(mem);
				amfWriter.Write(_data);

                File.WriteAllBytes(_dataFileName, mem.ToArray());
			} catch (Exception e) {
				// Any failure while writing, including file errors, is rethrown as
				// ArgumentException carrying the original text.
				throw new ArgumentException(String.Format("Set data to Settings error! {0}", e.ToString()));
			} finally {
				mem.Close();
				mem.Dispose();
				mem = null;
			}
		}
		
		public void LoadData() {
		    if (File.Exists(_dataFileName)) {
				String resultEventType = null;
				_data = LgAmfDeployManager.readAmfFile( _dataFileName, ref resultEventType, false );					    
			    // A file that reads back as null is replaced by an empty array, which is written
			    // back to disk.
			    if (_data == null) {
                    Debug.Log("Settings file not found, create to: " + _dataFileName);
				    _data = new Amf3Array();
				    SaveData();
			    }
		    } else {
				Debug.Log("Settings file not found, create to: " + _dataFileName);
				// A missing file is created from the current data, which on first load is the
				// empty initial array.
				SaveData();
			}
		}
		
		public T getValue<T>(String key, T defaultValue) {
			if (!_data.AssociativeArray.ContainsKey(key)) { 
				return defaultValue;
			}
					
			// The cast unboxes, so the type must match exactly: a stored int read as long throws
			// InvalidCastException.
			return (T)_data.AssociativeArray[key];
		}
		
		public void setValue<T>(String key, T val, bool saveToDisk = true) {
			if (_data.AssociativeArray.ContainsKey(key)) {
				_data.AssociativeArray[key] = val;
			} else {
				_data.AssociativeArray.Add(key, val);
			}
				
			// Passing false lets several changes be written together by one later SaveData.
			if (saveToDisk)	SaveData();
		}
		
		public bool containsData(String key) {
			return _data.AssociativeArray.ContainsKey(key);
		}
		
		public void removeData(String key) {
			if (_data.AssociativeArray.ContainsKey(key)) {
				_data.AssociativeArray.Remove(key);
			}
			// The file is rewritten even when the key was not present.
			SaveData();
		}
		#endregion
		
		#region private variables
		private Amf3Array _data = new Amf3Array();		
		private string _dataFileName = Application.persistentDataPath + "/settings.amf3";		
		#endregion
	}
}
