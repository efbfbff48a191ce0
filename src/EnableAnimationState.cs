/// <summary>
/// Three states from None = 0 through Enable = 2, in order.
/// </summary>
public enum EnableAnimationState
{
	None = 0,
	Prepare,
	Enable
};
