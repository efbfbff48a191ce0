using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;
using Amf;

namespace evbenia.network
{
	public class LgAmfDeployManager
	{
		private enum UpdateState
		{
			STATE_NONE,
			STATE_META,
			STATE_DATA_FILES
		}
		
		public enum UpdateStatus
		{
			UPDATE_ERROR_REPEAT,
			UPDATE_ERROR,
			UPDATE_COMPLETE,
			UPDATE_PROCESS,
			
			LANG_UPDATE_ERROR_REPEAT,
			LANG_UPDATE_ERROR,
			LANG_UPDATE_COMPLETE
		};
		
		readonly static public string APP_INIT_SOLT = "YOUR_APP_INIT_SALT";
		
		string _gameDeployPathInApp = string.Empty;
		string _gameDeployPathExt = string.Empty;
		
		DeployData currentDeploy;
		string deployPathLastUpdatedDeploy = string.Empty;
		
		int updateErrors;
		int updateLangErrors;
		UpdateState state;
		List<Pair<string, string>> updateFiles = new List<Pair<string, string>>();
		int updateFilesCnt;
		
		public LgAmfDeployManager(string gameDeployPathInApp, string gameDeployPathExt)
		{
			_gameDeployPathInApp = normalizePath(gameDeployPathInApp);
			_gameDeployPathExt = normalizePath(gameDeployPathExt);
		}
			
		public bool init()
		{
			if (string.IsNullOrEmpty(_gameDeployPathExt) && string.IsNullOrEmpty(_gameDeployPathInApp))
			{
				return false;
			}
								
			LevelFilesList.InitLevelsPath(_gameDeployPathInApp, _gameDeployPathExt);
			
			currentDeploy = new DeployData(_gameDeployPathExt, _gameDeployPathInApp, true);
			
			string curDeployVersion = currentDeploy.version;
			
			string[] deploys = Directory.GetDirectories(_gameDeployPathExt);
			
			HashSet<string> deleteDirs = new HashSet<string>();	
			string firstDir = string.Empty;
			
			for (int i = 0; i < deploys.Length; i++)
			{
				string dir = deploys[i];
				if (dir.IndexOf("levels") != -1)
				{
					continue;
				}
				
				int strPosA = dir.LastIndexOf('/') + 1;
				int strPosB = dir.Length - strPosA;
				string dirStr = dir.Substring(strPosA, strPosB);

				if (dirStr == curDeployVersion)
				{
					continue;
				}
		
				DeployData dt = new DeployData(dir, null, true);
				if (!dt)
				{
					deleteDirs.Add(dir);
					continue;
				}
				
				if (dt > currentDeploy)
				{
					Debug.Log(string.Format("Deploy switched from {0} to {1}", currentDeploy.version, dt.version));
					if (!string.IsNullOrEmpty(firstDir))
					{
						deleteDirs.Add(firstDir);
					}
					firstDir = dir;
					currentDeploy = dt;
				}
				else
				{
					deleteDirs.Add(dir);
				}
			}
			
			foreach (string dir in deleteDirs)
			{	
				Directory.Delete(dir, true);
			}
			
			Debug.Log(string.Format("Using deploy {0}", version));
			
			return true;
		}
		
		public bool IsInit1
		{
			get
			{
				return currentDeploy.init1;
			}
		}
				
		public Amf3Array levelDataByFileName(string name)
		{
			return currentDeploy.levelDataByFileName(name);
		}
		
		public Amf3Array levelDataByCustomPath(string path, bool readFromWWWW = false)
		{
			return currentDeploy.levelDataByCustomPath(path, readFromWWWW);
		}
		
		#region getters
		public Amf3Array data
		{
			get
			{
				return currentDeploy.data;
			}
		}
		
		public Amf3Array langData
		{
			get
			{
				return currentDeploy.langData;
			}
		}
		
		public string version
		{
			get
			{
				return currentDeploy.version;
			}
		}
		
		public string langUpdateFile
		{
			get
			{
				return currentDeploy.needLangUpdate;
			}
		}
		
		public string gameDeployPathInApp
		{
			get
			{
				return _gameDeployPathInApp;
			}
		}
		
		public string gameDeployPathExt
		{
			get
			{
				return _gameDeployPathExt;
			}
		}
		#endregion
		
		//////////////// Deploy Data Try ////////////////
		
		private bool checkAmf(NetworkResponse response)
		{
			Amf3Array amf = null;
			
			MemoryStream ms = null;
			try {
				ms = new MemoryStream(response.data);
			    
			    Amf3Parser d = new Amf3Parser(ms);
			    amf = d.ReadNextObject() as Amf3Array;
			}
			catch (Exception e)
			{
				Debug.Log(string.Format("Wrong amf received. Error: {0}", e));
				return false;
			}
			finally {
			    if(ms != null)
			    {
			        ms.Close();
			        ms.Dispose();
			    }
			}
		    
		    if(amf == null)
		    {
				Debug.Log("Wrong amf received.");
		        return false;
		    }
		    
		    amf = null;
		    return true;
		}
		
		private bool writeFile(NetworkResponse response, string fname)
		{
		    try
		    {
		        string path = getPath(fname);
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
		        File.WriteAllBytes(fname, response.data);
		    }
		    catch (Exception e)
		    {
				Debug.LogError(string.Format("Cant create file {0}, error {1}", fname, e.Message));
		        return false;
		    }
			
		    return true;
		}
		
		private bool isInsideDeployPath(string path)
		{
			try
			{
				string basePath = Path.GetFullPath(string.IsNullOrEmpty(_gameDeployPathExt) ? "." : _gameDeployPathExt);
				if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
					!basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					basePath += Path.DirectorySeparatorChar;
				}
				string fullPath = Path.GetFullPath(path);
				return fullPath.StartsWith(basePath, StringComparison.Ordinal);
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		public UpdateStatus updateLang(NetworkResponse response)
		{
			if (!string.IsNullOrEmpty(response.error))
			{
				return updateLangError();
			}
			
			string langUpdFile = currentDeploy.needLangUpdate;
			
			if (string.IsNullOrEmpty(langUpdFile))
			{
				Debug.Log("No need lang update");
				return UpdateStatus.LANG_UPDATE_COMPLETE;
			}
			
			Debug.Log(string.Format("Updating lang to {0}", langUpdFile));
			
			Debug.Log("Checking received lang amf");
			if (!checkAmf(response))
			{
				return updateLangError();
			}
			
			string path = _gameDeployPathExt + langUpdFile;
			if (!isInsideDeployPath(path))
			{
				Debug.LogWarning(string.Format("Lang file path {0} is outside deploy folder", path));
				return updateLangError();
			}
			if (!writeFile(response, path))
			{
				return updateLangError();
			}
			
			currentDeploy.needLangUpdate = string.Empty;
			updateLangErrors = 0;
			
			return UpdateStatus.LANG_UPDATE_COMPLETE;
		}
		
		private UpdateStatus updateLangError()
		{
			updateLangErrors++;
			if (updateLangErrors > 2)
			{
				Debug.Log("Too many errors updating lang file. Breaking update.");
				state = UpdateState.STATE_NONE;
				updateLangErrors = 0;
				return UpdateStatus.LANG_UPDATE_ERROR;
			}
			return UpdateStatus.LANG_UPDATE_ERROR_REPEAT;
		}
		
		public string updateDeployFile(string version)
		{
			if (state != UpdateState.STATE_DATA_FILES || updateFiles.Count == 0)
			{
				state = UpdateState.STATE_META;
				deployPathLastUpdatedDeploy = string.Empty;
				updateFiles.Add(new Pair<string, string>(version + "/meta.amf3", string.Empty));
			}
			return updateFiles[0].First;
		}
		
		public UpdateStatus deployFileUpdated(NetworkResponse response)
		{
			string url = string.IsNullOrEmpty(updateFiles[0].Second) ? 
				updateFiles[0].First : updateFiles[0].Second;
				
			if (!string.IsNullOrEmpty(response.error))
			{
				Debug.LogWarning (string.Format ("Network error updating deploy file {0}: {1}", url, response.error));
				return updateError();
			}
			
			string path = Path.Combine(_gameDeployPathExt, url);
			
			if (!isInsideDeployPath(path))
			{
				Debug.LogWarning(string.Format("Deploy file path {0} is outside deploy folder", path));
				return updateError();
			}
			
			Debug.Log(string.Format ("Checking received amf {0} for {1}", url, path));
			
			if (!checkAmf(response))
			{
				return updateError();
			}
			
			if (!writeFile(response, path))
			{
				return updateError();
			}
			
			if (state == UpdateState.STATE_DATA_FILES)
			{			
				updateFiles.Remove(updateFiles[0]);
				if (updateFiles.Count == 0)
				{
					state = UpdateState.STATE_NONE;
					DeployData dt = new DeployData(deployPathLastUpdatedDeploy, null, true);
					if (!dt)
					{
						Debug.LogWarning("Deploy loaded is very bad!");
						return updateError();
					}
					
					currentDeploy = dt;
					updateErrors = 0;

					return UpdateStatus.UPDATE_COMPLETE;
				}
			}
			
			if (state == UpdateState.STATE_META)
			{
				Debug.Log("Get deploy files to load");
				
				string path2 = Path.Combine(_gameDeployPathExt, updateFiles[0].First);
				deployPathLastUpdatedDeploy = normalizePath(getPath(path2)); 
				
				DeployData dt = new DeployData(deployPathLastUpdatedDeploy, null, false);
				
				updateFiles.Clear();
				updateFiles.Add(new Pair<string, string>(
					dt.version + '/' + dt.dataFile, string.Empty));
				updateFiles.Add(new Pair<string, string>(
					dt.version + '/' + dt.defLangFile, string.Empty));
				updateFiles.Add(new Pair<string, string>(
					dt.version + '/' + dt.langFile, string.Empty));
				
				updateFiles.AddRange(currentDeploy.levelFilesList.NeedsUpdateFiles(dt));
				
				updateFilesCnt = updateFiles.Count;
				state = UpdateState.STATE_DATA_FILES;
			}
					
			return UpdateStatus.UPDATE_PROCESS;
		}
		
		public float updateProgress(float curfileProgress)
		{
			if (state == UpdateState.STATE_NONE)
			{
				return 1.0f;
			}
			else
			{
				if (state == UpdateState.STATE_META)
				{
					return 0.1f * curfileProgress;
				}
				else
				{
					float fileProgressPart = 1.0f / updateFilesCnt;
					float fileProgr = (updateFilesCnt - updateFiles.Count) * fileProgressPart + fileProgressPart * curfileProgress;
					return 0.1f + 0.9f * fileProgr;
				}
			}
		}
		
		private UpdateStatus updateError()
		{
			updateErrors++;
			if (updateErrors > 2)
			{
				Debug.Log (string.Format ("Too many errors updating deploy. Breaking update. Remove path {0}",
					deployPathLastUpdatedDeploy));
				if (Directory.Exists(deployPathLastUpdatedDeploy))
				{
					Directory.Delete(deployPathLastUpdatedDeploy, true);
				}
				state = UpdateState.STATE_NONE;
				updateFiles.Clear();
				updateErrors = 0;
				return UpdateStatus.UPDATE_ERROR;
			}
			return UpdateStatus.UPDATE_ERROR_REPEAT;
		}
		#region utils
		public static string normalizePath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}
			if (path[path.Length - 1] != '/')
			{
				path += '/';
			}
			return path;
		}
		
		public static string getPath(string filename)
		{
			int pos = filename.LastIndexOf('/');
			if (pos == -1)
			{
				return filename;
			}
			return filename.Substring(0, pos);
		}
		
		static public Amf3Array readAmfFile(string path, ref string needMd5, bool isWWW = false)
		{
			Stream fs = null;
			
			if (isWWW)
			{
				try
				{
					var www = new WWW(path);
					while (!www.isDone)
					{
					}
	
					if (!string.IsNullOrEmpty(www.error))
					{
						Debug.Log(string.Format("Error www load amf data. Path {0}, error {1}", path, www.error));
						return null;
					}
					
					fs = new MemoryStream(www.bytes);
					
					www.Dispose();
				}
				catch (Exception e)
				{
					Debug.Log(string.Format("Error load amf data. Path {0}, error {1}", path, e.Message));
					return null;
				}
			}
			else
			{
				if (!File.Exists(path))
				{
					return null;
				}
				fs = File.OpenRead(path);
			}
			
			Amf3Array amfData = null;
			Amf3Parser d = null;
			
			try {
				if (needMd5 != null)
				{
					needMd5 = EncryptionHelper.Get.Md5Sum(fs, false);
					fs.Seek(0, SeekOrigin.Begin);
				}
				
				d = new Amf3Parser(fs);
				amfData = d.ReadNextObject() as Amf3Array;
	        }
			catch (Exception e)
			{
				Debug.Log(string.Format("Error parse amf data. Path {0}, error {1}", path, e.Message));
				amfData = null;
			}
		    finally {
		        if (fs != null)
		        {
		            fs.Close();
		            fs.Dispose();
		        }
			}
			
		    return amfData;
		}
		
		static public string getPathInApplication
		{
			get
			{
				string pathInApp;
				
#if UNITY_IPHONE && !UNITY_EDITOR
				pathInApp = "/Data/Raw/";
#else
				pathInApp = "/StreamingAssets/";
				
		#if UNITY_ANDROID && !UNITY_EDITOR
				pathInApp = "/";
		#endif
				pathInApp = Application.streamingAssetsPath + pathInApp;
#endif
		        return pathInApp;
			}
		}
		#endregion
	}
}
