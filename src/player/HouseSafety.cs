/*
 * Float safety total and components for a house, with an integer count beside the total.
 */
using evbenia;

namespace player
{
	public struct HouseSafety
	{
		public float total;
		public int totalCount;
		public float lenght;
		public float difficult;
		public float traps;
		public float persequtor;
	}
}
