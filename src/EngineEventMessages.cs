using evbenia;

/// <summary>
/// Messages sent through EventManager as engine events. Where GameEvent has the same message, the
/// number is GameEvent's.
/// </summary>
public static class EngineEventMessages
{
	public const EngineEvent ON_CONTENT_GROUP_UPDATE	= (EngineEvent)GameEvent.UPDATE_CONTENT_GROUP;
	public const EngineEvent SHOW_CUT_SCENE_GUI_ELEMENT	= (EngineEvent)GameEvent.SHOW_CUT_SCENE_GUI_ELEMENT;
	public const EngineEvent HIDE_CUT_SCENE_GUI_ELEMENT	= (EngineEvent)GameEvent.HIDE_CUT_SCENE_GUI_ELEMENT;
	public const EngineEvent ON_SEC						= (EngineEvent)1300;
}
