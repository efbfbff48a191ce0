/// <summary>
/// Two stack modes: Addition, valued 0, and Replace, valued 1.
/// </summary>
public enum BuffStackType
{
	Addition = 0,
	Replace
}
