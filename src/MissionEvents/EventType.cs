namespace MissionEvents
{
	/// <summary>
	/// Kinds of goal events as the level builder sees them; loading a part of the level is the
	/// group maze event.
	/// </summary>
	public enum EventType
	{
		LOAD_PART_LEVEL = (int)EventMissions.LOAD_GROUP_MAZE
	}
}
