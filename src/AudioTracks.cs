/// <summary>
/// Song & SFX audio tracks.
/// </summary>
public static class AudioTracks
{
	/// <summary>
	/// Each value is a const string, so it is copied into every caller at compile time. Changing
	/// one means rebuilding any assembly that uses it, and callers pass on the value, not the
	/// constant name.
	/// </summary>
	public const string MY_SEXY_SFX_1 = "";
	public const string MY_SEXY_SFX_2 = "";
	public const string MY_SEXY_SFX_3 = "";
	public const string MY_SEXY_SFX_4 = "";
	public const string MY_SEXY_SFX_5 = "";
	
	public const string CAMERA_TIME_WARP_IN = "CameraTimeWarpIn";
	public const string CAMERA_TIME_WARP_OUT = "CameraTimeWarpOut";
	public const string CAMERA_RAGE_DIALOG = "CameraRageDialog";
	public const string CAMERA_TRICK = "CameraTrick";
	public const string CAMERA_NO_MANA = "CameraNoMana";
	public const string CAMERA_TURN_LEFT = "CameraTurnLeft";
	public const string CAMERA_TURN_RIGHT = "CameraTurnRight";
	public const string CAMERA_SKIP_TRICK = "CameraSkipTrick";
	public const string CAMERA_BONUS_GET = "CameraBonusGet";
	public const string CAMERA_SHUFFLE = "CameraShuffle";
	/// <summary>
	/// These four values use underscores and lower-case endings, unlike the rest of the group, so
	/// they can't be produced by converting the constant names.
	/// </summary>
	public const string CAMERA_TRICK_EXCELLENT = "CameraMan_Trick_excellent";
	public const string CAMERA_TRICK_FAILURE   = "CameraMan_Trick_failure";
	public const string CAMERA_TRICK_GOOD      = "CameraMan_Trick_good";
	public const string CAMERA_TRICK_PERFECT   = "CameraMan_Trick_perfect";
	
	/// <summary>
	/// Most values here match the constant name in camel case, but read each string as written
	/// rather than deriving it from the name.
	/// </summary>
	public const string INTERFACE_AUDIO_GET_ENERGY = "InterfaceAudioGetEnergy";
	public const string INTERFACE_AUDIO_GET_CLOTHES = "InterfaceAudioGetClothes";
	public const string INTERFACE_AUDIO_GET_JEWELRY = "InterfaceAudioGetJewelry";
	public const string INTERFACE_AUDIO_GET_WEAPON = "InterfaceAudioGetWeapon";
	public const string INTERFACE_AUDIO_TAKE_OFF = "InterfaceAudioTakeOf";
	public const string INTERFACE_AUDIO_SHOW_LOOT = "InterfaceAudioShowLoot";
	
	public const string INTERFACE_AUDIO_MAP_ZOOM_IN = "InterfaceAudioMapZoomIn";
	public const string INTERFACE_AUDIO_MAP_ZOOM_OUT = "InterfaceAudioMapZoomOut";
	public const string INTERFACE_AUDIO_LOCATION_CLICK = "InterfaceAudioLocationClick";
	public const string INTERFACE_AUDIO_DIALOG_2D_NEXT_REPLICA = "InterfaceAudioDialog2DNextReplica";
	public const string INTERFACE_AUDIO_ENTER_LOCATION_NPC_SHOWN = "InterfaceAudioEnterLocationNPCShown";
	public const string INTERFACE_AUDIO_ENTER_LOCATION_WINDOW_OPEN = "InterfaceAudioEnterLocationWindowOpen";
	public const string INTERFACE_AUDIO_BUTTON_CLICK = "InterfaceAudioButtonClick";
	public const string INTERFACE_AUDIO_TAB_CLICK = "InterfaceAudioTabClick";
	public const string INTERFACE_AUDIO_LOCATION_UNLOCK = "InterfaceAudioLocationUnlock";
	/// <summary>
	/// This value contains "Enter", which the constant name lacks, so searching by the constant's
	/// wording will not find the string.
	/// </summary>
	public const string INTERFACE_AUDIO_LOCATION_WINDOW_SCROLL = "InterfaceAudioEnterLocationWindowScroll";
	
	/// <summary>
	/// The three reward constants map to values ending in Gold, Silver and Bronze whose prefixes
	/// differ from the constant names, so look them up by value.
	/// </summary>
	public const string INTERFACE_EXITLOCATION_REWARD_GOLD = "InterfaceAudioReword_Male_Gold";
	public const string INTERFACE_EXITLOCATION_REWARD_SILVER = "InterfaceAudioReward_Male_Silver";
	public const string INTERFACE_EXITLOCATION_REWARD_BRONZE = "InterfaceAudioReword_Male_Bronze";
	
	public const string INTERFACE_AUDIO_EXIT_LOCATION_CHEST = "InterfaceAudioExitLocationChest"; // открытие сундука
	public const string INTERFACE_AUDIO_EXIT_LOCATION_MEDAL_SHOW = "InterfaceAudioExitLocationMedalShow"; // появление выбранной медали
	public const string INTERFACE_AUDIO_EXIT_LOCATION_MEDAL_FLY = "InterfaceAudioExitLocationMedalFly"; // полет (движение) медали
	public const string INTERFACE_AUDIO_EXIT_LOCATION_YOU_LOSE = "InterfaceAudioExitLocationYouLose"; // проигрыш (когда у игрока 0 жизней)
	public const string INTERFACE_AUDIO_EXIT_LOCATION_OPEN = "InterfaceAudioExitLocationOpen"; //открытие окна результатов
	
	public const string INTERFACE_AUDIO_LEVEL_UP_WINDOW_OPEN = "InterfaceAudioLevelUpWindowOpen";
	
	/// <summary>
	/// These are two distinct values; the run variant's string adds "Run" to the plain counter
	/// string.
	/// </summary>
	public const string INTERFACE_AUDIO_PAUSE_COUNTER_RUN = "InterfaceAudioPauseCounterRun";
	public const string INTERFACE_AUDIO_PAUSE_COUNTER = "InterfaceAudioPauseCounter";

	/// <summary>
	/// The value names a main-menu ambient while the constant is named for the global map, so both
	/// names are needed to trace it.
	/// </summary>
	public const string GLOBAL_MAP_AMBIENT = "InterfaceAudioMainMenuAmbient";
}
