/// <summary>
/// Window layers of the NGUI windows that are not opened through BaseWindow2 presets.
/// </summary>
public static class NguiController
{
	public const int LAYER_MAINMENU_WINDOW = WindowLayer.GUEST;
}
