/// <summary>
/// Button states numbered 0 to 4, with None as the default value.
/// </summary>
public enum ButtonStates
{
	None = 0,
	Attack,
	Trap,
	Crossbow,
	Crossbar
}
