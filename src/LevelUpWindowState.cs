/// <summary>
/// Three window states valued 0 to 2, WITHOUT_BUTTONS being the default.
/// </summary>
public enum LevelUpWindowState
{
    WITHOUT_BUTTONS = 0,
    TWO_BUTTONS = 1,
    THREE_BUTTONS = 2
}
