/*
 * Declares one more EngineEvent id, a cast int that does not clash with EventId's values.
 */
using evbenia;

public static class EventsConstants
{
	public const EngineEvent OnDestroyEvent = (EngineEvent)1304;
}
