using System.Collections.Generic;

/// <summary>
/// What LoadLevelWindow loads: a level (with its quest, location, abilities and PvP data), or,
/// with no level, the way back to the global map.
/// </summary>
public class LoadLevelWindowInfo
{
	public int levelId;
	public int questId;
	public int locationId;
	public List<RoomAbilitiesData> roomAbilities;
	public PvPLoadInfo pvpInfo;
}
