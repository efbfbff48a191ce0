/// <summary>
/// Result codes of a CommandResult.
/// </summary>
public static class RESULT
{
	public const int OK = 0;
}
