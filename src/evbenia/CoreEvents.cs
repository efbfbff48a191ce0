/*
 * Declares GAME_DIALOG_2D_CLOSED as an EngineEvent cast from a plain number, so it need not be a
 * named enum member.
 */
namespace evbenia
{
	public static class CoreEvents
	{
		public const EngineEvent GAME_DIALOG_2D_CLOSED = (EngineEvent)1308;
	}
}
