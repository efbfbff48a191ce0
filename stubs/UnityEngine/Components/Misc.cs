// Stand-in for the remaining UnityEngine enums (the movie enums).
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2,
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFill = 2,
	}
}
