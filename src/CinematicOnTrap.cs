/*
 * Spawns pooled trick objects around the maze object on the parent transform and shows only the
 * set that matches the player's facing. OnPoolActivate resets state and starts
 * TrickSetupEnumerator. That coroutine waits for a MazeObjTracker on the parent, chooses one of
 * four prefab kinds, and picks at most one allowed lane per side into TrickEnable. It then fills
 * UniversalTrickList with configured, positioned instances. Each frame, Update compares yaw angles
 * and calls ChangeSide or DisableTrick, and OnPoolDeactivate hands every spawned object back to
 * the pool. A static name list shared by all instances stops a non-enemy trick, unless it is
 * forced, from being set up again until ResetTrickList runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

public class CinematicOnTrap : MonoBehaviour
{
    /// <summary>
    /// These values index the first dimension of the [side, lane] arrays. _currentSide can also
    /// hold -1 (no side chosen since activation) and -2 (set by DisableTrick).
    /// </summary>
    private const int FRONT_SIDE = 0;
    private const int BACK_SIDE = 1;

    /// <summary>
    /// Indexed [side, lane]. For non-enemy parents it is copied from trickHolder.ActiveLines; for
    /// enemy parents it is replaced so only the back-side middle lane is allowed.
    /// </summary>
    public bool[,] AllowPaths = new bool[2,3];
    /// <summary>
    /// Marks which [side, lane] cells receive an instance; at most one lane per side is set.
    /// </summary>
    public bool[,] TrickEnable;
    /// <summary>
    /// Spawned instances per [side, lane]. While it is null, Update does nothing.
    /// </summary>
    public GameObject[,] UniversalTrickList;

    private GameObject _player;
    private PlayerMotor _playerMotor;

    private int _currentSide;

    /// <summary>
    /// Cache shared by all instances and loaded on first setup. It is indexed by _prefabDataIndex:
    /// 0 universal, 1 enemy, 2 rage enemy, 3 no-trick.
    /// </summary>
    private static PrefabData[] _prefabData;

    private int _prefabDataIndex;
    public TrickHolder trickHolder;
    public bool IsRageCinematic;
    /// <summary>
    /// Both scale fields divide the trick distance, so the local offset survives the parent's
    /// scale; for example, TrickDistance 6 with EnemyScale 2 gives a local x of 3.
    /// </summary>
    private float _correctScale;
    private float _correctStartScale;

    /// <summary>
    /// Static, so a recorded name blocks that trick for every instance until ResetTrickList.
    /// </summary>
    private static List<string> completeTrickList;

    /// <summary>
    /// Returns true while the name is not yet recorded, creating the list on first use.
    /// </summary>
    static bool isCanUseTrick(string iTrickName) {
        if (completeTrickList == null) {
            completeTrickList = new List<string>();
        }
        return !completeTrickList.Contains(iTrickName);
    }

    /// <summary>
    /// Adds the name once; a repeated name is ignored.
    /// </summary>
    public static void CompleteTrick(string iTrickName) {
        if (completeTrickList == null) {
            completeTrickList = new List<string>();
        }
        if (!completeTrickList.Contains(iTrickName)) {
            completeTrickList.Add(iTrickName);
        }
    }

    public static void ResetTrickList() {
        if (completeTrickList == null) {
            completeTrickList = new List<string>();
        }else {
            completeTrickList.Clear();
        }
    }

    /// <summary>
    /// Setting the side to -1 makes the first exact 0 or 180 yaw reading call ChangeSide. The
    /// player is looked up only once per component.
    /// </summary>
    private void OnPoolActivate()
    {
        _currentSide = -1;

        if (_player == null)
        {
            _player = PlayerMotor.Get;
            _playerMotor = _player.GetComponent<PlayerMotor>();
        }

        // Nulling TrickEnable forces setup to pick new lanes and allocate a fresh
        // UniversalTrickList.
        TrickEnable = null;
        ClearUniversalTrickList();
        StartCoroutine(TrickSetupEnumerator());
    }

    /// <summary>
    /// Returns each non-null instance to the pool, then drops the array so Update stops working on
    /// it.
    /// </summary>
    void ClearUniversalTrickList() {
        if (UniversalTrickList != null) {
            for (int i = 0; i < 2; i++) {
                for (int j = 0; j < 3; j++) {
                    if (UniversalTrickList[i, j] != null) {
                        LevelResourcePool.HideItemPrefab(UniversalTrickList[i, j]);
                    }
                }
            }
        }
        UniversalTrickList = null;   
    }

    void OnPoolDeactivate () {
        ClearUniversalTrickList();
    }

    MazeObjTracker mot;
    Damage[] damages;
    Transform trick;
    PrefabData prefabData;
    NoTrick noTrick; 
    CinematicManager cm;
    CinematicScoreGestureActivator csga;
    IEnumerator TrickSetupEnumerator()
    {
        mot = null;
        // Checks once per frame until the parent carries a MazeObjTracker, and keeps waiting if it
        // never does.
        while (mot == null)
        {
            mot = transform.parent.gameObject.GetComponent<MazeObjTracker>();
            yield return null;
        }

        if (_prefabData == null)
        {
            _prefabData = new PrefabData[4];
            _prefabData[0] = PrefabStorage.Get.GetPrefabByName("UniversalTrick");
            _prefabData[1] = PrefabStorage.Get.GetPrefabByName("UniversalMOBTrick");
            _prefabData[2] = PrefabStorage.Get.GetPrefabByName("RageMOBTrick");
            _prefabData[3] = PrefabStorage.Get.GetPrefabByName("UniversalNoTrick");
        }

        // An enemy parent is recognised by having a BaseEnemyAI component.
        bool isMOB = transform.parent.GetComponent<BaseEnemyAI>() != null;
        _prefabDataIndex = isMOB ? 1 : 0;
        _correctScale = 1f;
        _correctStartScale = 1f;

        if (isMOB)
        {
            if (IsRageCinematic) _prefabDataIndex = 2;
            mot.MObj.go.GetComponent<BaseEnemyAI>().isIgnoreLifeTime = true;
            _correctScale = mot.MObj.EnemyScale;
            // Boss Damage children get the inverse scale; for example, EnemyScale 2 gives 0.5.
            if (mot.MObj.isBoss) {
                float sc = 1f/_correctScale;
                damages = mot.MObj.go.GetComponentsInChildren<Damage>();
                for (int i = 0; i < damages.Length; i++) {
                    damages[i].transform.localScale = new Vector3(sc, sc, sc);
                }
            }
        }
        else {
            // An already-used non-forced trick ends setup here, so nothing spawns and
            // UniversalTrickList stays null.
            if (!mot.MObj.IsForcedAbility && trickHolder != null && !isCanUseTrick(trickHolder.TrickName)) {
                yield break;
            }
            // Objects that are neither forced nor user abilities use the no-trick prefab.
            if (!mot.MObj.IsForcedAbility && !mot.MObj.isUserAbility) {
                _prefabDataIndex = 3;
            }
            _correctStartScale = mot.MObj.go.transform.localScale.x;
        }

        // Enemies with type 0 get no tricks; any leftover enemy trick children are returned to the
        // pool instead.
        if (mot.MObj.enemyType == 0 && isMOB)
        {
            trick = transform.parent.FindChild("UniversalMOBTrick");
            if (trick != null && trick.gameObject != null)
            {
                LevelResourcePool.HideItemPrefab(trick.gameObject);
            }

            trick = transform.parent.FindChild("RageMOBTrick");
            if (trick != null && trick.gameObject != null)
            {
                LevelResourcePool.HideItemPrefab(trick.gameObject);
            }

            yield break;
        }

        if (TrickEnable == null || TrickEnable.Length == 0)
        {
            if (transform.parent.GetComponent<BaseEnemyAI>() == null)
            {
                for (int i = 0; i < 3; i++)
                {
					if (trickHolder != null) {
	                    // Both sides share the holder's lane flags.
	                    AllowPaths[0, i] = trickHolder.ActiveLines[i]; 
	                    AllowPaths[1, i] = trickHolder.ActiveLines[i];
					}
				}
            }
            else
            {
                AllowPaths = new bool[2,3];
                AllowPaths[1, 1] = true;
            }

            if (mot == null || mot.MObj == null)
            {
                yield return true;
            }

            int currentLine = mot.MObj.Line;
            if (currentLine == -1) currentLine = 1;

            TrickEnable = new bool[2,3];
            // For each side, the search starts at a random lane and steps one lane at a time in
            // seekDirection, wrapping 2 to 0 or 0 to 2, until it hits an allowed lane or returns
            // to the start. The start lane is tested last. Example: start 1, direction +1, only
            // lane 0 allowed: 2 is rejected, then 0 is chosen. If no lane is allowed, that side
            // gets nothing.
            int seekDirection = Random.value < 0.5 ? 1 : -1;
            for (int j = 0; j < 2; j++)
            {
                int idx = Random.Range(0, 3);
                int saved = idx;
                idx += seekDirection;
                if (idx > 2)
                {
                    idx = 0;
                }
                else if (idx < 0)
                {
                    idx = 2;
                }
                while ((idx < 0 || idx > 2 || !AllowPaths[j, idx]) && idx != saved)
                {
                    idx += seekDirection;
                    if (idx > 2)
                    {
                        idx = 0;
                    }
                    else if (idx < 0)
                    {
                        idx = 2;
                    }
                }

                if (idx >= 0 && idx <= 2 && AllowPaths[j, idx])
                {
                    TrickEnable[j, idx] = true;
                }
            }

            UniversalTrickList = new GameObject[2,3];
        }

        prefabData = GetPrefabData();

        if (isMOB)
        {
            // The enemy parent takes its configured scale, which is why distances are divided by
            // _correctScale.
            transform.parent.localScale = new Vector3(_correctScale, _correctScale, _correctScale);
        }else {
            // Records the name so later instances skip this trick.
            if (trickHolder != null) CompleteTrick(trickHolder.TrickName);
        }

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                // Skips cells with no trick and cells already filled.
                if (!TrickEnable[i, j] || UniversalTrickList[i, j] != null) continue;

                if (_prefabDataIndex == 3)
                {
                    // Without a trickHolder the no-trick cell stays null.
                    if (trickHolder != null) {
                        UniversalTrickList[i, j] = LevelResourcePool.GetItemPrefabByType(prefabData.Id.ToString(CultureInfo.InvariantCulture), null);
                        UniversalTrickList[i, j].transform.parent = transform.parent;
                        UniversalTrickList[i, j].SetActive(true);
                        noTrick = UniversalTrickList[i, j].GetComponentInChildren<NoTrick>();
                        if (noTrick != null) {
                            noTrick.AbilityName = mot.MObj.AbilityName;
                            noTrick.TrickRenderer.material.mainTexture = TricksStorage.Get.GetTrickById(mot.MObj.TrickId).GetTexture();
                            noTrick.AbilityIds = mot.MObj.AbilityIds;
                        }

                        if (i == 0)
                        {
                            // The front side sits at +6 on local x, and the back side at -6 turned
                            // 180 degrees. The lane offset is (1 - j) * StrafeDelta, so lane 0 is
                            // at +StrafeDelta, lane 1 at 0 and lane 2 at -StrafeDelta.
                            UniversalTrickList[i, j].transform.localPosition = new Vector3(6f, 0, (1 - j) * LevelResourceManager.PlayerParams.StrafeDelta);
                            UniversalTrickList[i, j].transform.localEulerAngles = new Vector3(0, 0, 0);
                        }
                        else
                        {
                            UniversalTrickList[i, j].transform.localPosition = new Vector3(-6f, 0f, (1 - j) * LevelResourceManager.PlayerParams.StrafeDelta);
                            UniversalTrickList[i, j].transform.localEulerAngles = new Vector3(0, 180, 0);
                        }
                    }
                }
                else {
                    UniversalTrickList[i, j] = LevelResourcePool.GetItemPrefabByType(prefabData.Id.ToString(CultureInfo.InvariantCulture), null);
                    
                    UniversalTrickList[i, j].transform.parent = transform.parent;

                    if (_prefabDataIndex == 1) {
                        // Only the plain enemy prefab, not the rage one, receives the maze object,
                        // and it gets it before activation.
                        UniversalTrickList[i, j].gameObject.GetComponent<CinematicManager>().SetMazeObj(mot.MObj);
                    }
                    UniversalTrickList[i, j].SetActive(true);
                    cm = UniversalTrickList[i, j].GetComponent<CinematicManager>();
                    if (trickHolder != null) {
                        cm.CinematicName = trickHolder.TrickName;
                        csga = UniversalTrickList[i, j].GetComponentInChildren<CinematicScoreGestureActivator>();
                        if (csga != null) {
                            // Holder zones are stored in reverse order: zone k goes to slot 2 - k.
                            // Each length is TrickZonePecent of that slot times 100, so 0.25
                            // becomes 25.
                            csga.ZoneList = new ActivatorZone[3];
                            csga.FailCaption = trickHolder.TrickFailCaption;
                            csga.Score = trickHolder.Score;
                            float totalLength = 0f;
                            for (int k = 0; k < 3; k++) {
                                int idx = 3 - k - 1;
                                csga.ZoneList[idx] = new ActivatorZone();
                                csga.ZoneList[idx].Caption = trickHolder.activatorZones[k].Caption;
                                csga.ZoneList[idx].Penalty = trickHolder.activatorZones[k].Penalty;
                                csga.ZoneList[idx].Length = GameManager.Get.trickSetup.TrickZonePecent[idx]*100f;
                                totalLength +=  csga.ZoneList[idx].Length;
                            }
                        }
                    }
                    if (i == 0)
                    {
                        // Uses TrickDistance, or 6 without a holder, divided by both scale
                        // corrections.
                        UniversalTrickList[i, j].transform.localPosition = new Vector3((trickHolder != null ? trickHolder.TrickDistance : 6f) / _correctScale / _correctStartScale, 0, (1 - j) * LevelResourceManager.PlayerParams.StrafeDelta);
                        UniversalTrickList[i, j].transform.localEulerAngles = new Vector3(0, 0, 0);
                    }
                    else
                    {
                        UniversalTrickList[i, j].transform.localPosition = new Vector3(-(trickHolder != null ? trickHolder.TrickDistance : 6f) / _correctScale / _correctStartScale, 0, (1 - j) * LevelResourceManager.PlayerParams.StrafeDelta);
                        UniversalTrickList[i, j].transform.localEulerAngles = new Vector3(0, 180, 0);
                    }   
                    LevelResourcePool.ActivateMessage(UniversalTrickList[i, j].gameObject.GetComponent<CinematicManager>().gameObject);
                }
            }
        }
    }

    private PrefabData GetPrefabData()
    {
        return _prefabData[_prefabDataIndex];
    }

    private void Update()
    {
        if (_player == null || UniversalTrickList == null) return;

        // The rage and eagle suppression applies only to prefab indexes 1 to 3, not to the
        // universal trick.
        if (_prefabDataIndex > 0)
        {
            if (player.PlayerLevelInfo.Get.IsRageActive || _playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
            {
                // -2 marks the disabled state so DisableTrick runs once per rage or eagle period;
                // the next exact 0 or 180 facing after the period ends restores a side through ChangeSide.
                if (_currentSide != -2)
                {
                    DisableTrick();
                }
                return;
            }
        }

        // Difference of rounded yaw angles, each wrapped to 0-359; only exactly 0 or 180 switches
        // sides, so any other angle (for example 90 while turning) leaves the current side
        // unchanged.
        int score = Mathf.Abs(Mathf.RoundToInt(_player.transform.eulerAngles.y) % 360 - Mathf.RoundToInt(transform.parent.eulerAngles.y) % 360);

        if (score == 0)
        {
            if (_currentSide != FRONT_SIDE)
            {
                _currentSide = FRONT_SIDE;
                ChangeSide();
            }
        }
        else if (score == 180)
        {
            if (_currentSide != BACK_SIDE)
            {
                _currentSide = BACK_SIDE;
                ChangeSide();
            }
        }
    }

    /// <summary>
    /// Hides only instances whose CinematicManager has not started, so a cinematic already in
    /// progress stays visible. Instances without a CinematicManager are left as they are.
    /// </summary>
    private void DisableTrick()
    {
        _currentSide = -2;

        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (UniversalTrickList[i, j] != null)
                {
                    var cm = UniversalTrickList[i, j].GetComponent<CinematicManager>();
                    if (cm != null && !cm.isStarted)
                    {
                        UniversalTrickList[i, j].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Activates every instance on _currentSide and deactivates the other side. It is called only
    /// after _currentSide is set to 0 or 1.
    /// </summary>
    private void ChangeSide()
    {
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (UniversalTrickList[i, j] != null)
                {
                    if (i == _currentSide)
                    {
                        UniversalTrickList[i, j].SetActive(true);
                    }
                    else
                    {
                        UniversalTrickList[i, j].SetActive(false);
                    }
                }
            }
        }
    }
}
