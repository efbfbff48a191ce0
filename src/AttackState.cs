/// <summary>
/// Attack phases; None is 0, the default before any attack.
/// </summary>
public enum AttackState
{
	None,
	PrepareFire,
	Fire,
}
