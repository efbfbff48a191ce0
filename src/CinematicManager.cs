/*
 * Drives a scripted fight or scene: it reads an XML description, builds the actors, runs their
 * animators together with the player and the camera, and then cleans up and reports whether the
 * player won. Start (or StartCinematic, when nothing was built on start) calls LoadResources,
 * which fills AnimationObjectList and the action, effect, QTE, camera and round tables, then
 * CreateGameObjects instantiates the actors and LoadQTETargetList resolves QTE targets inside
 * them. StartCinematic saves the camera and player state, plays the opening camera clip and sets
 * every animator's "CinematicId" and "start". While isStarted is set, Update advances the current
 * round, applies queued damage and drives Time.timeScale. StopCinematic restores the saved state,
 * deletes or creates the win or loss objects, and runs coroutines that hand the camera back.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CinematicManager : MonoBehaviour
{
	/// <summary>
	/// Root of the controller keys, built as CINEMATIC_FOLDER + CinematicName + "/Controllers/" +
	/// controller name and looked up in AnimationManager.instance.CinematicControllerDictionary.
	/// </summary>
	public const string CINEMATIC_FOLDER = "Cinematics/";

	public string CinematicName;		// the local cinematic name 
	public AnimationObj[] AnimationObjectList;		// the list of game objects

	public bool isStarted;		// the cinematic is started, updating
	public bool isAnimateCamera;

	public CameraController cameraController;
    private Vector3 lookAtVector;

	/// <summary>
	/// Seconds until Update starts the cinematic by itself; when it is 0 or less no automatic start
	/// happens.
	/// </summary>
	public float TimeToStart;

	GameObject Player;				// player game object
	public Animator PlayerAnimator;
	bool isPlayerPresent;				// the player present in this cinematics
	int cinematicId;					// the order number in the array of cinematic (for state manager in controller)

	bool cameraFollow;
	bool cameraFollowY;

	bool freezePosition;
	Vector3 playerPosition;
	bool slowDown;
	bool isSwordShow;

	public List<CinematicRound> RoundList;
	/// <summary>
	/// Hits waiting to be applied by Update, each holding a delay (Offset), a target object name, a
	/// value and an optional death animation.
	/// </summary>
	public List<CinematicDamage> DamageList = new List<CinematicDamage>();
	/// <summary>
	/// Index into RoundList of the round that Update advances; StartAnimations resets it to 0.
	/// </summary>
	public int CurrentRound;			// the current round information

	public int CinematicInsideId;

	public Dictionary<string, int> ActionDict;		// list of actions to set cinematicInsideId in animator
	public string ExitAfterAnimation;				// exit after this animation

	public bool isForceExitAnimation;

    public Dictionary<string, CinematicEffects> EffectDict;

	public bool WinState;

	private List<GameObject> highlightGO;

	private MazeObjTracker _mazeObjTracker;
	private MazeObj _mazeObj;

	private List<string> CameraAnimationClipList;
	private string CameraBeginAnimationName;

    private string CameraBeginAnimationNameLeft;
    private string CameraBeginAnimationNameRight;

	private string CameraEndAnimationName;
	/// <summary>
	/// Multiplier on the blend time of the end camera clip; set to 1 when the attribute is missing
	/// or can't be parsed.
	/// </summary>
	private float CameraEndBlend;
	private string CameraFatalityAnimationName;

	/// <summary>
	/// Length in seconds of the last camera clip chosen by PlayCameraAnimation; Update counts it
	/// down to 0.
	/// </summary>
	public float MainAnimationDelay;

	/// <summary>
	/// Seconds that the camera coroutines wait before they act; set by StopCamera and by a fatal
	/// hit in Update.
	/// </summary>
	private float waitForEndAnimation;

	// lists are used to destroy the corresponding objects after winning or loosing the fight
	public GameObject[] DeleteObjectsOnWin;
	public GameObject[] DeleteObjectsOnLoose;

	/// <summary>
	/// Prefab names loaded from config; an entry's array index is also its key in CreatedObj.
	/// </summary>
	public string[] CreateObjectsOnWin;
	public string[] CreateObjectsOnLoose;

	public bool isOneTime;

	/// <summary>
	/// Seconds left during which Update pushes the player sideways after the start; PCMaxStopTime
	/// keeps the starting value so the push can fade out in proportion.
	/// </summary>
	private float PCStopTime;
	private float PCMaxStopTime;

	private PlayerMotor playerMotor;

	AnimationManager animationManager;

	/// <summary>
	/// True when the config lists at least one object other than [PC] and [SELF]; when false,
	/// StartCinematic runs Start again before starting.
	/// </summary>
	bool _isLoadOnStart;

	/// <summary>
	/// Whether the exit animation was already playing on the previous frame, so that Update clears
	/// the "CinematicId" values only on the first frame of that animation.
	/// </summary>
	bool wasPlaying = false;

	/// <summary>
	/// Names of the QTE entries from config; every value is stored as null.
	/// </summary>
	Dictionary<string, string> QTEDict;

	public Dictionary<string, GameObject> QTETargetList;

	CameraDummyMode prevCameraDummyMode;

	/// <summary>
	/// The qte_targets node kept from LoadResources, because its targets can only be found once
	/// CreateGameObjects has built the actors.
	/// </summary>
	XMLNode QTETargetsNode;

	CharacterController characterController;

    private ViewState _lastCameraViewState;

	/// <summary>
	/// Time.time at the last StartCinematic call.
	/// </summary>
	public float StartTime;

	bool CheckForErrors()
	{
		if (AnimationObjectList == null || AnimationObjectList.Length == 0)
		{
			Debug.LogError("AnimationObjectList is empty!");
			return false;
		}

		return true;
	}

    /// <summary>
    /// Player's local-space z value taken at start, which ReturnPlayerToHorizontalPosition writes
    /// back when the cinematic stops.
    /// </summary>
    private float _horizontalAlign;
    /// <summary>
    /// Player speed at start; StopCinematic restores it only when it is negative.
    /// </summary>
    private float _destinationSpeed;

    /// <summary>
    /// Does nothing while a Dialog3D window is open. The "%DIALOG%" id uses value4 of the current
    /// mission's quest goal as the dialog id; any other id must parse to a positive integer, so
    /// text that fails to parse gives 0 and shows nothing.
    /// </summary>
    public void ShowDialog(CinematicEvent iCinematicEvent)
    {
        if (WindowManager.Get.activeWindow is Dialog3D)
        {
            return;
        }

        if (iCinematicEvent.DialogId == ("%DIALOG%"))
        {
            Mission m;

            m = MissionsManager.instance.GetCurrentMission();
            if (m != null)
            {
                int missionId = m.getID();
                QuestGoalData qg = player.PlayerQuest.Instance.GetQuestGoalData(MissionsManager.instance.GetCurrentQuestId(), missionId);
                if (qg != null && qg.value4 > 0)
                {
                    Dialog3D.ShowDialog(qg.value4);
                }
            }

            return;
        }

        int dialogId = 0;
        int.TryParse(iCinematicEvent.DialogId, out dialogId);

        if (dialogId > 0)
        {
            Dialog3D.ShowDialog(dialogId);
        }
    }

    /// <summary>
    /// Swaps a "%MOB%" placeholder in the prefab path for the title of the enemy prefab tied to the
    /// mission's quest goal (value2), and replaces the melee names with that enemy's hand prefab
    /// titles, or an empty string when a hand prefab is not found. Without a mission, goal, enemy
    /// data or enemy prefab, "Guard1" is put in instead, so "Mobs/%MOB%" becomes "Mobs/Guard1". The
    /// melee outputs change only when enemy data is found; paths without the placeholder pass
    /// through unchanged.
    /// </summary>
    public static void ParsePrefabName(string iPrefab, Mission iMission, string iMeleeRight, string iMeleeLeft, out string oPrefab, out string oMeleeRight, out string oMeleeLeft)
    {
        oMeleeRight = iMeleeRight;
        oMeleeLeft = iMeleeLeft;

        if (iPrefab.Contains("%MOB%"))
        {
            Mission mission = iMission;
            if (mission != null)
            {
                int missionId = mission.getID();
                QuestGoalData qg = player.PlayerQuest.Instance.GetQuestGoalData(MissionsManager.instance.GetCurrentQuestId(), missionId);
                if (qg != null && qg.value2 > 0)
                {
                    EnemiesData ed = EnemiesStorage.Get.GetEnemiesDataById(qg.value2);

                    if (ed != null)
                    {
                        PrefabData pd = PrefabStorage.Get.GetPrefabById(ed.LeftHand);
                        oMeleeLeft = (pd != null ? pd.Title : string.Empty);

                        pd = PrefabStorage.Get.GetPrefabById(ed.RightHand);
                        oMeleeRight = (pd != null ? pd.Title : string.Empty);

                        pd = EnemiesStorage.Get.GetPrefabById(ed.Id);
                        if (pd != null)
                        {
                            iPrefab = iPrefab.Replace("%MOB%", pd.Title);
                        }
                        else
                        {
                            iPrefab = iPrefab.Replace("%MOB%", "Guard1");
                        }
                    }
                    else
                    {
                        iPrefab = iPrefab.Replace("%MOB%", "Guard1");
                    }
                }
                else
                {
                    iPrefab = iPrefab.Replace("%MOB%", "Guard1");
                }
            }
            else
            {
                iPrefab = iPrefab.Replace("%MOB%", "Guard1");
            }
        }

        oPrefab = iPrefab;
    }

	/// <summary>
	/// Fills slot index with a non-special actor: the resolved prefab (from the cinematic prefab
	/// cache, or else Resources.Load), its placement, weapons and scale, and its own animator
	/// controller. The controller key must exist in CinematicControllerDictionary because the
	/// indexer is used. Instantiate gives each actor its own copy of the controller.
	/// </summary>
	void LoadCommonObject(string iPrefab, string iController, int index, Vector3 iPosition, float iDirection, string iMeleeRight, string iMeleeLeft, Vector3 iScale)	// load the resources of an object
	{
        ParsePrefabName(iPrefab, MissionsManager.instance.GetCurrentMission(), iMeleeRight, iMeleeLeft, out iPrefab, out iMeleeRight, out iMeleeLeft);

		AnimationObjectList[index] = new AnimationObj();
		AnimationObjectList[index].Position = iPosition;
		AnimationObjectList[index].Direction = iDirection;
        AnimationObjectList[index].MeleeRight = iMeleeRight;
        AnimationObjectList[index].MeleeLeft = iMeleeLeft;
		AnimationObjectList[index].Scale = iScale;

		if (AnimationManager.instance.CinematicPrefabDictionary.ContainsKey(iPrefab))
		{
			AnimationObjectList[index].prefab = AnimationManager.instance.CinematicPrefabDictionary[iPrefab];
		}
		else
		{
			AnimationObjectList[index].prefab = (GameObject)Resources.Load(iPrefab);
		}
		if (AnimationObjectList[index].prefab == null)
		{
			Debug.LogError("Resource " + iPrefab + " was not found");
			return;
		}

		string key = CINEMATIC_FOLDER + CinematicName + "/Controllers/" + iController;
		RuntimeAnimatorController r = Instantiate(AnimationManager.instance.CinematicControllerDictionary[key]) as RuntimeAnimatorController;

		AnimationObjectList[index].runtimeAnimationController = r;
		if (AnimationObjectList[index].runtimeAnimationController == null)
		{
			Debug.LogError("AnimationController " + iController + " was not found in the cinematic " + CinematicName);
			return;
		}
	}

	/// <summary>
	/// Only "[PC]" and "[SELF]" are handled; any other bracketed name leaves a slot holding just
	/// its position and a null prefab, which CreateGameObjects and Update then skip. [PC] takes the
	/// current hero prefab and marks the player as present; [SELF] uses the parent object and the
	/// animator found under it.
	/// </summary>
	private void LoadSpecObject(string iName, string iController, int index, Vector3 iPosition)	// load the resources of player and self
	{
		AnimationObjectList[index] = new AnimationObj();
		AnimationObjectList[index].Position = iPosition;

		if (iName == "[PC]")
		{
			AnimationObjectList[index].prefab = MazeGenerator.PrefabMaleCharacter[MazeGenerator.CurrentHero];
			isPlayerPresent = true;
		}
		else
			if (iName == "[SELF]")
			{
				AnimationObjectList[index].go = transform.parent.gameObject;
				AnimationObjectList[index].animator = AnimationObjectList[index].go.GetComponentInChildren<Animator>();
				AnimationObjectList[index].runtimeAnimationController = AnimationObjectList[index].animator.runtimeAnimatorController;
			}
			else
			{
				return;
			}

		// With no controller in config, [SELF] keeps the controller its animator already had.
		if (iController == null)
		{
			return;
		}

		string key = CINEMATIC_FOLDER + CinematicName + "/Controllers/" + iController;
		RuntimeAnimatorController r = Instantiate(AnimationManager.instance.CinematicControllerDictionary[key]) as RuntimeAnimatorController;

		AnimationObjectList[index].runtimeAnimationController = r;
		if (AnimationObjectList[index].runtimeAnimationController == null)
		{
			Debug.LogError("AnimationController " + iController + " was not found in the cinematic " + CinematicName);
			return;
		}
	}

	/// <summary>
	/// Rebuilds AnimationObjectList with one slot per "obj" node in the same order, so a config
	/// index and an array index always match. An empty node list returns early and keeps the old
	/// list.
	/// </summary>
	private void LoadObjects(XMLNode iNode)	// load an object from config
	{
		XMLNodeList nodes = (XMLNodeList)iNode["obj"];

		if (nodes.Count == 0)
		{
			return;
		}

		AnimationObjectList = new AnimationObj[nodes.Count];

		_isLoadOnStart = false;

		int index = -1;
		for (int i = 0; i < nodes.Count; i++)
		{
			index++;
			XMLNode node = (XMLNode)nodes[i];
			string name = node.GetValue("@name>0");
			string prefab = node.GetValue("@prefab>0");
			string controller = node.GetValue("@controller>0");

			float x;
			// Coordinates and direction that are missing or unparsable fall back to 0; a null
			// value makes float.Parse throw, which the catch turns into 0.
			try
			{
				x = float.Parse(node.GetValue("@x>0"), CultureInfo.InvariantCulture);
			}
			catch
			{
				x = 0;
			}
			float y;
			try
			{
				y = float.Parse(node.GetValue("@y>0"), CultureInfo.InvariantCulture);
			}
			catch
			{
				y = 0;
			}
			float z;
			try
			{
				z = float.Parse(node.GetValue("@z>0"), CultureInfo.InvariantCulture);
			}
			catch
			{
				z = 0;
			}

			float direction;
			try
			{
				direction = float.Parse(node.GetValue("@direction>0"), CultureInfo.InvariantCulture);
			}
			catch
			{
				direction = 0;
			}

            string meleeRight = node.GetValue("@melee_right>0");
		    string meleeLeft = node.GetValue("@melee_left>0");

			// "scale_xyz" is read as "x;y;z", for example "1.5;1.5;1.5" gives (1.5, 1.5, 1.5). Any
			// other number of parts gives Vector3.zero, which CreateGameObjects treats as "keep
			// the prefab's scale".
			Vector3 scale = Vector3.zero;
			string xyz_scale = node.GetValue("@scale_xyz>0");

			if (xyz_scale != null)
			{
				string[] ss = xyz_scale.Split(';');
				if (ss.Length == 3)
				{
					scale = new Vector3(float.Parse(ss[0], CultureInfo.InvariantCulture), float.Parse(ss[1], CultureInfo.InvariantCulture), float.Parse(ss[2], CultureInfo.InvariantCulture));
				}
				else
				{
					scale = Vector3.zero;
				}
			}
			else
			{
				scale = Vector3.zero;
			}

			if ((name != "[PC]") && (name != "[SELF]"))
			{
				_isLoadOnStart = true;
			}

			// A leading '[' marks a special object; an empty name would throw here.
			if (name[0] == '[')
			{
				LoadSpecObject(name, controller, index, new Vector3(x, y, z));
				if (name == "[PC]")
				{
					// The player slot gets its game object at once, and its per-player options
					// (camera follow, sword, sideways push time, freeze or sink) are read only
					// from this node; unparsable values are left at false or 0 by TryParse.
					AnimationObjectList[index].go = PlayerMotor.Get;
					bool.TryParse(node.GetValue("@camera_follow>0"), out cameraFollow);
					bool.TryParse(node.GetValue("@camera_follow_y>0"), out cameraFollowY);
					bool.TryParse(node.GetValue("@sword>0"), out isSwordShow);
					float.TryParse(node.GetValue("@stop_time>0"), NumberStyles.Float, CultureInfo.InvariantCulture, out PCStopTime);
					PCMaxStopTime = PCStopTime;
					bool.TryParse(node.GetValue("@freeze_position>0"), out freezePosition);
					bool.TryParse(node.GetValue("@slow_down>0"), out slowDown);
				}
			}
			else
			{
				LoadCommonObject(prefab, controller, index, new Vector3(x, y, z), direction, meleeRight, meleeLeft, scale);
			}



			AnimationObjectList[index].Name = name;
		}
	}
	/// <summary>
	/// Repeated names keep a single key.
	/// </summary>
	void LoadQTEList(XMLNode iNode)	// load the quick time events info from config
	{
		XMLNodeList nodes = (XMLNodeList)iNode["obj"];
		if (nodes.Count == 0)
		{
			return;
		}

		QTEDict = new Dictionary<string, string>();

		for (int i = 0; i < nodes.Count; i++)
		{
			XMLNode node = (XMLNode)nodes[i];
			string name = node.GetValue("@name>0");
			QTEDict[name] = null;
		}
	}

	/// <summary>
	/// Each target names a scene object and a child path under it; the first object with that name
	/// and a matching child wins. Names must be unique because Dictionary.Add throws on a
	/// duplicate. It needs aol.go, so it must run after CreateGameObjects.
	/// </summary>
	void LoadQTETargetList(XMLNode iNode)
	{
		if (iNode == null)
		{
			return;
		}

		XMLNodeList nodes = (XMLNodeList)iNode["obj"];
		if (nodes.Count == 0)
		{
			return;
		}

		QTETargetList = new Dictionary<string, GameObject>();

		for (int i = 0; i < nodes.Count; i++)
		{
			XMLNode node = (XMLNode)nodes[i];
			string name = node.GetValue("@name>0");
			string sceneObj = node.GetValue("@scene_obj>0");
			string path = node.GetValue("@path>0");

			for (int j = 0; j < AnimationObjectList.Length; j++)
			{
				AnimationObj aol = AnimationObjectList[j];
				if (aol.Name == sceneObj)
				{
					Transform tr = aol.go.transform.Find(path);
					if (tr != null)
					{
						QTETargetList.Add(name, tr.gameObject);
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Reads the camera clip names for the start (default, left, right), the end and the fatality,
	/// then builds one CinematicRound per "round" node in config order; CurrentRound indexes this
	/// list.
	/// </summary>
	void LoadRounds(XMLNode iNode)		// load the rounds infor from config (hits and reactions)
	{
		RoundList = new List<CinematicRound>();
		CameraBeginAnimationName = iNode.GetValue("@camera_begin>0");

        CameraBeginAnimationNameLeft = iNode.GetValue("@camera_begin_left>0");
        CameraBeginAnimationNameRight = iNode.GetValue("@camera_begin_right>0");

		CameraEndAnimationName = iNode.GetValue("@camera_end>0");
		try
		{
			CameraEndBlend = float.Parse(iNode.GetValue("@camera_end_blend>0"), CultureInfo.InvariantCulture);
		}
		catch
		{
			CameraEndBlend = 1;
		}

		CameraFatalityAnimationName = iNode.GetValue("@camera_fatality>0");

		XMLNodeList nodes = (XMLNodeList)iNode["round"];
		for (int i = 0; i < nodes.Count; i++)
		{
			XMLNode node = (XMLNode)nodes[i];
			CinematicRound cr = new CinematicRound(node, this);
			RoundList.Add(cr);
		}
	}
	/// <summary>
	/// Maps an action name to the id that SetCinematicInsideId sends to the animators; an id that
	/// fails to parse is stored as 0, and a repeated name keeps the last id.
	/// </summary>
	void LoadActions(XMLNode iNode)			// load all the actions with ids
	{
		ActionDict = new Dictionary<string, int>();
		XMLNodeList nodes = (XMLNodeList)iNode["obj"];
		for (int i = 0; i < nodes.Count; i++)
		{
			XMLNode node = (XMLNode)nodes[i];
			string name = node.GetValue("@name>0");
			int id = 0;

			int.TryParse(node.GetValue("@id>0"), out id);
			ActionDict[name] = id;
		}
	}

	/// <summary>
	/// An empty node list leaves CreateObjectsOnWin untouched. An entry with no name attribute is
	/// stored as returned by GetValue; CreateObjectsAfterWinOrLoose reads its Length.
	/// </summary>
	void LoadObjectsOnWin(XMLNode iNode)			// load the names of the objects that will be created if player wins. the same for loose
	{
		XMLNodeList nodes = (XMLNodeList)iNode["obj"];
		if (nodes.Count <= 0)
		{
			return;
		}

		CreateObjectsOnWin = new string[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			XMLNode node = (XMLNode)nodes[i];
			CreateObjectsOnWin[i] = node.GetValue("@name>0");
		}
	}
	/// <summary>
	/// Same as LoadObjectsOnWin, but for the objects created when the player loses.
	/// </summary>
	void LoadObjectsOnLoose(XMLNode iNode)
	{
		XMLNodeList nodes = (XMLNodeList)iNode["obj"];
		if (nodes.Count <= 0)
		{
			return;
		}

		CreateObjectsOnLoose = new string[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			XMLNode node = (XMLNode)nodes[i];
			CreateObjectsOnLoose[i] = node.GetValue("@name>0");
		}
	}

	void LoadCameraAnimations(XMLNode iNode)		// load all the camera animation names
	{
		CameraAnimationClipList = new List<string>();
		XMLNodeList nodes = (XMLNodeList)iNode["obj"];
		for (int i = 0; i < nodes.Count; i++)
		{
			XMLNode node = (XMLNode)nodes[i];
			string name = node.GetValue("@name>0");

			CameraAnimationClipList.Add(name);
		}
	}

    /// <summary>
    /// Waits frame by frame until the effect's scene object has a game object, then resolves the
    /// effect's child path under it. This is needed because LoadEffects runs inside LoadResources,
    /// before CreateGameObjects has instantiated the non-player actors.
    /// </summary>
    IEnumerator loadEffectEnumerator(CinematicEffects ce)
	{
		bool effectLoaded = false;

		while (!effectLoaded)
		{
			for (int i = 0; i < AnimationObjectList.Length; i++)
			{
				AnimationObj aol = AnimationObjectList[i];
				// "[Camera]" binds the effect to the camera controller's object and ignores Path.
				if (ce.SceneObj == "[Camera]")
				{
					ce.go = CameraController.Get.gameObject;
					break;
				}
				if (aol.Name == ce.SceneObj)
				{
					// ce.go first becomes the scene object, then is replaced by the child at Path
					// when that exists; if the child is missing, the effect stays on the object
					// itself.
					if (ce.go == null)
					{
						ce.go = aol.go;
					}

					if (ce.go == null)
					{
						break;
					}

					Transform tr = ce.go.transform.Find(ce.Path);

					if (tr != null)
					{
						ce.go = tr.gameObject;
						break;
					}
				}
			}

			if (ce.go == null)
			{
				yield return null;
			}
			else
			{
				// The FX object is taken only from the preloaded CinematicFXDictionary: "video"
				// maps to "Effects/AbilityFX/Cinematic/<Prefab>" and "audio" to
				// "Sounds/AudioSources/<AudioPath>/<Prefab>". Other types, or paths not in the
				// cache, leave goFX unset.
				string fullPath = string.Empty;
				if (ce.Type == "video")
				{
					fullPath = "Effects/AbilityFX/Cinematic/" + ce.Prefab;
				}
				else if (ce.Type == "audio")
				{
					fullPath = "Sounds/AudioSources/" + ce.AudioPath + "/" + ce.Prefab;
				}

				if (!string.IsNullOrEmpty(fullPath) && AnimationManager.instance.CinematicFXDictionary.ContainsKey(fullPath))
				{
					ce.goFX = AnimationManager.instance.CinematicFXDictionary[fullPath];
				}
				// When two effects share a name, the first one to resolve is kept.
				if (!EffectDict.ContainsKey(ce.Name))
				{
					EffectDict.Add(ce.Name, ce);
				}
				effectLoaded = true;
			}
		}

		yield break;
	}

	/// <summary>
	/// Each effect resolves in its own coroutine, so EffectDict fills in over the next frames, not
	/// when this method returns.
	/// </summary>
	void LoadEffects(XMLNode iNode)		// load effect game objects from hierarchy
	{
		EffectDict = new Dictionary<string, CinematicEffects>();
		XMLNodeList nodes = (XMLNodeList)iNode["obj"];
		for (int i = 0; i < nodes.Count; i++)
		{
			XMLNode node = (XMLNode)nodes[i];
			string name = node.GetValue("@name>0");
			string sceneObj = node.GetValue("@scene_obj>0");
			string type = node.GetValue("@type>0");
			string prefab = node.GetValue("@prefab>0");
			string path = node.GetValue("@path>0");
			string audioPath = node.GetValue("@audio_path>0");
			CinematicEffects ce = new CinematicEffects();
			ce.Name = name;
			ce.SceneObj = sceneObj;
			ce.Type = type;
			ce.Prefab = prefab;
			ce.Path = path;
			ce.AudioPath = audioPath;

			StartCoroutine(loadEffectEnumerator(ce));
		}
	}

    /// <summary>
    /// Picks the XML for CinematicName, preferring "&lt;name&gt;Side" when the camera view state
    /// saved by the last StartCinematic was Side, and falls back to the plain name. Returns false
    /// when the name is empty or no XML is found. The "objects" section is required; every other
    /// section is optional and its loader runs only if present.
    /// </summary>
    public bool LoadResources()
    {
        if (CinematicName == null || CinematicName.Length == 0)
            return false;

        XMLNode xmlNode = null;

        if (_lastCameraViewState == ViewState.Side)
        {
            if (AnimationManager.instance.CinematicXmlNodes.ContainsKey(CinematicName + "Side"))
            {
                xmlNode = AnimationManager.instance.CinematicXmlNodes[CinematicName + "Side"];
            }
            else if (AnimationManager.instance.CinematicXmlNodes.ContainsKey(CinematicName))
            {
                xmlNode = AnimationManager.instance.CinematicXmlNodes[CinematicName];
            }
        }
        else if (AnimationManager.instance.CinematicXmlNodes.ContainsKey(CinematicName))
        {
            xmlNode = AnimationManager.instance.CinematicXmlNodes[CinematicName];
        }

        if (xmlNode == null)
            return false;

        XMLNodeList n0 = (XMLNodeList)xmlNode["cinematic"];
        XMLNode node = (XMLNode)n0[0];

		XMLNodeList n1 = (XMLNodeList)node["objects"];
		XMLNode n2 = (XMLNode)n1[0];
		LoadObjects(n2);

		n1 = (XMLNodeList)node["objects_on_win"];
		if (n1 != null && n1.Count > 0)
		{
			n2 = (XMLNode)n1[0];
			LoadObjectsOnWin(n2);
		}

		n1 = (XMLNodeList)node["objects_on_loose"];
		if (n1 != null && n1.Count > 0)
		{
			n2 = (XMLNode)n1[0];
			LoadObjectsOnLoose(n2);
		}

		n1 = (XMLNodeList)node["actions"];
		if (n1 != null && n1.Count > 0)
		{
			n2 = (XMLNode)n1[0];
			LoadActions(n2);
		}

		n1 = (XMLNodeList)node["effects"];
		if (n1 != null && n1.Count > 0)
		{
			n2 = (XMLNode)n1[0];
			LoadEffects(n2);
		}

		n1 = (XMLNodeList)node["qte_targets"];
		// Cleared on every load so that a cinematic without a qte_targets section drops the
		// previous targets.
		QTETargetsNode = null;
		if (n1 != null && n1.Count > 0)
		{
			QTETargetsNode = (XMLNode)n1[0];
		}

		n1 = (XMLNodeList)node["qte"];
		if (n1 != null && n1.Count > 0)
		{
			n2 = (XMLNode)n1[0];
			LoadQTEList(n2);
		}

		n1 = (XMLNodeList)node["camera"];
		if (n1 != null && n1.Count > 0)
		{
			n2 = (XMLNode)n1[0];
			LoadCameraAnimations(n2);
		}

		n1 = (XMLNodeList)node["rounds"];
		if (n1 != null && n1.Count > 0)
		{
			n2 = (XMLNode)n1[0];
			LoadRounds(n2);
		}

		return true;
	}

	/// <summary>
	/// Strips an instantiated actor down to its look and animation. It removes every root component
	/// except Transform, Animator, CinematicCamera and AudioPointer, and every child that has no
	/// skinned or plain mesh renderer on it or below it. Children named like "Root" or "Pivot" are
	/// kept and "shadow" children removed. Destroy is deferred by Unity to the end of the frame, so
	/// the child indices stay valid while the loop runs.
	/// </summary>
	void ClearGameObject(GameObject go)
	{
		Component[] cc = go.GetComponents<Component>();
		foreach (Component c in cc)
		{
			if (c.GetType() != typeof(Transform) &&
				c.GetType() != typeof(Animator) &&
				c.GetType() != typeof(CinematicCamera) &&
				c.GetType() != typeof(AudioPointer))
			{
				Destroy(c);
			}
		}
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject ch = go.transform.GetChild(i).gameObject;
			if (ch.name.Contains("Root") || ch.name.Contains("Pivot"))
			{
				continue;
			}
			if (ch.name.Contains("shadow"))
			{
				Destroy(ch);
				continue;
			}

			SkinnedMeshRenderer smr = ch.GetComponent<SkinnedMeshRenderer>();
			if (smr == null)
			{
				smr = ch.GetComponentInChildren<SkinnedMeshRenderer>();
			}
			MeshRenderer mr = ch.GetComponent<MeshRenderer>();
			if (mr == null)
			{
				mr = ch.GetComponentInChildren<MeshRenderer>();
			}
			if (smr == null && mr == null)
			{
				Destroy(ch);
			}
		}
	}

	/// <summary>
	/// Instantiates each non-player actor that has a prefab, placed relative to this transform
	/// (local offset turned by TransformDirection) and turned by Direction around Y from this
	/// object's rotation. It is then stripped, renamed to its config name, given 100 hit points and
	/// parented here. The player slot only takes the current player object.
	/// </summary>
	void CreateGameObjects()		// create game objects after loading resources
	{
		for (int i = 0; i < AnimationObjectList.Length; i++)
		{
			if (AnimationObjectList[i].Name == "[PC]")
			{
				AnimationObjectList[i].go = PlayerMotor.Get;
			}
			else
			{
				if (AnimationObjectList[i].prefab == null)
				{
					continue;
				}
				Vector3 position = transform.position + transform.TransformDirection(AnimationObjectList[i].Position);
				AnimationObjectList[i].go = (GameObject)Instantiate(AnimationObjectList[i].prefab, position, Quaternion.identity);
				ClearGameObject(AnimationObjectList[i].go);

				AnimationObjectList[i].go.name = AnimationObjectList[i].Name;
				CinematicMOBParams cmp = AnimationObjectList[i].go.AddComponent<CinematicMOBParams>();
				cmp.HitPoints = 100;

				MeleeWeaponControl meleeComponent = AnimationObjectList[i].go.GetComponent<MeleeWeaponControl>();

				// Right melee goes to weapon slot 0 and left to slot 1. The weapon is kept visible
				// with zero damage so it shows during the scene without affecting play.
				if (AnimationObjectList[i].MeleeRight != null || AnimationObjectList[i].MeleeLeft != null)
				{
                    meleeComponent = AnimationObjectList[i].go.GetComponent<MeleeWeaponControl>();
					if (meleeComponent != null && meleeComponent.weaponStruct != null)
                    {
                        meleeComponent.DontHideWeapon = true;
                        meleeComponent.ZeroWeaponDamage = true;

                        if (AnimationObjectList[i].MeleeRight != null && meleeComponent.weaponStruct.Length > 0 && meleeComponent.weaponStruct[0] != null)
                        {
                            meleeComponent.weaponStruct[0].WeaponName = AnimationObjectList[i].MeleeRight;
                        }
                        if (AnimationObjectList[i].MeleeLeft != null && meleeComponent.weaponStruct.Length > 1 && meleeComponent.weaponStruct[1] != null)
                        {
                            meleeComponent.weaponStruct[1].WeaponName = AnimationObjectList[i].MeleeLeft;
                        }

                        meleeComponent.LoadWeapon();
                    }
				}

				AnimationObjectList[i].go.transform.eulerAngles = transform.eulerAngles + new Vector3(0, AnimationObjectList[i].Direction, 0);
				AnimationObjectList[i].go.transform.parent = transform;

				if (AnimationObjectList[i].Scale != Vector3.zero)
				{
					AnimationObjectList[i].go.transform.localScale = AnimationObjectList[i].Scale;
				}

				if (AnimationObjectList[i].go != null)
				{
					// The animator may sit on the root or on a child, and it gets the controller
					// copy loaded for this slot.
					AnimationObjectList[i].animator = AnimationObjectList[i].go.GetComponent<Animator>();
					if (AnimationObjectList[i].animator == null)
					{
						AnimationObjectList[i].animator = AnimationObjectList[i].go.GetComponentInChildren<Animator>();
					}
					AnimationObjectList[i].animator.runtimeAnimatorController = AnimationObjectList[i].runtimeAnimationController;
				}
			}
		}
	}

	/// <summary>
	/// Places a marker 2 units above each actor except [PC] and [Camera], or a single marker above
	/// this object when no actors are loaded; StartCinematic and OnDestroy destroy them.
	/// </summary>
	void MakeHighlight()
	{
		GameObject tr = (GameObject)Resources.Load("Cinematics/Tools/Prefabs/CinematicHighlight");
		highlightGO = new List<GameObject>();
		if (AnimationObjectList != null)
		{
			for (int i = 0; i < AnimationObjectList.Length; i++)
			{
				if (AnimationObjectList[i].Name == "[PC]" || AnimationObjectList[i].Name == "[Camera]")
				{
					continue;
				}
				highlightGO.Add((GameObject)Instantiate(tr, AnimationObjectList[i].go.transform.position + new Vector3(0, 2, 0), Quaternion.Euler(270, 270, 0)));
			}
		}
		else
		{
			highlightGO.Add((GameObject)Instantiate(tr, gameObject.transform.position + new Vector3(0, 2, 0), Quaternion.Euler(270, 270, 0)));
		}
	}

	/// <summary>
	/// Returns the index of "Cinematic.&lt;CinematicName&gt;" in AnimationManager's cinematicNames,
	/// so with ["Cinematic.A", "Cinematic.B"] and CinematicName "B" the result is 1. When no name
	/// matches it returns 0, the same value StopCinematic writes to leave the cinematic.
	/// </summary>
	int GetCinematicId()		// get the cinematic id for animator state manager
	{
		for (int i = 0; i < animationManager.cinematicNames.Length; i++)
		{
			if ("Cinematic." + CinematicName == animationManager.cinematicNames[i])
			{
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// For a one-time cinematic, marks the maze object tracked on this object or its parent so it
	/// isn't created again on this level.
	/// </summary>
	void checkForOneTime()
	{
		if (isOneTime)
		{
			MazeObjTracker mot = GetComponent<MazeObjTracker>();
			if (mot == null)
			{
				mot = transform.parent.GetComponent<MazeObjTracker>();
			}
			if (mot != null)
			{
				mot.MObj.isReInitOnThisLevel = false;
			}
		}
	}

	/// <summary>
	/// Switches the player into cinematic control and starts every animator: each receives the
	/// cinematic's id as "CinematicId", then "start" with root motion turned on.
	/// </summary>
	void StartAnimations()
	{
		checkForOneTime();


		CurrentRound = 0;
		CinematicInsideId = 0;
		if (isPlayerPresent)
		{
			if (Player == null)
			{
				Player = PlayerMotor.Get;
			}
			PlayerInput.ApplyMode = PlayerInput.ApplyState.Cinematic;
			PlayerMotor.isCinematic = true;
			characterController = Player.GetComponent<CharacterController>();
			// Freeze and sink move the player by writing transform.position in Update, so the
			// character controller is turned off here and back on in StopCinematic.
			if (freezePosition || slowDown)
			{
				playerPosition = Player.transform.position;
				Player.GetComponent<CharacterController>().enabled = false;
			}

			cinematicId = GetCinematicId();


		}
		for (int i = 0; i < AnimationObjectList.Length; i++)
		{
			if (AnimationObjectList[i].Name == "[PC]")
			{
				// The player's slot takes the live player as its prefab as well, so that Update,
				// which skips slots without a prefab, still processes the player.
				AnimationObjectList[i].prefab = Player;
				AnimationObjectList[i].go = AnimationObjectList[i].prefab;
				playerMotor = AnimationObjectList[i].go.GetComponent<PlayerMotor>();
				if (isSwordShow)
				{
					playerMotor.SetSwordToHand();
				}
				playerMotor.State = PlayerMotor.StateType.PrepareForAction;
				// The push time shrinks with the player's speed bonus; a 2 second push with an
				// increment of 1.25 becomes 1.6 seconds.
				PCStopTime /= playerMotor.getCurrentSpeedPercentageIncrement();
				PCMaxStopTime /= playerMotor.getCurrentSpeedPercentageIncrement();

				AnimationObjectList[i].animator = AnimationObjectList[i].go.GetComponent<Animator>();
				PlayerAnimator = AnimationObjectList[i].animator;

			}
			if (AnimationObjectList[i].animator != null)
			{
				AnimationObjectList[i].animator.SetInteger("CinematicId", cinematicId);
			}
		}
		for (int i = 0; i < AnimationObjectList.Length; i++)
		{
			AnimationObj ao = AnimationObjectList[i];

			if (ao.animator == null)
			{
				continue;
			}
			ao.animator.SetBool("start", true);
			ao.animator.applyRootMotion = true;
		}
		isStarted = true;
	}

    /// <summary>
    /// Plays a camera clip and stores its length in MainAnimationDelay. In Side view it uses the
    /// "&lt;name&gt;Side" clip, with the second argument forced to 0.1 when that clip is shorter
    /// than 1.5 seconds. In Finish view nothing happens, and a clip whose length is 0 or less is
    /// not played.
    /// </summary>
    public void PlayCameraAnimation(string iAnimationName, float iLengthMultyple = 1)
	{
        if (_lastCameraViewState == ViewState.Finish)
        {
            return;
        }

		if (_lastCameraViewState == ViewState.Side)
		{
			MainAnimationDelay = cameraController.GetAnimationLength(iAnimationName + "Side");

			if (MainAnimationDelay > 0) 
			{
				if (MainAnimationDelay < 1.5f)
				{
					iLengthMultyple = 0.1f;
				}
				cameraController.playAnimation(iAnimationName + "Side", iLengthMultyple);
			}
		}
		else
		{
			MainAnimationDelay = cameraController.GetAnimationLength(iAnimationName);

			if (MainAnimationDelay > 0)
			{
				cameraController.playAnimation(iAnimationName, iLengthMultyple);
			}
		}
	}

	/// <summary>
	/// Returns true when the cinematic started or was skipped as an instant win, and false when the
	/// name is empty, there is no player, or the player has no hit points. The player's start z,
	/// speed and camera view state are recorded here for StopCinematic to restore.
	/// </summary>
	public bool StartCinematic(bool isGodMode = false)
	{
        StartTime = Time.time;

		if (!_isLoadOnStart)
		{
			Start();
		}

		// In eagle view or kill-all mode the fight is won at once and no animation runs.
		if (playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle || playerMotor.isKillAllMode)
		{
			WinState = true;
			checkForOneTime();
			return true;
		}

        _horizontalAlign = playerMotor.transform.InverseTransformDirection(playerMotor.transform.position).z;

		if (CinematicName == null || CinematicName.Length == 0)
			return false;

		if (Player == null)
		{
			Start();
			if (Player == null)
			{
				return false;
			}
		}

		if (player.PlayerLevelInfo.Get.HitPoints <= 0)
		{
			return false;
		}

        MissionsManager.instance.CheckUnmarkedQuestObject(_mazeObj);

        // A running player gets its collider reset and is lifted to at least the first floor
        // point's height.
        if (playerMotor.PlayerController.StateProcessor is RunPlayerStateProcessor)
        {
            ((RunPlayerStateProcessor) playerMotor.PlayerController.StateProcessor).ResetCharacterCollider();
            playerMotor.transform.position = new Vector3(playerMotor.transform.position.x, Mathf.Max(playerMotor.FloorPoint[0].y, playerMotor.transform.position.y), playerMotor.transform.position.z);
        }

		playerMotor.isTrickGodMode = isGodMode;
        _destinationSpeed = playerMotor.GetSpeed();
		cameraController = CameraController.Get.GetComponent<CameraController>();
		CinematicRound.isWaitForReaction = false;
		// A config with camera clips turns camera animation on; once set, this field stays true on
		// later starts.
		isAnimateCamera |= (CameraAnimationClipList != null && CameraAnimationClipList.Count > 0);
		if (isAnimateCamera)
		{
            _lastCameraViewState = cameraController.CameraViewState;

            cameraController.CameraViewState = ViewState.Cinematic;
            cameraController.EnableAnimation = EnableAnimationState.None;

            // The clip names are crossed on purpose: a player strafing Left gets the "right" start
            // clip and one strafing Right gets the "left" clip; otherwise the default start clip
            // plays.
            if (!string.IsNullOrEmpty(CameraBeginAnimationNameRight) && PlayerMotor.GetMotor.CurrentStrafePosition == PlayerMotor.StrafePosition.Left)
            {
                PlayCameraAnimation(CameraBeginAnimationNameRight);
            }
            else if (!string.IsNullOrEmpty(CameraBeginAnimationNameLeft) && PlayerMotor.GetMotor.CurrentStrafePosition == PlayerMotor.StrafePosition.Right)
            {
                PlayCameraAnimation(CameraBeginAnimationNameLeft);
            }
            else
            {
			    PlayCameraAnimation(CameraBeginAnimationName);
		    }

		}

		// The previous camera dummy mode is saved only when following is turned on here, and
		// StopCinematic restores it.
		if (cameraFollow && CameraDummy.cameraDummyMode != CameraDummyMode.Stop)
		{
			prevCameraDummyMode = CameraDummy.cameraDummyMode;
			CameraDummy.cameraDummyMode = CameraDummyMode.FollowPlayerBody;
			CameraDummy.FollowY = cameraFollowY;
		}

		StartAnimations();

		if (highlightGO != null && highlightGO.Count > 0)
		{
			for (int i = 0; i < highlightGO.Count; i++)
			{
				GameObject go = highlightGO[i];
				Destroy(go);
			}
			highlightGO.Clear();
		}

		wasPlaying = false;

		return true;
	}

	/// <summary>
	/// Counts down waitForEndAnimation in scaled time, then gives the camera back its saved view
	/// state. With rage active it applies the rage FOV preset; otherwise it resets to idle and
	/// blends in the end clip over iBlendTime.
	/// </summary>
	IEnumerator RemoveCameraAnimations(float iBlendTime)
	{
		while (waitForEndAnimation > 0)
		{
			waitForEndAnimation -= Time.deltaTime;
			yield return false;
		}

        cameraController.EnableAnimation = EnableAnimationState.Enable;

        if (player.PlayerLevelInfo.Get.IsRageActive)
        {
            cameraController.CameraViewState = _lastCameraViewState;
            cameraController.SetFOVPreset(FOVPresetType.Rage, true);
        }
        else
        {
            cameraController.CameraViewState = _lastCameraViewState;

			cameraController.playAnimation(CameraAnimations.Idle, 0.0f);
            cameraController.BlendAnimation(CameraEndAnimationName, 0f, iBlendTime);
        }
	}

    /// <summary>
    /// The first object stored for an index is kept. A null object is stored too, which the hide,
    /// animate and relink methods skip.
    /// </summary>
    private void AddCreatedObjectToDict(int idx, GameObject go)
    {
        if (CreatedObj == null)
        {
            CreatedObj = new Dictionary<int, GameObject>();
        }
        if (!CreatedObj.ContainsKey(idx))
        {
            CreatedObj.Add(idx, go);
        }
    }

	/// <summary>
	/// The entry is removed before the null check, so a destroyed object also leaves the
	/// dictionary. The object is unparented before it goes back to the level resource pool.
	/// </summary>
	public void HideCreatedObject(int idx)
	{
        if (CreatedObj == null || !CreatedObj.ContainsKey(idx))
        {
            return;
        }
		GameObject go = CreatedObj[idx];
        CreatedObj.Remove(idx);
        if (go == null)
        {
            return;
        }

		go.transform.parent = null;
        LevelResourcePool.HideItemPrefab(go);
	}
    /// <summary>
    /// A non-empty iName plays or stops that clip; an empty iName plays or stops the default clip.
    /// This is applied to the object's own Animation components and then to those found by
    /// GetComponentsInChildren.
    /// </summary>
    public void AnimateCreatedObject(int idx, bool isEnabled, string iName)
    {
        if (CreatedObj == null || !CreatedObj.ContainsKey(idx))
        {
            return;
        }

        GameObject go = CreatedObj[idx];
        if (go == null)
        {
            return;
        }

        Animation[] anims = go.GetComponents<Animation>();
        foreach (Animation anim in anims)
        {
            if (!string.IsNullOrEmpty(iName) && isEnabled)
            {
                anim.Play(iName);
            }
            else if (!string.IsNullOrEmpty(iName) && !isEnabled)
            {
                anim.Stop(iName);
            }
            else if (isEnabled)
            {
                anim.Play();
            }
            else
            {
                anim.Stop();
            }
        }
        anims = go.GetComponentsInChildren<Animation>();
        foreach (Animation anim in anims)
        {
            if (!string.IsNullOrEmpty(iName) && isEnabled)
            {
                anim.Play(iName);
            }
            else if (!string.IsNullOrEmpty(iName) && !isEnabled)
            {
                anim.Stop(iName);
            }
            else if (isEnabled)
            {
                anim.Play();
            }
            else
            {
                anim.Stop();
            }
        }
    }

	/// <summary>
	/// With a parent, position and rotation are set in that parent's local space. Without one, the
	/// object goes under this object's parent and the position is taken as an offset in this
	/// object's frame, the same way CreateGameObjects places actors.
	/// </summary>
	public void RelinkParentObject(int idx, Transform parent, Vector3 position, Vector3 rotation, bool isNeedPosition, bool isNeedRotation)
	{
		if (CreatedObj == null || !CreatedObj.ContainsKey(idx))
		{
			return;
		}

		GameObject go = CreatedObj[idx];
		if (go == null)
		{
			return;
		}

		go.transform.parent = parent != null ? parent : transform.parent;

		if (parent != null)
		{
			if (isNeedPosition)
			{
				go.transform.localPosition = position;
			}
			if (isNeedRotation)
			{
				go.transform.localEulerAngles = rotation;
			}
		}
		else
		{
			if (isNeedPosition)
			{
				go.transform.position = transform.position + transform.TransformDirection(position);
			}
			if (isNeedRotation)
			{
				go.transform.eulerAngles = transform.eulerAngles + rotation;
			}
		}

		CreatedObj[idx] = go;
    }

    /// <summary>
    /// ObjIndex -1 creates every configured object for the result; any other value creates only
    /// that entry. Empty names are skipped, and the array index is used as the key in CreatedObj.
    /// </summary>
    public void CreateObjectsAfterWinOrLoose(CinematicPlaceObj cinematicPlaceObj)
    {
		if (WinState)
		{
			if (cinematicPlaceObj.ObjIndex == -1)
			{
				for (int i = 0; i < CreateObjectsOnWin.Length; i++)
				{
					if (CreateObjectsOnWin[i].Length > 0)
					{
						AddCreatedObjectToDict(i, createMazeObject(CreateObjectsOnWin[i], cinematicPlaceObj));
					}
				}
			}
			else
			{
                if (CreateObjectsOnWin[cinematicPlaceObj.ObjIndex].Length > 0)
                {
                    AddCreatedObjectToDict(cinematicPlaceObj.ObjIndex, createMazeObject(CreateObjectsOnWin[cinematicPlaceObj.ObjIndex], cinematicPlaceObj));
                }
			}
		}
		else
		{
			if (cinematicPlaceObj.ObjIndex == -1)
			{
				for (int i = 0; i < CreateObjectsOnLoose.Length; i++)
				{
					if (CreateObjectsOnLoose[i].Length > 0)
					{
						AddCreatedObjectToDict(i, createMazeObject(CreateObjectsOnLoose[i], cinematicPlaceObj));
					}
				}
			}
			else
			{
                if (CreateObjectsOnLoose[cinematicPlaceObj.ObjIndex].Length > 0)
                {
                    AddCreatedObjectToDict(cinematicPlaceObj.ObjIndex, createMazeObject(CreateObjectsOnLoose[cinematicPlaceObj.ObjIndex], cinematicPlaceObj));
                }
			}
		}
	}

	/// <summary>
	/// Clones the tracked maze object's element, position, line and offsets under a new prefab
	/// name, with probability 1 so it always appears, and adds it to the element's object list
	/// before initialising it. Returns null when no maze object is set, or when initialisation
	/// produced no game object.
	/// </summary>
	private GameObject createMazeObject(string name, CinematicPlaceObj cinematicPlaceObj)
	{
		if (_mazeObj == null)
		{
			return null;
		}

		MazeObj go = new MazeObj(_mazeObj.ParentMazeElement,
			                         name,
			                         _mazeObj.Position,
			                         _mazeObj.Line);

		go.VOffset = _mazeObj.VOffset;
		go.HOffset = _mazeObj.HOffset;
		go.Probability = 1f;

		_mazeObj.ParentMazeElement.ObjList.Add(go);

		go.InitCinematicItemObj(name);

		if (go.go != null)
		{
			go.go.transform.localPosition = transform.position + transform.TransformDirection(cinematicPlaceObj.Position);
			go.go.transform.eulerAngles = transform.eulerAngles + cinematicPlaceObj.Rotation;
		}

		return go.go;
	}

	/// <summary>
	/// Slots are set to null after Destroy so a second stop doesn't destroy them again.
	/// </summary>
	private void DeleteObjectsAfterWinOrLoose()
	{
		if (WinState)
		{
			for (int i = 0; i < DeleteObjectsOnWin.Length; i++)
			{
				if (DeleteObjectsOnWin[i] != null)
				{
					Destroy(DeleteObjectsOnWin[i]);
					DeleteObjectsOnWin[i] = null;
				}
			}
		}
		else
		{
			for (int i = 0; i < DeleteObjectsOnLoose.Length; i++)
			{
				if (DeleteObjectsOnLoose[i] != null)
				{
					Destroy(DeleteObjectsOnLoose[i]);
					DeleteObjectsOnLoose[i] = null;
				}
			}
		}
	}

	/// <summary>
	/// Waits out any pending fatality delay. It then plays the end clip, blended over half its
	/// length times CameraEndBlend, and hands over to RemoveCameraAnimations after the clip's full
	/// length. For a 2 second clip and a blend factor of 1, it plays with 1 second, waits 2 and
	/// blends out over 1. With no end clip it hands over at once with a blend of 2.
	/// </summary>
	IEnumerator StopCamera()
	{
		while (waitForEndAnimation > 0)
		{
			waitForEndAnimation -= Time.deltaTime;
			yield return false;
		}
		if (CameraEndAnimationName != null)
		{
			float blendTime = cameraController.GetAnimationLength(CameraEndAnimationName) * 0.5f;

			cameraController.playAnimation(CameraEndAnimationName, blendTime*CameraEndBlend);

			waitForEndAnimation = blendTime * 2;

			StartCoroutine(RemoveCameraAnimations(blendTime));
		}
		else
		{
			StartCoroutine(RemoveCameraAnimations(2));
		}
	}

    /// <summary>
    /// Writes back the start z recorded in StartCinematic, working in the same
    /// direction-transformed space that was used to record it, and turns player input checks back
    /// on.
    /// </summary>
    private void ReturnPlayerToHorizontalPosition()
    {
        Vector3 pos = playerMotor.transform.InverseTransformDirection(playerMotor.transform.position);

        pos = new Vector3(pos.x, pos.y, _horizontalAlign);

        playerMotor.transform.position = playerMotor.transform.TransformDirection(pos);
        
		PlayerInput.isCheckInputs = true;
    }

    /// <summary>
    /// Turns off the player's root motion only after layer 0 has finished its transition out of the
    /// cinematic state.
    /// </summary>
    private IEnumerator ApplyRootMotionEnable()
    {
        while (PlayerAnimator.IsInTransition(0))
        {
            yield return null;
        }

        PlayerAnimator.applyRootMotion = false;
    }

	/// <summary>
	/// Ends the cinematic whether it was won or lost. It resets time scale, deletes objects for the
	/// result, hides created objects, gives the player back to gameplay control with a run at the
	/// saved speed and position, and starts the camera hand-back. The camera dummy mode is
	/// restored, or the dummy is sent back to centre over 0.5 seconds if it had been stopped. A win
	/// is reported with this cinematic's id, and the current round is reset.
	/// </summary>
	public void StopCinematic()
	{
		isStarted = false;

		ExitAfterAnimation = string.Empty;

		Time.timeScale = 1.0f;

		DeleteObjectsAfterWinOrLoose();
		HideCreatedObj();

		if (isPlayerPresent)
		{
			if (freezePosition || slowDown)
			{
				Player.GetComponent<CharacterController>().enabled = true;
			}
            if (characterController != null)
            {
                // 1.9 is the base height that Update scales by the animator's "ColliderHeight"
                // while the cinematic runs.
                characterController.height = 1.9f;
            }
			PlayerAnimator.SetInteger("CinematicId", 0);
			SetCinematicInsideId(0);
			PlayerInput.ApplyMode = PlayerInput.ApplyState.GamePlay;

			PlayerMotor.isCinematic = false;

            if (player.PlayerLevelInfo.Get.IsRageActive)
            {
                PlayerAnimator.applyRootMotion = false;
            }
            else
            {
                StartCoroutine(ApplyRootMotionEnable());
            }

			playerMotor.State = PlayerMotor.StateType.None;

            playerMotor.ChangeMovement(PlayerMotor.MovementType.Run, 3f);
			playerMotor.isTrickGodMode = false;

            if (_destinationSpeed < 0)
            {
                playerMotor.destinationSpeed = _destinationSpeed;
                playerMotor.currentSpeed = -6f;
            }

			ReturnPlayerToHorizontalPosition();
		}

		if (isAnimateCamera)
		{
			StartCoroutine(StopCamera());
		}
		if (cameraFollow)
		{
			CameraDummy.FollowY = false;
            if (prevCameraDummyMode == CameraDummyMode.Stop)
            {
                CameraDummy.PrepareToFollowCenterVectorTime = 0.5f;
                CameraDummy.cameraDummyMode = CameraDummyMode.PrepareToFollowCenterVector;
            }
            else
            {
                CameraDummy.cameraDummyMode = prevCameraDummyMode;
            }
		}

		if (WinState)
		{
			MissionsManager.instance.OnCinematicComplete(cinematicId);

			RoundList [CurrentRound].Reset();
		}
	}

	/// <summary>
	/// Runs as the Unity start message and again from StartCinematic. Without a player nothing is
	/// loaded; otherwise it loads the config, builds the actors, and only then resolves QTE
	/// targets, which need the built objects.
	/// </summary>
	void Start()
	{
		animationManager = AnimationManager.instance;

		Player = PlayerMotor.Get;
		if (Player == null)
		{
			return;
		}
		playerMotor = Player.GetComponent<PlayerMotor>();
		if (LoadResources())
		{
			CreateGameObjects();
			LoadQTETargetList(QTETargetsNode);
		}
	}

	public void SetMazeObj(MazeObj mObj)
	{
		_mazeObj = mObj;
	}

	/// <summary>
	/// Picks up the maze object from a tracker on this same object; SetMazeObj sets it directly
	/// instead.
	/// </summary>
	void OnObjectActivate()
	{
		_mazeObjTracker = GetComponent<MazeObjTracker>();
		if (_mazeObjTracker != null)
		{
			_mazeObj = _mazeObjTracker.MObj;
		}
	}

	/// <summary>
	/// Does nothing while the game is paused. It counts down the automatic start and the camera
	/// clip delay, and while started drives the player, the round, the queued damage and the global
	/// time scale.
	/// </summary>
	void Update()
	{
		if (Time.timeScale == 0.0f)
		{
			return;
		}

		if (TimeToStart > 0)
		{
			TimeToStart -= Time.deltaTime;
			if (TimeToStart <= 0)
			{
				StartCinematic();
				return;
			}
		}

		if (MainAnimationDelay > 0)
		{
			MainAnimationDelay -= Time.deltaTime;
			if (MainAnimationDelay < 0)
			{
				MainAnimationDelay = 0;
			}
		}

		if (isStarted)
		{
			if (PCStopTime > 0)
			{
				PCStopTime -= Time.deltaTime;
				if (PCStopTime < 0)
				{
					PCStopTime = 0;
				}
				// The push speed fades linearly from 8 units per second along local -x to 0. With
				// PCMaxStopTime 2, after 1 second pc is 0.5 and the player moves at 4 units per
				// second.
				float pc = PCStopTime / PCMaxStopTime;

				float speed = pc * -8;

				playerMotor.transform.position += playerMotor.transform.TransformDirection(new Vector3(speed * Time.deltaTime, 0, 0));
			}


			if (characterController != null)
			{
				// The collider shrinks with the animator's "ColliderHeight": a value of 0.5 gives
				// a height of 0.95.
				characterController.height = 1.9f * (1 - PlayerAnimator.GetFloat("ColliderHeight"));
			}

			if (Player == null)
			{
				StopCinematic();
				return;
			}
			// An exit animation is tracked by the full state name
			// "<CinematicName>.<ExitAfterAnimation>". On its first playing frame every animator's
			// "CinematicId" is reset to 0 so none re-enters the cinematic, and the cinematic stops
			// once the player animator is playing that state and in a transition.
			if (ExitAfterAnimation != string.Empty)
			{
				bool isPlaying = isPlayingAnimation(PlayerAnimator, CinematicName + "." + ExitAfterAnimation);
				if (isPlaying && !wasPlaying)
				{
					PlayerAnimator.SetInteger("CinematicId", 0);
					for (int i = 0; i < AnimationObjectList.Count(); i++)
					{
						if (AnimationObjectList [i].animator != null)
						{
							AnimationObjectList [i].animator.SetInteger("CinematicId", 0);
						}
					}
				}
				bool isInTransition = PlayerAnimator.IsInTransition(0);
				if (isPlaying && isInTransition)
				{
					StopCinematic();
					return;
				}
				wasPlaying = isPlaying;
			}
			if (freezePosition)
			{
				Player.transform.position = playerPosition;
			}
			if (slowDown)
			{
				playerPosition += new Vector3(0, -Time.deltaTime * 0.1f, 0);
				Player.transform.position = playerPosition;
			}
			// The round's return value is the amount to slow time by; 0 leaves normal speed.
			float playTimescale = RoundList [CurrentRound].Update();


			// The round update may leave time stopped, and then this frame applies no damage and
			// sets no time scale.
			if (Time.timeScale == 0.0f)
			{
				return;
			}

			// Every queued hit has its delay reduced by this frame's time. Each entry is copied
			// out, changed and stored back into the list.
			for (int j = 0; j < DamageList.Count; j++)
			{
				CinematicDamage cd = DamageList[j];
				cd.Offset -= Time.deltaTime;
				DamageList[j] = cd;
			}

			for (int i = 0; i < AnimationObjectList.Length; i++)
			{
				if (AnimationObjectList[i].prefab == null)
				{
					continue;
				}
				// Hits whose delay has run out are applied to the actor with the matching name and
				// then removed, with j stepped back so the next entry isn't skipped. Hits aimed at
				// slots without a prefab, such as [SELF], are never applied.
				if (DamageList.Count > 0)
				{
					for (int j = 0; j < DamageList.Count; j++)
					{
						CinematicDamage cd = DamageList[j];

						if (cd.Offset > 0)
						{
							DamageList[j] = cd;
						}
						else
						{
                            if (DamageList[j].Target == AnimationObjectList[i].Name)
							{
								if (AnimationObjectList[i].Name == "[PC]")
								{
									if (Player.GetComponent<PlayerMotor>().Damage((int)DamageList[j].Value, PlayerMotor.DamageType.MOBTop, (GameObject)null, DamageList[j].isAnimateDamage, 0, true, true) == 0)
									{
										if (DamageList[j].OnDeathAnimationName != null)
										{
											SetCinematicInsideId(ActionDict[DamageList[j].OnDeathAnimationName]);
											ExitAfterAnimation = DamageList[j].OnDeathAnimationName;
										}
										
										WinState = false;
									}
								}
								else
								{
									CinematicMOBParams cmp = AnimationObjectList[i].go.GetComponent<CinematicMOBParams>();
									if (cmp != null)
									{
										// Actors start at 100 hit points, so two hits of 50 defeat
										// one and win the fight.
										cmp.HitPoints -= (int)DamageList[j].Value;
										if (cmp.HitPoints <= 0)
										{
											if (DamageList[j].OnDeathAnimationName != null)
											{
												SetCinematicInsideId(ActionDict[DamageList[j].OnDeathAnimationName]);
												ExitAfterAnimation = DamageList[j].OnDeathAnimationName;
											}
											WinState = true;
											if (CameraFatalityAnimationName != null)
											{
												// A fatality clip of 4 seconds is played with a
												// blend of 2, and StopCamera then waits 1 second
												// before it plays the end clip.
												float blendTime = cameraController.GetAnimationLength(CameraFatalityAnimationName) * 0.5f;
												cameraController.playAnimation(CameraFatalityAnimationName, blendTime);

												waitForEndAnimation = blendTime * 0.5f;

											}
											else
											{
												waitForEndAnimation = 0;
											}
										}
									}
								}

								DamageList.RemoveAt(j);
								j--;
							}
						}
					}

				}
				

				// Among the round's value and every actor's "time_scale" float, the value with the
				// largest magnitude wins, and time runs at 1 minus it. A round value of 0.2 and an
				// animator value of 0.5 give a time scale of 0.5. Every slot with a prefab must
				// have an animator here.
				float animatorTimeScale = AnimationObjectList[i].animator.GetFloat("time_scale");
                if (Mathf.Abs(animatorTimeScale) > Mathf.Abs(playTimescale))
				{
					playTimescale = animatorTimeScale;
				}
			}

			Time.timeScale = 1.0f - playTimescale;
		}
    }

    /// <summary>
    /// Sends the same inside id to every animator, so all actors switch to the matching action
    /// together.
    /// </summary>
    public void SetCinematicInsideId(int iCinematicInsideId)
    {
        this.CinematicInsideId = iCinematicInsideId;
        for (int i = 0; i < AnimationObjectList.Length; i++)
        {
            AnimationObj ao = AnimationObjectList[i];
            if (ao.animator != null)
            {
                ao.animator.SetInteger("CinematicInsideId", iCinematicInsideId);
            }
        }
    }

	/// <summary>
	/// Compares the current state's nameHash on the given layer with the hash of the dotted name.
	/// It returns false for a null animator or a layer index out of range.
	/// </summary>
	public bool isPlayingAnimation(Animator iAnimatorController, string name, int iLayer = 0)
	{
		if (iAnimatorController == null || iLayer >= iAnimatorController.layerCount)
		{
			return false;
		}

		AnimatorStateInfo stateInfo = iAnimatorController.GetCurrentAnimatorStateInfo(iLayer);
		int hash = Animator.StringToHash(name);

		if (stateInfo.nameHash == hash)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Removes the highlight markers and returns created objects to the pool when this object goes
	/// away.
	/// </summary>
	void OnDestroy()
	{
		if (highlightGO != null && highlightGO.Count > 0)
		{
			for (int i = 0; i < highlightGO.Count; i++)
			{
				GameObject go = highlightGO[i];
				Destroy(go);
			}
			highlightGO.Clear();
		}

        HideCreatedObj();
	}

    /// <summary>
    /// Objects created after the fight, keyed by their index in the win or loss list.
    /// </summary>
    public Dictionary<int, GameObject> CreatedObj;

    private void HideCreatedObj()
    {
        if (CreatedObj == null || CreatedObj.Count == 0)
        {
            return;
        }

        // The i--, i++ pair keeps i at 0, and each call removes that key, so the loop keeps taking
        // the first remaining key until the dictionary is empty. With keys {0, 2} it hides 0, then
        // 2, and stops when the count reaches 0.
        for (int i = 0; i < CreatedObj.Keys.Count; i--, i++)
        {
            HideCreatedObject(CreatedObj.Keys.ElementAt(i));
        }
    }
}
