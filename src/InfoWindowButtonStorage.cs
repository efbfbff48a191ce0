/*
 * Stores the info window buttons in one unique index keyed by their code string, behind a lazily
 * created shared instance.
 */
using evbenia;

public sealed class InfoWindowButtonCodeIndex : HashUniqueIndex<InfoWindowButtonData, string>
{
	public override string GetIndexField(InfoWindowButtonData data)
	{
		// A null code is indexed under the empty string. getButton("") can reach such a button,
		// but getButton(null) returns null before searching.
		return data.code ?? string.Empty;
	}
}

/// <summary>
/// The buttons of the info windows, by code.
/// </summary>
[DataStorageMetaInfo("info_window_buttons")]
public sealed class InfoWindowButtonStorage : AbstractDataStorage<InfoWindowButtonData>
{
	private static InfoWindowButtonStorage _instance;

	public static InfoWindowButtonStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new InfoWindowButtonStorage();
			}
			return _instance;
		}
	}

	public InfoWindowButtonStorage()
	{
		AddIndex(new InfoWindowButtonCodeIndex());
	}

	public InfoWindowButtonData getButton(string code)
	{
		if (code == null)
		{
			return null;
		}
		return SearchItemStringKey(0, code);
	}
}
