/*
 * Production output for one house floor: its id, name, type and count.
 */
using evbenia;

namespace player
{
	public struct HouseFloorProduction
	{
		public int floorId;
		public string floorName;
        public HouseProductionType productionType;
		public int productionCount;
	}
}
