/*
 * Stores settings as text keyed by name, with unique indexes on Id and key, in one shared
 * instance. Every read goes through getString, whose result getInt and getLong then parse. Every
 * write goes through setString, which creates the row for a new key.
 */
using System;
using evbenia;

public sealed class UserSettingIdIndex : HashUniqueIndex<UserSettingData, int>
{
	public override int GetIndexField(UserSettingData data)
	{
		return data.Id;
	}
}

public sealed class UserSettingKeyIndex : HashUniqueIndex<UserSettingData, string>
{
	public override string GetIndexField(UserSettingData data)
	{
		return data.key;
	}
}

/// <summary>
/// Local user settings by key (USER_SETTING). A missing key reads as its default, else as 0 or an
/// empty string.
/// </summary>
[DataStorageMetaInfo("user_settings")]
public sealed class UserSettingsStorage : AbstractWriteableStorage<UserSettingData>
{
	private static UserSettingsStorage _instance;

	public static UserSettingsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new UserSettingsStorage();
			}
			return _instance;
		}
	}

	public UserSettingsStorage()
	{
		AddIndex(new UserSettingIdIndex());
		AddIndex(new UserSettingKeyIndex());
	}

	public string getString(string key)
	{
		UserSettingData data = SearchItemStringKey(1, key);
		// Only a key with no row falls back to Defaults. A row holding an empty string stays
		// empty, so after setString(SETTINGS_MUSIC, null) getString gives "" and getInt gives 0,
		// not 1.
		if (data == null && Defaults.ContainsKey(key))
		{
			return Defaults[key];
		}
		return (data == null || data.value == null) ? string.Empty : data.value;
	}

	/// <summary>
	/// A new player's switches: music, sound and the other switches on, full volume.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<string, string> Defaults = new System.Collections.Generic.Dictionary<string, string>
	{
		{ USER_SETTING.SETTINGS_MUSIC, "1" },
		{ USER_SETTING.SETTINGS_SOUND, "1" },
		{ USER_SETTING.SETTINGS_MASK, "1" },
		{ USER_SETTING.SETTINGS_BLOOD, "1" },
		{ USER_SETTING.SETTINGS_SCORE, "1" },
		{ USER_SETTING.SETTINGS_FULLSCREEN, "1" },
		{ USER_SETTING.SETTINGS_MUSIC_VOLUME, "100" },
		{ USER_SETTING.SETTINGS_SOUND_VOLUME, "100" },
	};

	public int getInt(string key)
	{
		int value;
		// Text that does not parse, including an empty value or a number outside the int range,
		// reads as 0; the default volume "100" reads as 100.
		return int.TryParse(getString(key), out value) ? value : 0;
	}

	public long getLong(string key)
	{
		long value;
		// Uses the same fallback with the long range, so "3000000000" gives 0 from getInt but
		// 3000000000 here.
		return long.TryParse(getString(key), out value) ? value : 0;
	}

	public void setString(string key, string value)
	{
		UserSettingData data = SearchItemStringKey(1, key);
		if (data == null)
		{
			data = MakeNewObject();
			data.key = key;
		}
		// A null value becomes an empty string, which a later read returns instead of any default.
		data.value = value ?? string.Empty;
		SaveObject(data);
	}

	public void setInt(string key, int value)
	{
		// Writes the number as text with ToString, so getInt reads the same number back.
		setString(key, value.ToString());
	}

	public void setLong(string key, long value)
	{
		setString(key, value.ToString());
	}
}
