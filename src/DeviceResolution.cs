/// <summary>
/// Two resolution tiers; HD is 0 and so the default.
/// </summary>
public enum DeviceResolution
{
	HD,
	SD
}
