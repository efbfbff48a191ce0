/// <summary>
/// Object groups of the prefab table that the run asks for by number.
/// </summary>
public static class ObjectType
{
	public const int Gold = 2;
}
