/*
 * Holds device and build details and the game clock. Initialize copies the values from DeviceInfo,
 * so the fields keep their defaults until it is called. Time is counted in whole Unix seconds:
 * setSystemTime stores the gap between a given time and the device clock, and systemTime adds that
 * gap back on each read. The class also reports internet reachability and picks the input
 * controller type from device flags.
 */
using UnityEngine;
using System;
using evbenia.plugins;



namespace evbenia {
	
	public sealed class GameInfo {
		#region singleton
		private static GameInfo _instance = null;
		
		public static GameInfo Get {
			get {
				if (_instance == null) {
					_instance = new GameInfo();
                    
				}
				return _instance;
			}
		}
		
		private GameInfo() {}
		#endregion
		
		private DateTime unixStartData = new DateTime(1970,1,1);
		public void Initialize () {
			
			DeviceInfo systemInfo = DeviceInfo.Get;

			udid = systemInfo.udid;
			vid = systemInfo.vid;
			adId = systemInfo.adId;
			version = systemInfo.version;
			vercode = systemInfo.vercode;
			model = systemInfo.model;
			screenW = systemInfo.screenW;
			screenH = systemInfo.screenH;
			sysver = systemInfo.sysver;
			_lang = systemInfo.lang;
			country = systemInfo.country;
			packageName = systemInfo.packageName;
			notificationId = systemInfo.notificationId;
			imei = systemInfo.imei;
			imsi = systemInfo.imsi;
			androidId = systemInfo.androidId;
			platformId = systemInfo.platformId;
			macXored = systemInfo.macXored;
			// densityType and screenSizeType are cast to int, so these float fields hold whole
			// numbers.
			density = (int)systemInfo.densityType;
			screenSizeType = (int)systemInfo.screenSizeType ;
			Debug.Log("GameInfo|Init. Init game info complete!");
		}

		public string vid = "0";
		public string adId = "0";
		public string udid = System.String.Empty;
		public string version = "0.1";
		public string vercode = "1";
		public string model = System.String.Empty;
        public int screenW;
        public int screenH;
		public string sysver = System.String.Empty;
		
		string _lang;
		public string lang
		{
			get 
			{ 
				if (!DeviceInfo.Get.IsAndroidTV) {	//Locales only EN|RU
				    // Other codes, and every code on Android TV, pass through unchanged; _lang
				    // stays null until Initialize runs.
				    if(_lang == "de" || _lang == "it" || _lang == "es" || _lang == "fr" || _lang == "ko" || _lang == "ja") {
						return "en";
                    }
			    }
				return _lang;
			}			
		}		
		
		public string country = System.String.Empty;
		public string packageName = "none";
		public string notificationId = "0";
		public string imei = System.String.Empty;
		public string imsi = System.String.Empty;
		public string androidId = System.String.Empty;
		public string platformId = System.String.Empty;
		public string macXored = System.String.Empty;
        public float density;
        public float screenSizeType;

        #region for time functions
        private double _timeDelta;
        private double _unixTimeSt;

		/// <summary>
		/// Example: a time of 1000 while the device clock reads 990 gives a delta of 10, so a later
		/// device reading of 1005 makes systemTime 1015. Until this is called the delta is 0 and
		/// systemTime equals the device clock.
		/// </summary>
		public void setSystemTime (double time) {
			this._timeDelta = time - systemClientTime;
        }
        public long systemClientTime
        {
            get
            {
                // Seconds elapsed since 1970 from the current UTC time, truncated to a long.
                _unixTimeSt = (DateTime.UtcNow - unixStartData).TotalSeconds;
                return (long)_unixTimeSt;
            }
        }
        
        public long systemTime
        {
			get {
                
				return (long)(this._timeDelta + systemClientTime);
			}
		}
		public double systemTimeToDouble () {
			// The result is always whole seconds, since systemTime is already truncated.
			return Convert.ToDouble(systemTime);
		}

		public DateTime UnixTSToDateTime(double unixTimeStamp)
		{
			// The epoch has unspecified kind, which ToLocalTime treats as UTC before converting to
			// local time.
			DateTime dtDateTime = (unixStartData.AddSeconds( unixTimeStamp ) ).ToLocalTime();
			return dtDateTime;
		}

		#endregion
		
		public bool IsInternetOn()
		{
			// Any other reachability, including none, counts as off.
			bool res = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork
				|| Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
			return res;
		}

		public InputControllerType GetInputControllerType()
        {
            // Android TV takes priority, so a TV with a touch screen still reports Gamepad.
            if (DeviceInfo.Get.IsAndroidTV)
            {
                return InputControllerType.Gamepad;
            }

            if (DeviceInfo.Get.isTouchScreenAvailible)
            {
                return InputControllerType.TouchScreen;
            }
            else 
            {
                return InputControllerType.None;
            }
        }
	}
}
