/// <summary>
/// Режимы следования камеры-пустышки.
/// </summary>
public enum CameraDummyMode
{
	/// <summary>
	/// FollowCenterVector is 0 and so the default mode.
	/// </summary>
	FollowCenterVector,
	FollowPlayerBody,
	Stop,
	PrepareToFollowCenterVector
};
