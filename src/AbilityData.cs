using evbenia;

/// <summary>
/// An ability of the run (abilities row): a trick drawn as a gesture, a combat ability or a QTE
/// (Type), what it costs (mana, relative when NeedManaRelative is 1, or rage), the bonus it
/// applies for Duration seconds, what stays on after it (AfterMode bits: 1 invulnerability,
/// 2 magnet, 4 kill-all, 8 speed) and its effect. AbilityType is an AbilityDataType.
/// </summary>
public sealed class AbilityData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("type")] public AbilityStorage.AbilityType Type { get; set; }
	[DataStorageMetaInfo("ability_type")] public int AbilityType { get; set; }
	[DataStorageMetaInfo("group_id")] public int GroupId { get; set; }

	[DataStorageMetaInfo("title")]
	public string Title
	{
		get { return LocalizationStorage.text(_title); }
		set { _title = value; }
	}
	private string _title;

	[DataStorageMetaInfo("trick_id")] public int TrickId { get; set; }
	[DataStorageMetaInfo("gesture_id")] public int GestureId { get; set; }
	[DataStorageMetaInfo("bonus_id")] public int BonusId { get; set; }
	[DataStorageMetaInfo("effect_id")] public int EffectId { get; set; }
	[DataStorageMetaInfo("slots")] public int Slots { get; set; }
	[DataStorageMetaInfo("need_mana")] public int NeedMana { get; set; }
	[DataStorageMetaInfo("need_mana_relative")] public int NeedManaRelative { get; set; }
	[DataStorageMetaInfo("need_rage")] public int NeedRage { get; set; }
	[DataStorageMetaInfo("duration")] public int Duration { get; set; }
	[DataStorageMetaInfo("after_mode")] public int AfterMode { get; set; }
	[DataStorageMetaInfo("distance")] public string Distance { get; set; }
	[DataStorageMetaInfo("use_phrase")] public string UsePhrase { get; set; }
	[DataStorageMetaInfo("use_phrase_color")] public int UsePhraseColor { get; set; }

	/// <summary>
	/// The gesture to draw, null for an ability without one.
	/// </summary>
	public GestureData Gesture
	{
		get { return GesturesStorage.Get.GetGesture(GestureId); }
	}
}
