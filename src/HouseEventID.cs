using evbenia;

/// <summary>
/// House upgrade events, numbered as GameEvent's house and card upgrades.
/// </summary>
public static class EventID
{
	public const EngineEvent HOUSE_FLOOR_UPGRADE	= (EngineEvent)GameEvent.PVP_HOUSE_UPGRADED;
	public const EngineEvent HOUSE_CARD_UPGRADE		= (EngineEvent)GameEvent.PVP_CARD_UPGRADED;
}
