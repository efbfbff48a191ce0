/*
 * Run result scoring: float gold and experience modifiers, Star1Score to Star3Score, integer gold
 * and experience modifiers for stars zero to three, and StarCount.
 */
using evbenia;

namespace player
{
	public struct ResultScore
	{
		public float ExpModifier;
		public float GoldModifier;
		public int Star0GoldModifier;
		public int Star0ExpModifier;
		public int Star1Score;
		public int Star1GoldModifier;
		public int Star1ExpModifier;
		public int Star2Score;
		public int Star2GoldModifier;
		public int Star2ExpModifier;
		public int Star3Score;
		public int Star3GoldModifier;
		public int Star3ExpModifier;
		public int StarCount;
	}
}
