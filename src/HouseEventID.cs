using evbenia;

/// <summary>
/// House upgrade events; the numbers are GameEvent.PVP_HOUSE_UPGRADED and PVP_CARD_UPGRADED.
/// </summary>
public static class EventID
{
	public const EngineEvent HOUSE_FLOOR_UPGRADE	= (EngineEvent)1066;
	public const EngineEvent HOUSE_CARD_UPGRADE		= (EngineEvent)1067;
}
