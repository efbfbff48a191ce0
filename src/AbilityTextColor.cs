/// <summary>
/// Text colors numbered 1 to 4, so the default value 0 matches no member.
/// </summary>
public enum AbilityTextColor
{
	Red = 1,
	Blue = 2,
	Orange = 3,
	Green = 4
}
