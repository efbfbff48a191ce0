/// <summary>
/// Two device kinds; Tablet is 0 and so the default.
/// </summary>
public enum Device
{
	Tablet,
	Phone
};
