/*
 * Gives the run mode its own name for the engine event that reports artifact drop score.
 */
using evbenia;

public static class RunModeEvents
{
	public const EngineEvent AddItemScore = EngineEvent.ARTIFACTS_DROP_SCORE;
}
