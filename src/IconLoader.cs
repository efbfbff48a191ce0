/*
 * Loads a Texture2D through Resources.Load after cutting a four-character extension from the path,
 * so "images/a.png" loads "images/a".
 */
using UnityEngine;

public class IconLoader
{
	private const string DEFAULT_IMAGE_FILE = "StreamingAssets/images/default.png";

	public IconLoader()
	{

	}

	public static Texture2D getTexture(string imagePath)
	{
		// A path shorter than four characters makes Remove throw.
		imagePath = imagePath.Remove(imagePath.Length - 4); // See COUNT_SYMBOL_IN_EXT
		Texture2D texture2d = ((Texture2D)(Resources.Load(imagePath)));
		return texture2d;
	}

	public const int COUNT_SYMBOL_IN_EXT = 4;

	public static Texture2D GetDefaultTexture()
	{
		return getTexture(DEFAULT_IMAGE_FILE);
	}
}
