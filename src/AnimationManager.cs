/*
 * Caches, per cinematic, the parsed XML and the prefabs, animator controllers and effect objects
 * it names. LoadCinematicXMLs is a coroutine that takes one frame per listed name. For each name
 * it loads the main XML and the "Side" XML from the cinematic folder, parses them, and fills the
 * three resource dictionaries from their object and effect sections. Every loader skips keys
 * already present, so a second run adds nothing; ClearCinematicXMLs empties all four dictionaries
 * before a fresh load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps what the cinematics of a level need: their XML descriptions and the actor prefabs,
/// animator controllers and effects those name, loaded by LoadCinematicXMLs before the level
/// is built. cinematicNames ("Cinematic.Flip" ...) gives each cinematic its animator id by
/// position. DependFromSpeedList names the player animations that follow the run speed.
/// </summary>
public class AnimationManager : MonoBehaviour
{
	/// <summary>
	/// Serializable so the array of these can be edited in the inspector; Enable starts as true.
	/// </summary>
	[System.Serializable]
	public class CinematicEnableName
	{
		public string Name;
		public bool Enable = true;
	}

	private const string CinematicPrefix = "Cinematic.";

	private static AnimationManager _instance;

	public string[] cinematicNames = new string[0];
	public CinematicEnableName[] cinematicEnableNames = new CinematicEnableName[0];
	public List<AnimationDescription> DependFromSpeedList = new List<AnimationDescription>();

	public Dictionary<string, XMLNode> CinematicXmlNodes = new Dictionary<string, XMLNode>();
	public Dictionary<string, GameObject> CinematicPrefabDictionary = new Dictionary<string, GameObject>();
	public Dictionary<string, RuntimeAnimatorController> CinematicControllerDictionary = new Dictionary<string, RuntimeAnimatorController>();
	public Dictionary<string, GameObject> CinematicFXDictionary = new Dictionary<string, GameObject>();

	/// <summary>
	/// Falls back to a scene search and then to a new GameObject kept across scene loads, so the
	/// getter yields an instance even when none was placed.
	/// </summary>
	public static AnimationManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (AnimationManager)FindObjectOfType(typeof(AnimationManager));
				if (_instance == null)
				{
					GameObject go = new GameObject("AnimationManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<AnimationManager>();
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		// The first Awake wins; a later duplicate leaves _instance untouched and is not destroyed.
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void OnDestroy()
	{
		// Only the registered instance clears the field, so destroying a duplicate does not drop
		// the live one.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void ClearCinematicXMLs()
	{
		CinematicXmlNodes.Clear();
		CinematicPrefabDictionary.Clear();
		CinematicControllerDictionary.Clear();
		CinematicFXDictionary.Clear();
	}

	/// <summary>
	/// Loads each listed cinematic and its side-view variant, one per frame.
	/// </summary>
	public IEnumerator LoadCinematicXMLs()
	{
		for (int i = 0; i < cinematicNames.Length; i++)
		{
			string name = cinematicNames[i];
			if (string.IsNullOrEmpty(name))
			{
				continue;
			}
			// The prefix is optional: "Cinematic.Flip" and "Flip" both load Flip/Flip and
			// Flip/FlipSide from the cinematic folder.
			if (name.StartsWith(CinematicPrefix))
			{
				name = name.Substring(CinematicPrefix.Length);
			}

			LoadCinematic(name, name);
			// The side variant lives in the main variant's folder; when it is missing,
			// LoadCinematic returns quietly.
			LoadCinematic(name, name + "Side");
			yield return null;
		}
	}

	private void LoadCinematic(string folderName, string xmlName)
	{
		// Keyed by XML name, so a repeated entry in cinematicNames causes no second load.
		if (CinematicXmlNodes.ContainsKey(xmlName))
		{
			return;
		}

		TextAsset text = Resources.Load(CinematicManager.CINEMATIC_FOLDER + folderName + "/" + xmlName) as TextAsset;
		// A missing or empty asset is skipped without logging, unlike malformed XML below.
		if (text == null || string.IsNullOrEmpty(text.text))
		{
			return;
		}

		XMLNode root;
		try
		{
			root = new XMLParser().Parse(text.text);
		}
		catch (System.Exception e)
		{
			Debug.LogError("Cinematic " + xmlName + " is not valid XML: " + e.Message);
			return;
		}

		// Stored before the sections are read, so an XML without a cinematic node still counts as
		// loaded and is not tried again.
		CinematicXmlNodes[xmlName] = root;

		XMLNodeList cinematics = (XMLNodeList)root["cinematic"];
		if (cinematics == null || cinematics.Count == 0)
		{
			return;
		}
		// Only the first cinematic node of the document is scanned for resources.
		XMLNode cinematic = (XMLNode)cinematics[0];

		LoadObjects(folderName, cinematic, "objects");
		LoadObjects(folderName, cinematic, "objects_on_win");
		LoadObjects(folderName, cinematic, "objects_on_loose");
		LoadEffects(cinematic);
	}

	private void LoadObjects(string folderName, XMLNode cinematic, string sectionName)
	{
		XMLNodeList sections = (XMLNodeList)cinematic[sectionName];
		if (sections == null || sections.Count == 0)
		{
			return;
		}
		XMLNodeList objects = (XMLNodeList)((XMLNode)sections[0])["obj"];
		if (objects == null)
		{
			return;
		}

		for (int i = 0; i < objects.Count; i++)
		{
			XMLNode node = (XMLNode)objects[i];
			string prefab = node.GetValue("@prefab>0");
			string controller = node.GetValue("@controller>0");

			// Prefab values that start with "[" are never loaded. Prefab keys are the resource
			// paths themselves and are shared by all cinematics.
			if (!string.IsNullOrEmpty(prefab) && !prefab.StartsWith("[") && !CinematicPrefabDictionary.ContainsKey(prefab))
			{
				GameObject go = Resources.Load(prefab) as GameObject;
				if (go != null)
				{
					CinematicPrefabDictionary.Add(prefab, go);
				}
			}

			if (!string.IsNullOrEmpty(controller))
			{
				// Controller keys include the cinematic folder, so the same controller name in two
				// cinematics loads two different assets.
				string key = CinematicManager.CINEMATIC_FOLDER + folderName + "/Controllers/" + controller;
				if (!CinematicControllerDictionary.ContainsKey(key))
				{
					RuntimeAnimatorController rac = Resources.Load(key) as RuntimeAnimatorController;
					if (rac != null)
					{
						CinematicControllerDictionary.Add(key, rac);
					}
				}
			}
		}
	}

	private void LoadEffects(XMLNode cinematic)
	{
		XMLNodeList sections = (XMLNodeList)cinematic["effects"];
		if (sections == null || sections.Count == 0)
		{
			return;
		}
		XMLNodeList objects = (XMLNodeList)((XMLNode)sections[0])["obj"];
		if (objects == null)
		{
			return;
		}

		for (int i = 0; i < objects.Count; i++)
		{
			XMLNode node = (XMLNode)objects[i];
			string type = node.GetValue("@type>0");
			string prefab = node.GetValue("@prefab>0");
			string path = null;
			// Only video and audio effects map to a resource path; other types are ignored. Audio
			// paths join audio_path and prefab: audio_path "Boss" with prefab "Roar" gives
			// Sounds/AudioSources/Boss/Roar.
			if (type == "video")
			{
				path = "Effects/AbilityFX/Cinematic/" + prefab;
			}
			else if (type == "audio")
			{
				path = "Sounds/AudioSources/" + node.GetValue("@audio_path>0") + "/" + prefab;
			}

			if (path != null && !CinematicFXDictionary.ContainsKey(path))
			{
				GameObject go = Resources.Load(path) as GameObject;
				if (go != null)
				{
					CinematicFXDictionary.Add(path, go);
				}
			}
		}
	}
}
