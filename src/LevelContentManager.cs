/*
 * Picks a content level for the running device once, on first use of the shared instance. The GPU
 * name reported by Unity is looked up in a rating table, and the rating is scaled down for
 * high-resolution screens. The result maps to level 0 or 2. Changing the level pushes a matching
 * Unity quality level and global shader LOD cap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using evbenia.plugins;

public class LevelContentManager
{
	#region Constructor and static

	public LevelContentManager()
	{
		// The backing field already holds 0, so this assignment raises no OnChanged; quality
		// settings are touched only if the level later becomes 2.
		DeviceLevel = 0;


		// Keys must match SystemInfo.graphicsDeviceName exactly, case included, and Add throws if
		// a name is entered twice.
		RaitingGPU = new Dictionary<string, int>();


		RaitingGPU.Add("Adreno (TM) 330", 17);


		RaitingGPU.Add("PowerVR SGX 554MP", 15);
		RaitingGPU.Add("Mali-T628", 15);
		RaitingGPU.Add("Mali-T624", 15);
		RaitingGPU.Add("PowerVR G6430", 15);

		RaitingGPU.Add("PowerVR Rogue", 14);
		RaitingGPU.Add("Mali-T604", 11);
		RaitingGPU.Add("Adreno (TM) 320", 11);
		RaitingGPU.Add("PowerVR SGX G6200", 10);
		RaitingGPU.Add("PowerVR SGX 543MP", 8);
		RaitingGPU.Add("PowerVR SGX 544MP", 1);
		RaitingGPU.Add("Intel HD Graphics", 8);
		RaitingGPU.Add("Mali-450 MP", 8);
		RaitingGPU.Add("Vivante GC4000", 6);
		RaitingGPU.Add("Adreno (TM) 305", 5);
		RaitingGPU.Add("NVIDIA Tegra 3", 5);
		RaitingGPU.Add("NVIDIA Tegra 3 / Chainfire3D", 5);
		RaitingGPU.Add("Vivante GC2000", 5);
		RaitingGPU.Add("GC2000 core / Chainfire3D", 5);
		RaitingGPU.Add("Mali-400 MP", 4);
		RaitingGPU.Add("MALI-400MP4", 4);
		RaitingGPU.Add("Mali-400 MP / Chainfire3D", 4);
		RaitingGPU.Add("Adreno (TM) 225", 4);
		RaitingGPU.Add("VideoCore IV HW", 4);
		RaitingGPU.Add("NVIDIA Tegra", 20);
		RaitingGPU.Add("GC1000 core", 3);
		RaitingGPU.Add("Adreno (TM) 220", 3);
		RaitingGPU.Add("Adreno (TM) 220 / Chainfire3D", 3);
		RaitingGPU.Add("Vivante GC1000", 3);
		RaitingGPU.Add("PowerVR SGX 540", 2);
		RaitingGPU.Add("PowerVR SGX 540 / Chainfire3D", 2);
		RaitingGPU.Add("Adreno (TM) 203", 2);
		RaitingGPU.Add("PowerVR SGX 531", 1);
		RaitingGPU.Add("PowerVR SGX 531 / Chainfire3D", 2);
		RaitingGPU.Add("Immersion.16", 1);
		RaitingGPU.Add("Immersion.16 / Chainfire3D", 1);
		RaitingGPU.Add("Bluestacks", 1);
		RaitingGPU.Add("GC800 core", 1);
		RaitingGPU.Add("GC800 core / Chainfire3D", 1);
		RaitingGPU.Add("Adreno (TM) 200", 1);
		RaitingGPU.Add("Adreno (TM) 200 / Chainfire3D", 1);
		RaitingGPU.Add("Mali-300", 1);
		RaitingGPU.Add("GC400 core", 1);
		RaitingGPU.Add("S5 Multicore c", 1);
		RaitingGPU.Add("PowerVR SGX 535", 1);
		RaitingGPU.Add("PowerVR SGX 543", 1);

		// Names missing from the table get a rating of 20, which always lands on level 0, even
		// after hi-res scaling to 16.
		SetDeviceRaiting(RaitingGPU.ContainsKey(SystemInfo.graphicsDeviceName) ? RaitingGPU[SystemInfo.graphicsDeviceName] : 20);
	}

	public static LevelContentManager Get
	{
		get
		{
			// Built on first access, which also runs the GPU rating.
			if (_instance == null)
			{
				_instance = new LevelContentManager();
			}

			return _instance;
		}
	}

	#endregion

	#region Public fields and properties

	public int DeviceLevel
	{
		get
		{
			return _deviceLevel;
		}
		set
		{
			if (_deviceLevel != value)
			{
				_deviceLevel = value;
				OnChanged(_deviceLevel);
			}
		}
	}

	#endregion

	#region Other methods

	private void SetDeviceRaiting(int iRaiting)
	{
		// A rating of 6 on a high-resolution screen becomes 4.8 and falls to level 2, while 8
		// becomes 6.4 and stays at level 0.
		float raiting = (float)iRaiting * ((DeviceInfo.Get.IsHiRes)?0.8f:1f);
		if (raiting >= 6)
		{
			DeviceLevel = 0;
		}
		else
		{
			DeviceLevel = 2;
		}
	}

	protected virtual void OnChanged(int iDeviceLevel)
	{
		// Level 2 selects quality index 1 and caps shaders at LOD 200; any level up to 1 selects
		// index 0 with a 10000 cap.
		QualitySettings.SetQualityLevel(iDeviceLevel > 1 ? 1 : 0, true);
		Shader.globalMaximumLOD = iDeviceLevel > 1 ? 200 : 10000;
	}

	#endregion

	#region Private fields

	private int _deviceLevel;
	private static LevelContentManager _instance;
	Dictionary<String, int> RaitingGPU;

	#endregion
}
