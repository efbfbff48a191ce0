using System.Collections.Generic;
using Amf;

/// <summary>
/// Texts by key from the deploy's language file. The file is either one array of key to text, or
/// tables of rows with "key" and "text" columns. A missing key reads as the key itself.
/// </summary>
public static class LocalizationStorage
{
	private static Dictionary<string, string> _texts = new Dictionary<string, string>();

	public static void Init(Amf3Array langData)
	{
		_texts.Clear();
		if (langData == null)
		{
			return;
		}
		foreach (KeyValuePair<string, object> entry in langData.AssociativeArray)
		{
			string value = entry.Value as string;
			if (value != null)
			{
				_texts[entry.Key] = value;
				continue;
			}
			Amf3Array table = entry.Value as Amf3Array;
			if (table == null)
			{
				continue;
			}
			foreach (object row in table.AssociativeArray.Values)
			{
				AddRow(row as Amf3Array);
			}
			foreach (object row in table.DenseArray)
			{
				AddRow(row as Amf3Array);
			}
		}
	}

	private static void AddRow(Amf3Array row)
	{
		if (row == null || !row.AssociativeArray.ContainsKey("key"))
		{
			return;
		}
		string key = row.AssociativeArray["key"] as string;
		object text;
		row.AssociativeArray.TryGetValue("text", out text);
		if (key != null)
		{
			_texts[key] = text as string ?? string.Empty;
		}
	}

	public static string text(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return string.Empty;
		}
		string value;
		return _texts.TryGetValue(key, out value) ? value : key;
	}

	/// <summary>
	/// The text of key with each token (First) replaced by its value (Second).
	/// </summary>
	public static string tokenText(string key, List<Pair<string, string>> tokens)
	{
		string result = text(key);
		if (tokens == null)
		{
			return result;
		}
		for (int i = 0; i < tokens.Count; i++)
		{
			if (!string.IsNullOrEmpty(tokens[i].First))
			{
				result = result.Replace(tokens[i].First, tokens[i].Second ?? string.Empty);
			}
		}
		return result;
	}

	public static bool IsEmptyLocalizedText(string key)
	{
		string value;
		return string.IsNullOrEmpty(key) || !_texts.TryGetValue(key, out value) || string.IsNullOrEmpty(value);
	}
}
