using System;
using evbenia;
using player;

/// <summary>
/// The server's override of a content group: the time window and level in which it is open.
/// </summary>
public sealed class UserContentGroupOverrideData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("content_group_id")] public int contentGroupId { get; set; }
	[DataStorageMetaInfo("time_start")] public double timeStart { get; set; }
	[DataStorageMetaInfo("time_end")] public double timeEnd { get; set; }
	[DataStorageMetaInfo("time_restart")] public double TimeRestart { get; set; }
	[DataStorageMetaInfo("level_min")] public int levelMin { get; set; }
	[DataStorageMetaInfo("is_open")] public bool isOpen { get; set; }

	public bool isValid
	{
		get { return contentGroupId > 0; }
	}

	/// <summary>
	/// Open now: inside its times (0 for no bound) and at or above its level.
	/// </summary>
	public bool isNeedOpen
	{
		get
		{
			double now = GameInfo.Get.systemTimeToDouble();
			if (timeStart > 0 && now < timeStart)
			{
				return false;
			}
			if (timeEnd > 0 && now > timeEnd)
			{
				return false;
			}
			return Player.Get.playerData == null || Player.Get.playerData.userLevel >= levelMin;
		}
	}

	/// <summary>
	/// Each load closes every group (ContentGroupStorage.StorageLoaded, before the user tables):
	/// a stored override that is open opens its group again.
	/// </summary>
	public override bool ReadObject(IDataRow row, DelegateFieldData checkData = null)
	{
		bool read = base.ReadObject(row, checkData);
		if (read && isOpen)
		{
			ContentGroups.Get.ChangeState(contentGroupId, true);
		}
		return read;
	}

	/// <summary>
	/// Takes the server's values by column name, converting numbers to the property types.
	/// </summary>
	public override void SyncObject(Amf.Amf3Array var)
	{
		contentGroupId = ReadInt(var, "content_group_id");
		timeStart = ReadDouble(var, "time_start");
		timeEnd = ReadDouble(var, "time_end");
		TimeRestart = ReadDouble(var, "time_restart");
		levelMin = ReadInt(var, "level_min");
	}

	private static int ReadInt(Amf.Amf3Array var, string key)
	{
		object value;
		return var.AssociativeArray.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value) : 0;
	}

	private static double ReadDouble(Amf.Amf3Array var, string key)
	{
		object value;
		return var.AssociativeArray.TryGetValue(key, out value) && value != null ? Convert.ToDouble(value) : 0;
	}
}
