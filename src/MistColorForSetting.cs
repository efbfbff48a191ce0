/*
 * Serializable set of fog, fog-with-skybox and camera background colors tagged with a name and
 * setting id.
 */
using System;
using UnityEngine;

[Serializable]
public class MistColorForSetting
{
	public string Name;
	public int SettingId = 0;
	public Color Fog = new Vector4(0.57f, 0.72f, 0.95f, 0f);
	public Color FogWithSkybox = new Vector4(0.57f, 0.72f, 0.95f, 0f);
	public Color CameraBackground = Color.white;
}
