/*
 * Aliases an existing EngineEvent member under another name.
 */
using evbenia;

public static class InGameEvents
{
	public const EngineEvent ARTIFACTS_DROP__ENERGY_CREATED = EngineEvent.ARTIFACTS_DROP_SCORE;
}
