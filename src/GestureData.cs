using evbenia;
using UnityEngine;

/// <summary>
/// A gesture drawn for an ability (gestures row): code is the recognizer's glyph name.
/// </summary>
public sealed class GestureData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("code")] public string Code { get; set; }
	[DataStorageMetaInfo("icon")] public string Icon { get; set; }

	public Texture2D GetTexture()
	{
		return IconLoader.getTexture(GesturesStorage.DIRECTORY_GESTURE_ICONS + Icon);
	}
}
