using evbenia;

/// <summary>
/// Engine events other parts of the game hook into; the payload is the artikul id.
/// </summary>
public static class evbeNiaHooks
{
	public const EngineEvent UpgradeArtikul = EngineEvent.EQUIPMENT_UPDATED;
}
