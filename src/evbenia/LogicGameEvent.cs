/*
 * Makes GAME_LOGIC_EVENT_CHANGE_PARAMETER the same value as HIT_POINT_UPDATE, so listeners of
 * either get both.
 */
namespace evbenia
{
	public static class LogicGameEvent
	{
		public const EngineEvent GAME_LOGIC_EVENT_CHANGE_PARAMETER = EngineEvent.HIT_POINT_UPDATE;
	}
}
