using evbenia;
using player;

/// <summary>
/// One item the player holds. Amulets get one record each, with their own expiry time.
/// </summary>
public sealed class UserArtikulData : AbstractWriteableStorageData
{
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("cnt")] public int cnt { get; set; }
	[DataStorageMetaInfo("grade")] public int grade { get; set; }
	[DataStorageMetaInfo("is_new")] public int isNew { get; set; }
	[DataStorageMetaInfo("time_expire")] public double timeExpire { get; set; }
	[DataStorageMetaInfo("ctime")] public long cTime { get; set; }
	[DataStorageMetaInfo("ref_id")] public int refId { get; set; }

	public ArtikulData artikulData
	{
		get { return ArtikulsStorage.Get.artikul(artikulId); }
	}

	/// <summary>
	/// The flags of the item's catalogue row, 0 for an unknown item.
	/// </summary>
	public int flags
	{
		get
		{
			ArtikulData data = artikulData;
			return data != null ? data.flags : 0;
		}
	}

	public bool isExpire
	{
		get { return timeExpire > 0 && timeExpire <= GameInfo.Get.systemTime; }
	}

	/// <summary>
	/// An expiring item that has not expired yet.
	/// </summary>
	public bool NowExpiring()
	{
		return timeExpire > 0 && !isExpire;
	}

	public bool CanUse()
	{
		return cnt > 0 && !isExpire && artikulData != null;
	}
}
