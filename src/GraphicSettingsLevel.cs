/// <summary>
/// Values of LevelContentManager.DeviceLevel: 0 for strong devices, 2 for weak ones.
/// </summary>
public static class GraphicSettingsLevel
{
	public const int High = 0;
	public const int Medium = 1;
	public const int Low = 2;
}
