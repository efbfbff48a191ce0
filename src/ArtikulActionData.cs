using evbenia;

/// <summary>
/// An action an item runs when used (artifact_artikul_actions row), e.g. "BONUS" with the bonus id.
/// </summary>
public sealed class ArtikulActionData : AbstractStorageData
{
	[DataStorageMetaInfo("artikul_id")] public int artikulId { get; set; }
	[DataStorageMetaInfo("action")] public string action { get; set; }
	[DataStorageMetaInfo("int_value1")] public int intValue1 { get; set; }
}
