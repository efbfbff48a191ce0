/// <summary>
/// Small math helpers of the level code.
/// </summary>
public static class MathHelper
{
	/// <summary>
	/// Brings an angle in degrees into 0..359, e.g. -90 gives 270 and 450 gives 90.
	/// </summary>
	public static void normalizeAngle(ref int angle)
	{
		angle %= 360;
		if (angle < 0)
		{
			angle += 360;
		}
	}
}
