using evbenia;
using UnityEngine;

/// <summary>
/// A picture of the splash screens and backgrounds (splash_screens row) with its size in pixels.
/// </summary>
public sealed class SplashScreenData : AbstractStorageData
{
	[DataStorageMetaInfo("id")] public int id { get; set; }
	[DataStorageMetaInfo("picture")] public string picture { get; set; }
	[DataStorageMetaInfo("width")] public int width { get; set; }
	[DataStorageMetaInfo("height")] public int height { get; set; }

	public Texture2D GetSprite()
	{
		return IconLoader.getTexture(SplashScreenStorage.DIRECTORY_SPLASH_SCREENS + picture);
	}
}
