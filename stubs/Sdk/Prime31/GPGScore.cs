// Stand-in for Prime31 Play Game Services' GPGScore: one leaderboard score.
namespace Prime31
{
	public class GPGScore
	{
	}
}
