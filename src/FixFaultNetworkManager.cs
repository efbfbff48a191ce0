/*
 * Detects whether the previous run ended in a fault, builds a ping request to report it, and then
 * reads the server's reply. checkNeedFixFault checks the stored uid and udid against the udid2
 * hash and sets the stored fault flag for this run. It builds a request only if the flag was
 * already set or a crash dump is stored. ProcessNeedFixFault logs any udid change, records whether
 * a backup restore is needed and clears the crash dump. CheckBlockGame compares the saved
 * user-data hash with the current one, using the init value that checkNeedFixFault captured.
 */
using System;
using evbenia.network;
using UnityEngine;
using evbenia;
using Amf;
using evbenia.plugins;
using player;

public class FixFaultNetworkManager
{

	private bool backupRestore = false;
	private bool init = false;

	private FixFaultNetworkManager()
	{
	}
	
	public static FixFaultNetworkManager Get
	{
		get
		{
			if (_instance == null) 
			{
				_instance = new FixFaultNetworkManager();
			}
			return _instance;
		}
	}

	public NetworkRequest checkNeedFixFault()
	{
		init = DeviceInfo.Get.init;
		backupRestore = false;

		if (!CheckHashSharedData())
		{
			Debug.LogWarning("Fix fault manager error data for work validation!!!");
			return null;
		}

		bool savedFaultFlag = GetFaultFlag();
		// Marks this run as faulty until SetFaultFlag(false) is called, so a run that ends without
		// that call is detected on the next launch.
		SetFaultFlag(true);

		string cashDump =  SharedSettings.Get.getValue<string>("crashdump_stack", null);

		if (!savedFaultFlag && string.IsNullOrEmpty(cashDump))
		{
			Debug.Log("Restore fault state not needs");
			return null;
		}

		string uid = SharedSettings.Get.getValue<string>("uid", null);
		string udid = SharedSettings.Get.getValue<string>("udid", null);
		
		if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(udid))
		{
			return null;
		}

		LgAmfPingRequest request = new LgAmfPingRequest(DRNetworkClient.Get.session, uid, udid, cashDump);
		return request;
	}

	public bool ProcessNeedFixFault(AmfNetworkResponse response)
	{
		Amf3Array data = response.getValue<Amf3Array>("responce", null);
	
		if (data == null)
		{
			// A reply without the array still counts as handled, and backupRestore stays false.
			return true;
		}

		bool udidChange = AmfNetworkResponse.getValue<int>(data, "udid_change", 0) == 1 ? true : false;

		if (udidChange)
		{
			Debug.LogWarning( string.Format("UDID changed on: {0}", Player.Get.getHashUserData(true)));
		}

		backupRestore = AmfNetworkResponse.getValue<int>(data, "backup_restore", 0) == 1 ? true : false;
		
		if (backupRestore)
		{
			Debug.LogWarning("Backup restore needs!");
		}

		SharedSettings.Get.removeData("crashdump_stack");

		Debug.Log("Fix fault manager work complete OK!");
		return true;
	}

	public void SetFaultFlag(bool flag)
	{
		SharedSettings.Get.setValue<bool>("faultFlag", flag, true);
	}

	public bool HasBackupRestore()
	{
		return backupRestore;
	}

	public bool CheckBlockGame()
	{
		// Until checkNeedFixFault has copied DeviceInfo's init flag, the game is reported as
		// blocked.
		if (!init)
		{
			return true;
		}

		string savedHashUserData = UserSettingsStorage.Get.getString( USER_SETTING.USER_HASH_PARAMS );

		if (string.IsNullOrEmpty(savedHashUserData))
		{
			return false;
		}

		string dynamicHashUserData = Player.Get.getHashUserData(false);

		if (savedHashUserData.Equals(dynamicHashUserData))
		{
			return false;
		}

		return true;
	}

	private bool GetFaultFlag()
	{
		return SharedSettings.Get.getValue<bool>("faultFlag", false);
	}
		
	private bool CheckHashSharedData()
	{
		string uid = SharedSettings.Get.getValue<string>("uid", null);
		string udid = SharedSettings.Get.getValue<string>("udid", null);
		string udid2 = SharedSettings.Get.getValue<string>("udid2", null);
		
		if (uid == null || udid == null || udid2 == null)
		{
			return false;
		}

		// udid2 must equal the MD5 of uid, udid and the crash host URL joined together, or the
		// stored data is rejected.
		string hash = EncryptionHelper.Get.Md5Sum(uid + udid + DRNetworkClient.URL_CRASH_HOST, false);

		if (!hash.Equals(udid2))
		{
			return false;
		}

		return true;
	}

	
	private static FixFaultNetworkManager _instance = null;
}
