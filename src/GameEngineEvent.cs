using evbenia;

public static class GameEngineEvent
{
	public const EngineEvent PLAYER_EQUIP_CHANGED = (EngineEvent)1305;
}
