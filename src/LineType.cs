/// <summary>
/// Two line kinds; Continuous is 0 and so the default.
/// </summary>
public enum LineType
{
	Continuous,
	Discrete
}
