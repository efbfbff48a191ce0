using System.Collections.Generic;

/// <summary>
/// Keeps the lightmap settings of the level being played; the stand-in engine draws none, so
/// only the chosen settings are kept.
/// </summary>
public static class LightmapHelper
{
	private static readonly List<string> _settings = new List<string>();

	public static void Initialize()
	{
		_settings.Clear();
	}

	public static void ClearLightmaps()
	{
		_settings.Clear();
	}

	public static void SetupLightmaps(List<string> settings)
	{
		_settings.Clear();

		if (settings != null)
		{
			_settings.AddRange(settings);
		}
	}
}
