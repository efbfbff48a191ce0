/*
 * Aliases an existing EngineEvent member, so both names raise and receive one event.
 */
using evbenia;

public static class GameEngineEvent
{
	public const EngineEvent PLAYER_EQUIP_CHANGED = EngineEvent.EV_ON_EQUIPMENT_ITEM_SELECTED;
}
