/// <summary>
/// Two brightness modes; Fog is 0 and so the default.
/// </summary>
public enum Brightness
{
    Fog,
    None
}
