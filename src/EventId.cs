/*
 * Declares game event ids by casting ints to EngineEvent, kept distinct from each other.
 */
using evbenia;

public static class EventId
{
	public const EngineEvent HOUSE_GADGET_UPDATED		= (EngineEvent)1301;
	public const EngineEvent PlayerMoneyUpdatedLocally	= (EngineEvent)1302;
	public const EngineEvent USER_HOUSE_INITED			= (EngineEvent)1303;
}
