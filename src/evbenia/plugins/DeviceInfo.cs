using System;
using UnityEngine;

namespace evbenia.plugins
{
	/// <summary>
	/// What the game knows about the device. Off Android the answers are those of a desktop with a
	/// mouse: not mobile, not Android TV, no telephony ids.
	/// </summary>
	public class DeviceInfo
	{
		private const string UDID_KEY = "device_udid";

		/// <summary>
		/// Safe-area indents of the TV frame, in UI pixels.
		/// </summary>
		public static int TVVerticalIndent = 27;
		public static int TVHorizontalIndent = 48;

		private static DeviceInfo _instance;

		public static DeviceInfo Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new DeviceInfo();
				}
				return _instance;
			}
		}

		private DeviceInfo()
		{
			udid = PlayerPrefs.GetString(UDID_KEY, string.Empty);
			if (string.IsNullOrEmpty(udid))
			{
				udid = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(UDID_KEY, udid);
				PlayerPrefs.Save();
			}

			screenW = Screen.width;
			screenH = Screen.height;

			string culture = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			lang = (string.IsNullOrEmpty(culture) || culture == "iv") ? "en" : culture;

			sysver = Environment.OSVersion.VersionString;
			model = Environment.OSVersion.Platform.ToString();
			init = true;
		}

		public bool IsAndroidTV { get { return false; } }

		public bool IsMobile { get { return false; } }

		public bool IsHiRes { get { return screenH > 1000; } }

		public bool isTouchScreenAvailible { get { return false; } }

		public float phoneUiScale { get { return 1f; } }

		public string resolutionTypeStr { get { return IsHiRes ? "hd" : "sd"; } }

		/// <summary>
		/// The deploy's integrity mark: true only when the data file's code matches its metadata.
		/// </summary>
		public bool init1
		{
			get
			{
				return DRNetworkClient.Get != null && DRNetworkClient.Get.deployManager != null && DRNetworkClient.Get.deployManager.IsInit1;
			}
		}

		/// <summary>
		/// True once the device information is gathered.
		/// </summary>
		public bool init { get; private set; }

		public string udid;
		public string vid = "0";
		public string adId = "0";
		public string version = "0.1";
		public string vercode = "1";
		public string model = string.Empty;
		public int screenW;
		public int screenH;
		public string sysver = string.Empty;
		public string lang = "en";
		public string country = string.Empty;
		public string packageName = "none";
		public string notificationId = "0";
		public string imei = string.Empty;
		public string imsi = string.Empty;
		public string androidId = string.Empty;
		public string platformId = PLATFOM_TYPE.ANDROID;
		public string macXored = string.Empty;
		public int densityType;
		public int screenSizeType;

		/// <summary>
		/// The Android activity; there is none off Android.
		/// </summary>
		public object CurrentActivity()
		{
			return null;
		}
	}
}
