using evbenia;

/// <summary>
/// Messages sent through EventManager as engine events. Where GameEvent has the same message, the
/// number is the same.
/// </summary>
public static class EngineEventMessages
{
	public const EngineEvent ON_CONTENT_GROUP_UPDATE	= (EngineEvent)1024;
	public const EngineEvent SHOW_CUT_SCENE_GUI_ELEMENT	= (EngineEvent)1031;
	public const EngineEvent HIDE_CUT_SCENE_GUI_ELEMENT	= (EngineEvent)1032;
	public const EngineEvent ON_SEC						= (EngineEvent)1300;
}
