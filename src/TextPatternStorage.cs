using System.Collections.Generic;
using evbenia;

public sealed class TextPatternCodeIndex : HashUniqueIndex<TextPatternData, string>
{
	public override string GetIndexField(TextPatternData data)
	{
		return data.code ?? string.Empty;
	}
}

/// <summary>
/// The text patterns: codes between '#' that stand for a localized text.
/// </summary>
[DataStorageMetaInfo("text_patterns")]
public sealed class TextPatternStorage : AbstractDataStorage<TextPatternData>
{
	private const char PATTERN_MARK = '#';

	private static TextPatternStorage _instance;

	public static TextPatternStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TextPatternStorage();
			}
			return _instance;
		}
	}

	public TextPatternStorage()
	{
		AddIndex(new TextPatternCodeIndex());
	}

	/// <summary>
	/// The localized text of the pattern; an unknown code is looked up as a localization key.
	/// </summary>
	public string GetPattern(string code)
	{
		if (string.IsNullOrEmpty(code))
		{
			return string.Empty;
		}
		TextPatternData data = SearchItemStringKey(0, code);
		return LocalizationStorage.text(data != null ? data.text : code);
	}

	/// <summary>
	/// The localized text with every "#code#" pattern in it expanded, then every token replaced.
	/// </summary>
	public string FullTokenize(string text, List<Pair<string, string>> tokens)
	{
		string result = LocalizationStorage.text(text);
		int start = result.IndexOf(PATTERN_MARK);
		while (start >= 0)
		{
			int end = result.IndexOf(PATTERN_MARK, start + 1);
			if (end < 0)
			{
				break;
			}
			string code = result.Substring(start, end - start + 1);
			TextPatternData data = SearchItemStringKey(0, code);
			if (data == null)
			{
				start = result.IndexOf(PATTERN_MARK, end + 1);
				continue;
			}
			string pattern = LocalizationStorage.text(data.text);
			result = result.Substring(0, start) + pattern + result.Substring(end + 1);
			start = result.IndexOf(PATTERN_MARK, start + pattern.Length);
		}
		if (tokens != null)
		{
			for (int i = 0; i < tokens.Count; i++)
			{
				if (!string.IsNullOrEmpty(tokens[i].First))
				{
					result = result.Replace(tokens[i].First, tokens[i].Second ?? string.Empty);
				}
			}
		}
		return result;
	}
}
