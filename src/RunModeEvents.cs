using evbenia;

public static class RunModeEvents
{
	public const EngineEvent AddItemScore = (EngineEvent)1307;
}
