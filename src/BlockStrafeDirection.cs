/// <summary>
/// Two strafe directions, with Left as 0, the default value.
/// </summary>
public enum BlockStrafeDirection
{
	Left = 0,
	Right
}
