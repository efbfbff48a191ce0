/*
 * Mission event actions numbered from one, plus whether an event fires before or after.
 */
using UnityEngine;
using evbenia;
using player;

namespace MissionEvents
{
	public enum EventMissions
	{
		OPEN_GATE = 1,
		LOAD_MAZE,
		LOAD_GROUP_MAZE,
		OUTPUT_MESSAGE,
		APPLY_BONUS,
		NONE_EVENT
	}

	public enum MissionEventType
	{
		BEFORE = 0,
		AFTER = 1
	}


}
