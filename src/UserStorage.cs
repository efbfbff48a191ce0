/*
 * Holds the profile row, read as the row at position 0, and a flag for whether the storage has
 * loaded. StorageLoaded creates a default row when none exists and then sets the flag. Clear
 * resets the flag, so it is true only between a load and the next clear.
 */
using evbenia;

public sealed class UserDataIdIndex : HashUniqueIndex<UserData, int>
{
	public override int GetIndexField(UserData data)
	{
		return data.Id;
	}
}

/// <summary>
/// Holds the one profile row. A start without one (the first start) makes it at level 1.
/// </summary>
[DataStorageMetaInfo("user")]
public sealed class UserStorage : AbstractWriteableStorage<UserData>
{
	private static UserStorage _instance;

	public static UserStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserStorage();
			}
			return _instance;
		}
	}

	public bool isStorageLoaded { get; private set; }

	public UserStorage()
	{
		AddIndex(new UserDataIdIndex());
	}

	public UserData currentUser
	{
		get { return Size() > 0 ? ObjectAt(0) : null; }
	}

	public override void StorageLoaded()
	{
		base.StorageLoaded();
		// The flag is set only after this row is saved, so code that waits on isStorageLoaded
		// finds the row already in place.
		if (Size() == 0)
		{
			UserData user = MakeNewObject();
			user.userLevel = 1;
			// Sets the text fields to empty strings rather than leaving them null.
			user.supportId = string.Empty;
			user.userName = string.Empty;
			user.fbId = string.Empty;
			SaveObject(user);
		}
		isStorageLoaded = true;
	}

	public override void Clear(bool db = false)
	{
		base.Clear(db);
		isStorageLoaded = false;
	}
}
