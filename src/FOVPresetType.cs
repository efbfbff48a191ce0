/// <summary>
/// Two field-of-view presets; Normal is 0 and so the default.
/// </summary>
public enum FOVPresetType
{
	Normal,
	Rage
};
