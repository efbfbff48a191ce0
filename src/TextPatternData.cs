using evbenia;

/// <summary>
/// A text pattern (text_patterns row): code such as "#skill_max_mana_description#" and its text,
/// a localization key.
/// </summary>
public sealed class TextPatternData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("code")] public string code { get; set; }
	[DataStorageMetaInfo("text")] public string text { get; set; }
}
