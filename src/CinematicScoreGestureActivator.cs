/*
 * Drives a scored trick inside a cinematic trigger zone, in which the player picks an ability by
 * gesture or QTE buttons and earns a score that depends on where in the zone the trick fires.
 * Entering the collider records the speed, builds the gesture-to-ability map and either starts a
 * recognizer or, in rage or Eagle mode, fires the first ability at once and kills the cinematic's
 * enemies. A recognized ability raises PLAYER_USED_ABILITY, and OnEvent turns that event into a
 * score value and a trick name for TrickActivate. Update slows time zone by zone until the trick
 * fires, and CheckScore converts the player's distance into a zone and a penalized score. Exit
 * either plays the matching emitter or reports a failure. Pool activation resets the per-run flags
 * and re-runs Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using behaviors;
using player;
using evbenia;
using evbenia.network;
using evbenia.plugins;
using player.abilities;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A contiguous slice of the trigger box; Start lays the slices end to end, so each slice's
/// BorderMin is the sum of the Lengths before it.
/// </summary>
[Serializable()]
public class ActivatorZone
{
    public float Length; // Значение от 0 до 1 
    [HideInInspector]
    public float BorderMin;
    [HideInInspector]
    public float BorderMax;
    /// <summary>
    /// Fraction of Score that is lost in this zone: a Score of 100 with a Penalty of 0.25 awards 75
    /// and reports 25 as the penalty.
    /// </summary>
    public float Penalty;
    /// <summary>
    /// Text pattern passed to FullTokenize, which can fill in %score% and, only when the penalty is
    /// positive, %trick_penalty%.
    /// </summary>
    public string Caption;
}

public class CinematicScoreGestureActivator : CinematicGestureActivator
{
    /// <summary>
    /// Zone order matters: index 0, 1 and 2 select the sounds, the trail texture, the flame, the
    /// score colour and the time-scale entries, and CheckScore falls back to the last zone's
    /// penalty.
    /// </summary>
    public ActivatorZone[] ZoneList;

    public GameObject FloorPlane;
    public GameObject BackgroundPlane;
    public GameObject TrickPlane;
    public string FailCaption;
    /// <summary>
    /// Indexed by the zone chosen in ProcessScore; on a successful exit only that emitter is
    /// activated and its "explosion" child is restarted.
    /// </summary>
    public GameObject[] ActivateEmitter = null;
    public GameObject DeactivateEmitter = null;
    /// <summary>
    /// Indexed by _lastZoneId, and always by 0 for elite-enemy cinematics.
    /// </summary>
    public Color[] scoreTextColor;

    private BoxCollider boxCollider;
    private bool isTrickActivated = false;
    /// <summary>
    /// Static, so the value is shared by every activator: PlayerEnter sets it to true and clears it
    /// in rage or Eagle mode, and TrickActivate passes it to ApplyTrick and uses it to decide
    /// whether to restore time and set the run-out speed.
    /// </summary>
    public static bool isNeedRunToEndCollider = true;

    public bool isTrickEnable;
	
	public bool isEliteEnemyCinematic;

    public int TutorialForceAbilityId;
    public TutorialGesture tutorialGesture;

    /// <summary>
    /// Static and loaded once on the first Start, then shared by all instances.
    /// </summary>
    private static Texture2D EnableTrickTex;
    private static Texture2D DisableTrickTex;

    private GameObject player;
    public int Score;
	private int _emitterId;
    /// <summary>
    /// Local x reference from which the player's travelled distance is measured, set at the end of
    /// Enter.
    /// </summary>
    private float _startPlayerXPosition;
    public bool isPlayerInside = false;
    PlayerTrickFlame playerTrickFlame;

    /// <summary>
    /// Built on each entry; when two abilities share a gesture code, the first one listed keeps it.
    /// </summary>
    Dictionary<string, int> _gestureNameToAbiltyId = new Dictionary<string, int>();
    /// <summary>
    /// Last zone shown by the flame; -1 after pool activation so the first frame inside always
    /// shows a flame.
    /// </summary>
    private int _lastZoneId;

    private static GameManager _gameManager = null;
    private static GestureRecognizer _gestureRecognizer;
    private static QTEButtonRecognizer _qteButtonRecognizer;
    private static CameraController _cameraController;

    private float _savedDestinationSpeed;
    /// <summary>
    /// Seconds left before Enter is accepted again; Exit sets it to 1 and Update counts it down.
    /// </summary>
    private float timeOut = 0;
    private RunModeScreen _runModeScreen;
	private CinematicTrack _cinematicTrack;
    private List<AbilityData> _abilitiesForUse;
    private Action<EngineEvent, EventData> _onEventDelegate;
    /// <summary>
    /// Holds Combat or QTE ability ids, while _lastTrickAbilityId holds every other type and is
    /// reported to the missions by ProcessScore.
    /// </summary>
    public int LastCombatAbilityId = -1;
    private int _lastTrickAbilityId = -1;
    private int _abilityId;
    /// <summary>
    /// False for the Eagle model, which disables the zone slow-down and the restore of speed in
    /// TrickActivate.
    /// </summary>
    bool _isNeedTimeScaleReduce = true;

    // flag for show ability if > 0
    public int ReadyForAbilityShow = 5;

    private bool isScoreAddToTotal;
	private bool isCompleteTrick;
    /// <summary>
    /// Guards every score award so that CheckScore, ProcessScore and the kill-all branch of
    /// CheckTotalScore add the score at most once per pool cycle.
    /// </summary>
    private bool isScoreDone;

    /// <summary>
    /// The static managers and textures are fetched only while still null, but the zone borders,
    /// collider, track, elite flag and player check are redone on every call, which is why ReStart
    /// and OnPoolActivate call this again.
    /// </summary>
    protected override void Start()
    {
        if (_gameManager == null)
        {
            _gameManager = GameManager.Get;
            _gestureRecognizer = _gameManager.GetComponent<GestureRecognizer>();
            _qteButtonRecognizer = _gameManager.GetComponent<QTEButtonRecognizer>();
        }

        if (_cameraController == null)
        {
            _cameraController = CameraController.Get;
        }


        if (EnableTrickTex == null)
        {
            EnableTrickTex = (Texture2D)Resources.Load("Locations/Items/Active/CinematicScenes/Tricks/Texures/UpTrickTexture");
        }
        if (DisableTrickTex == null)
        {
            DisableTrickTex = (Texture2D)Resources.Load("Locations/Items/Active/CinematicScenes/Tricks/Texures/UpTrickDisableTexture");
        }

        base.Start();

        // Borders restart from 0 on each call, so repeated Starts do not add up: Lengths 0.5, 0.3
        // and 0.2 give the ranges [0, 0.5), [0.5, 0.8) and [0.8, 1.0).
        float tmpProcessedSum = 0;
        for (int i = 0; i < ZoneList.Length; i++)
        {
            ZoneList[i].BorderMin = tmpProcessedSum;
            tmpProcessedSum += ZoneList[i].Length;
            ZoneList[i].BorderMax = tmpProcessedSum;
        }
        boxCollider = GetComponent<BoxCollider>();
        _runModeScreen = ScreenManager.Get.runModeScreen;
		// Expects a sibling named "UniversalTrick" with a CinematicTrack, and MazeObjTracker on
		// the grandparent.
		_cinematicTrack = transform.parent.FindChild("UniversalTrick").GetComponent<CinematicTrack>();
        isTrickAlreadyFailed = false;

        // Runs asynchronously, so the trick textures and collider state are only set once a player
        // exists.
        StartCoroutine(checkPlayer());

        _onEventDelegate = OnEvent;

		var scriptMOBTracker = transform.parent.parent.GetComponent<MazeObjTracker>();
		
		isEliteEnemyCinematic = scriptMOBTracker.MObj.enemyType == EnemyMapData.EnemyType.ELITE;

        // Restarts the five-frame countdown that Update decrements.
        ReadyForAbilityShow = 5;
    }

    public void ReStart()
    {
        Start();
    }

    /// <summary>
    /// Polls once per frame until PlayerMotor.Get returns a player, then enables the floor and
    /// collider only if the player owns the trick for this cinematic; otherwise the collider is
    /// disabled and Enter is never triggered.
    /// </summary>
    private IEnumerator checkPlayer()
    {
        while (player == null)
        {
            player = PlayerMotor.Get;
            yield return null;
        }

        var ptm = player.GetComponent<PlayerTrickManager>();

        if (ptm != null && ptm.IsTrickPresent(cinematicManager.CinematicName))
        {
            isTrickEnable = true;
            if (EnableTrickTex != null) BackgroundPlane.renderer.material.mainTexture = EnableTrickTex;
            FloorPlane.renderer.enabled = true;
            boxCollider.enabled = true;
        }
        else
        {
            isTrickEnable = false;
			
            if (DisableTrickTex != null) BackgroundPlane.renderer.material.mainTexture = DisableTrickTex;
            FloorPlane.renderer.enabled = false;
            boxCollider.enabled = false;
        }

        TrickPlane.renderer.material.mainTexture = ptm.GetTrickTexture(cinematicManager.CinematicName, isTrickEnable);
    }

    /// <summary>
    /// Maps the travelled distance to an inverted integer percent: with a box width of 10, a
    /// distance of 2.5 gives |1 - 0.25| * 100 = 75, so the entry edge gives 100 and the far edge
    /// gives 0.
    /// </summary>
    public int GetPercentZone(float iDist) // Под дистанцией подразумевается отдалённость игрока 
    {
        return (int)(Mathf.Abs(1f - iDist / boxCollider.size.x) * 100);
    }

    /// <summary>
    /// Returns the first zone whose half-open range [BorderMin, BorderMax) holds the percent.
    /// </summary>
    public int GetZoneNumByPercent(int percent)
    {
        for (int i = 0; i < ZoneList.Length; i++)
        {
            if (percent >= ZoneList[i].BorderMin && percent < ZoneList[i].BorderMax)
            {
                return i;
            }
        }
        // Out-of-range values fall back to zone 0 here, whereas CheckScore treats an unmatched
        // percent as the no-zone case.
        return 0;
    }

    /// <summary>
    /// Returns 1 at BorderMin and 0 at BorderMax: with borders 20 and 50, a percent of 35 gives 1 -
    /// 15/30 = 0.5. Because the percent falls as the player advances, progress rises from 0 to 1
    /// while crossing a zone.
    /// </summary>
    public float GetProgressInZone(int percent, int iZone) // Под процентом подразумевается процент покрытой нами дистанции
    {
        var prog = 1f - (percent - ZoneList[iZone].BorderMin) / (ZoneList[iZone].BorderMax - ZoneList[iZone].BorderMin);
        return prog;
    }

    private void ShowScoreText(string score)
    {
        Vector3 pos = CameraController.Get.camera.WorldToScreenPoint(player.transform.position + new Vector3(0, 0.5f, 0));
		
		// Rage and Eagle mode always use the zone-2 colour, and this also overwrites _lastZoneId,
		// which Update uses to detect zone changes.
		if (global::player.PlayerLevelInfo.Get.IsRageActive || playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
		_lastZoneId = 2;
		
		var currentTextColor = isEliteEnemyCinematic ? scoreTextColor[0] : scoreTextColor[_lastZoneId];
        ScreenManager.Get.runModeScreen.ShowScoreText(score, pos, currentTextColor);
    }

    /// <summary>
    /// Chooses the scoring zone in priority order: elite or kill-all mode forces zone 0, rage or
    /// Eagle mode forces zone 2, and otherwise the percent picks the zone.
    /// </summary>
    private void CheckScore(float iDist)
    {
        if (!isTrickEnable || isScoreDone) return;

        int percent = GetPercentZone(iDist); // Ищем зону к которой приблилились
        if (isEliteEnemyCinematic || playerMotor.isKillAllMode)
        {
            ProcessScore(0);
            return;
        }
        else if (global::player.PlayerLevelInfo.Get.IsRageActive || playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
        {
            ProcessScore(2);
            return;
        }

        for (int i = 0; i < ZoneList.Length; i++)
        {
            if (percent >= ZoneList[i].BorderMin && percent < ZoneList[i].BorderMax)
            {
                ProcessScore(i);
                return;
            }
        }
        // Reached only when the percent matches no zone: the score is taken with the last zone's
        // penalty, and the caption is shown without tokenizing.
        isScoreDone = true;
        // No zone
        int penalizedScore = (int)((1f - ZoneList[ZoneList.Length - 1].Penalty) * Score);

        var playerLevelInfo = global::player.PlayerLevelInfo.Get;
        playerLevelInfo.AddScoreBySource(penalizedScore, PlayerLevelInfo.ScoreSource.TRICK);

        if (ScreenManager.Get.isRunMode && penalizedScore > 0)
        {
            _runModeScreen.UpdateScore(playerLevelInfo.currentScore);
            _runModeScreen.ShowTrickText(ZoneList[ZoneList.Length - 1].Caption, 0, 1, 0.5f);
            AudioManager.Play("CameraShuffle");
        }
    }

    /// <summary>
    /// Awards the penalized score once, reports the trick ability and the 1-based zone to the
    /// missions, and stores the zone as the emitter index that Exit later uses.
    /// </summary>
    private void ProcessScore(int zone)
    {
        if (isScoreDone)
        {
            return;
        }
        isScoreDone = true;
        MissionsManager.instance.AbilityUsed(_lastTrickAbilityId, zone + 1);
		_emitterId = zone;
        PlayerAnimation playerAnimation = player.GetComponent<PlayerAnimation>();
        playerAnimation.SwitchTrailTexture(zone);

        // Elite-enemy cinematics ignore zone penalties and award the whole Score.
        int penalizedScore = isEliteEnemyCinematic ? Score : (int)((1f - ZoneList[zone].Penalty) * Score);
		
        int resultingPenalty = Score - penalizedScore;

        List<Pair<string, string>> items = new List<Pair<string, string>>();
        // The penalty token is added only when something was actually deducted, so the captions
        // can leave it out.
        if (resultingPenalty > 0)
            items.Add(new Pair<string, string>("%trick_penalty%", resultingPenalty.ToString()));
        items.Add(new Pair<string, string>("%score%", penalizedScore.ToString()));

        var playerLevelInfo = global::player.PlayerLevelInfo.Get;
        playerLevelInfo.AddScoreBySource(penalizedScore, PlayerLevelInfo.ScoreSource.TRICK);

        if (ScreenManager.Get.isRunMode && penalizedScore > 0)
        {
            _runModeScreen.UpdateScore(playerLevelInfo.currentScore);
            if(!isEliteEnemyCinematic) _runModeScreen.ShowTrickText(TextPatternStorage.Get.FullTokenize(ZoneList[zone].Caption, items), zone, 1, 0.3f);
            AudioManager.Play("CameraShuffle");

            // Only zones 0 to 2 have a cameraman voice line; other zone indices play only the
            // shuffle sound.
            switch (zone)
            {
                case 0:
                    AudioManager.Play("CameraMan_Trick_good");
                    break;
                case 1:
                    AudioManager.Play("CameraMan_Trick_perfect");
                    break;
                case 2:
                    AudioManager.Play("CameraMan_Trick_excellent");
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the time scale a fixed fraction of the remaining gap each frame: with a target of 0.2
    /// and a fraction of 0.5 it goes from 1 to 0.6, then 0.4, then 0.3, and stops once within 0.01.
    /// </summary>
    private IEnumerator ReduceTimeScale(float iTargetTimeScale, float iReduceTime)
    {
        while (Mathf.Abs(Time.timeScale - iTargetTimeScale) > 0.01f)
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, iTargetTimeScale, iReduceTime);
            yield return null;
        }
    }

    /// <summary>
    /// QTE-button counterpart of GestureRecognized, used on Android TV, which receives the ability
    /// id directly.
    /// </summary>
    private void OnQTEComplete(int ablilityId)
    {
        _runModeScreen.HideAbilities();
        // The listener is registered before the ability is used, so a PLAYER_USED_ABILITY event
        // fired by that call reaches OnEvent; it is removed again if the use fails, so a later
        // unrelated event is not picked up.
        EventManager.Get.AddListener(EngineEvent.PLAYER_USED_ABILITY, _onEventDelegate);
        isCompleteTrick = PlayerAbilities.Get.UseAbilityById(ablilityId);
		if(!isCompleteTrick)
		{
			EventManager.Get.RemoveListener(EngineEvent.PLAYER_USED_ABILITY, _onEventDelegate);
		}

        if (tutorialGesture != null)
        {
            tutorialGesture.SetCompleteForRecognize(true);
        }
    }

    /// <summary>
    /// Null means nothing was recognized, which schedules a failure; a name with no mapped ability
    /// still activates the trick, keeping the current cinematic name, and marks it complete.
    /// </summary>
    private void GestureRecognized(string gestureName)
    {
        _runModeScreen.HideAbilities();
        if (gestureName != null)
        {
            if (_gestureNameToAbiltyId.ContainsKey(gestureName))
            {
                _abilityId = _gestureNameToAbiltyId[gestureName];
                EventManager.Get.AddListener(EngineEvent.PLAYER_USED_ABILITY, _onEventDelegate);
                isCompleteTrick = PlayerAbilities.Get.UseAbilityById(_abilityId);
				if(!isCompleteTrick)
				{
					EventManager.Get.RemoveListener(EngineEvent.PLAYER_USED_ABILITY, _onEventDelegate);
				}
            }
            else
            {
                TrickActivate(null);
                isCompleteTrick = true;
            }

            if (tutorialGesture != null)
            {
                tutorialGesture.SetCompleteForRecognize(true);
            }
        }
        else StartCoroutine(TrickFail());
    }

    /// <summary>
    /// One-shot handler: it removes itself first, then sets Score from the "SCORE" skill (0 if
    /// absent) before TrickActivate, because CheckScore inside TrickActivate reads that Score.
    /// </summary>
    public void OnEvent(EngineEvent eventType, EventData eventData)
    {
        if (eventType == EngineEvent.PLAYER_USED_ABILITY)
        {
            EventManager.Get.RemoveListener(EngineEvent.PLAYER_USED_ABILITY, _onEventDelegate);
            var useAbilityEventResult = (UseAbilityEventResult)eventData;
            var ability = (AbilityData)useAbilityEventResult.Data;
            playerAnimation.AbilityFxId = ability.EffectId;
            playerAnimation.AbilityFxSlots = ability.Slots;

            var enemyAI = transform.parent.parent.GetComponent<BaseEnemyAI>();
            if (enemyAI != null)
            {
                enemyAI.killedByRageAbilityId = ability.Id;
            }

            // Splits the id by type: combat and QTE abilities are kept for outside readers, and
            // any other type becomes the trick id reported by ProcessScore.
            if (ability.Type == AbilityStorage.AbilityType.Combat || ability.Type == AbilityStorage.AbilityType.QTE)
            {
                LastCombatAbilityId = ability.Id;
            }
            else
            {
                _lastTrickAbilityId = ability.Id;
            }

            var skillsResult = useAbilityEventResult.bonusResult.getTotalSkills();
            if (skillsResult.ContainsKey("SCORE"))
            {
                Score = skillsResult["SCORE"].Value;
            }
            else
            {
                Score = 0;
            }

            // The trick's code becomes the new cinematic name, and CheckForKillEnemy may still
            // switch it to its "ND" variant.
            var trickId = ability.TrickId;
            var tricksData = TricksStorage.Get.GetTrickById(trickId);
            var trickName = tricksData.code;
            TrickActivate(trickName);

            // The usage phrase is shown only for abilities whose super type is not PLAYER.
            if (ability.AbilityType != AbilityStorage.SuperType.PLAYER)
            {
                var screenManager = ScreenManager.Get;
                screenManager.runModeScreen.ShowAbilityText(LocalizationStorage.text(ability.UsePhrase), ability.UsePhraseColor, 1, 0.3f);
            }
        }
    }

    /// <summary>
    /// Called from Enter after base.Enter. The speed is saved here so that Exit can restore it.
    /// </summary>
    private void PlayerEnter()
    {
        isNeedRunToEndCollider = true;
        isPlayerInside = true;
        playerTrickFlame = player.GetComponentInChildren<PlayerTrickFlame>();

        _savedDestinationSpeed = playerMotor.GetSpeed();
        playerMotor.SaveLastSpeed(_savedDestinationSpeed);

        // Runs even when disabled in Eagle mode, so Eagle passes always resolve automatically.
        if (!_disabled || playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
        {
            if (!global::player.PlayerLevelInfo.Get.IsRageActive && playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle)
            {
                _cameraController.playAnimation(CameraAnimations.PrepareTrick, 0);
            }

            _gestureNameToAbiltyId.Clear();
            var gestureNames = new List<string>();
            for (int i = 0; i < _abilitiesForUse.Count; ++i)
            {
                string gestureName = _abilitiesForUse[i].Gesture.Code;
                if (_gestureNameToAbiltyId.ContainsKey(gestureName))
                {
                    continue;
                }
                _gestureNameToAbiltyId.Add(gestureName, _abilitiesForUse[i].Id);
                gestureNames.Add(gestureName);
            }

            // In rage or Eagle mode nothing waits for input: the first listed gesture fires at
            // once, run-to-end is turned off, and the cinematic's enemies are killed directly.
            if (global::player.PlayerLevelInfo.Get.IsRageActive || playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
            {
                isNeedRunToEndCollider = false;
                var playerRage = global::player.PlayerLevelInfo.Get.currentRage;
                var maxPlayerRage = global::player.PlayerLevelInfo.Get.MaxRage;
                if (gestureNames.Count > 0)
                {
                    GestureRecognized(gestureNames[0]);
                }
                else
                {
                    _abilityId = 0;
                }
                var ability = AbilityStorage.Get.GetAbility(_abilityId);
                for (int i = 0; i < cinematicManager.AnimationObjectList.Length; i++)
                {
                    if (cinematicManager.AnimationObjectList[i].go == null) continue;
                    // Skips empty slots and the "[PC]" entry, so only enemy objects with
                    // BaseEnemyAI are killed.
                    if (cinematicManager.AnimationObjectList[i].Name == "[PC]") continue;

                    var eai = cinematicManager.AnimationObjectList[i].go.GetComponent<BaseEnemyAI>();
                    if (eai == null) continue;

                    var par = new CinematicCallbackParams();
                    par.Params = new string[1];
                    // "true" is passed only when the chosen ability needs rage and the player's
                    // rage is full at entry.
                    if (ability != null && ability.NeedRage > 0 && playerRage >= maxPlayerRage)
                    {
                        par.Params[0] = "true";
                    }
                    else
                    {
                        par.Params[0] = "false";
                    }
                    var scr = cinematicManager.AnimationObjectList[i].go.GetComponent<MazeObjTracker>();
                    if (scr != null)
                    {
                        // Tracked enemies on an elite cinematic that are not bosses are always
                        // killed; other tracked enemies only with the "true" flag; untracked ones
                        // always.
                        if (isEliteEnemyCinematic && !scr.MObj.isBoss)
                        {
                            eai.OnMOBKill(par);
                        }
                        else
                        {
                            if (par.Params[0] == "true")
                                eai.OnMOBKill(par);
                        }
                    }
                    else
                    {
                        eai.OnMOBKill(par);
                    }
                }
            }
            else
            {
                // Android TV uses QTE buttons over the full ability list, while other devices
                // recognize gestures by their deduplicated names.
                if (!DeviceInfo.Get.IsAndroidTV)
                    _gestureRecognizer.StartRecognize(gestureNames, GestureRecognized);
                else
                    _qteButtonRecognizer.StartRecognize(_abilitiesForUse, OnQTEComplete);
            }
        }
		// The track update starts on every entry, even when disabled, and PlayerExit stops it.
		_cinematicTrack.StartUpdate();
    }

    private void PlayerExit()
    {
        isPlayerInside = false;
        if (playerTrickFlame != null)
        {
            playerTrickFlame.HideFlame();
        }

        _runModeScreen.HideAbilities();
		_cinematicTrack.StopUpdate();
    }

    /// <summary>
    /// Refuses entry while the trick is not owned, during the one-second timeout after Exit, or
    /// when the hierarchy above is missing. It then builds the usable ability list before
    /// base.Enter and PlayerEnter run.
    /// </summary>
    override protected void Enter()
    {
        if (!isTrickEnable || timeOut > 0 || transform == null || transform.parent == null || transform.parent.parent == null) return;

        var scriptMOBTracker = transform.parent.parent.GetComponent<MazeObjTracker>();
        if (scriptMOBTracker == null || scriptMOBTracker.MObj == null)
            return;

        var abilityIds = new List<int>(scriptMOBTracker.MObj.AbilityIds);

        // A positive tutorial id filters the list down to that ability; the index steps back after
        // each removal so the next element is not skipped.
        if (TutorialForceAbilityId > 0)
        {
            for (int i = 0; i < abilityIds.Count; i++)
            {
                if (abilityIds[i] != TutorialForceAbilityId)
                {
                    abilityIds.RemoveAt(i);
                    i--;
                }
            }
            if (tutorialGesture != null)
            {
                tutorialGesture.SetCompleteForRecognize(false);
            }
        }

        _abilitiesForUse = PlayerAbilities.GetAbilitiesForUseByIds(abilityIds, false);

        // Disabled means no zone slow-down, no trick failure and no run-out speed; rage also
        // counts as disabled, though PlayerEnter still auto-fires in rage.
        _disabled = _abilitiesForUse.Count == 0 || global::player.PlayerLevelInfo.Get.IsRageActive;

        _isNeedTimeScaleReduce = playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle;

        base.Enter();
        PlayerEnter();

        // Reference x: the object's own position passed through InverseTransformDirection, plus
        // the box center and half the box width.
        _startPlayerXPosition = transform.InverseTransformDirection(transform.position).x + boxCollider.center.x + boxCollider.size.x * 0.5f;
    }

    /// <summary>
    /// Restores the saved speed, makes one last forced recognition if no trick has fired yet, then
    /// either reports failure or plays the success effects.
    /// </summary>
    override protected void Exit()
    {
        if (!isTrickEnable) return;
        playerMotor.destinationSpeed = _savedDestinationSpeed;
        playerMotor.SaveLastSpeed(0);
        if (!isTrickActivated)
        {
            _gestureRecognizer.Recognize(true);
        }

        //3) ON TRICK RECOGNIZE
        if (isTrickActivated && !global::player.PlayerLevelInfo.Get.IsRageActive && playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle)
        {
            // After a recognized trick outside rage and Eagle mode, the current speed is set to
            // -8.
            playerMotor.currentSpeed = -8;
        }

        base.Exit();

        // Blocks re-entry into Enter for one second of scaled time.
        timeOut = 1f;

        PlayerExit();
        // Failure needs both no activation and an enabled activator; it resets the time scale to
        // normal and stops the gesture recognizer.
        if (!isTrickActivated && !_disabled)
        {
            StartCoroutine(TrickFail());
            Time.timeScale = 1f;
            _gestureRecognizer.StopRecognize();
        }
        else
        {
            if (ActivateEmitter != null)
            {
                // _emitterId stays at its last value when no score was processed, and the Length
                // check keeps it within the emitter array.
                if (ActivateEmitter.Length > _emitterId)
                    if (ActivateEmitter[_emitterId] != null)
                    {
                        GameObject targetEmitterObj = ActivateEmitter[_emitterId];
                        targetEmitterObj.SetActive(true);

                        GameObject currentPS = targetEmitterObj.transform.FindChild("explosion").gameObject;
                        currentPS.particleSystem.Stop();
                        currentPS.particleSystem.Play();
                    }
            }
            if (BackgroundPlane != null)
                BackgroundPlane.SetActive(false);
            if (DeactivateEmitter != null)
                DeactivateEmitter.SetActive(false);
        }
        // Cleared last, because the branches above read it.
        isTrickActivated = false;
    }

    /// <summary>
    /// Resets the per-run state for a reused instance before Start re-derives the borders and
    /// restarts the player check.
    /// </summary>
    public override void OnPoolActivate()
    {
        base.OnPoolActivate();
        isScoreDone = false;
        LastCombatAbilityId = -1;
        _lastTrickAbilityId = -1;
        isPlayerInside = false;
        isTrickActivated = false;
        _isNeedTimeScaleReduce = true;
        _lastZoneId = -1;
        timeOut = 0;
		isCompleteTrick = false;
        Start();
        isScoreAddToTotal = false;
    }

    /// <summary>
    /// Emitters activated on success are switched off again so that a reused instance starts with
    /// none showing.
    /// </summary>
    public override void OnPoolDeactivate()
    {
        _abilitiesForUse = null;
        for (int i = 0; i < ActivateEmitter.Length; i++)
        {
            ActivateEmitter[i].SetActive(false);
        }
    }

    /// <summary>
    /// When the enemy cannot be killed, switches to "&lt;name&gt;ND" only if AnimationManager lists
    /// "Cinematic.&lt;name&gt;ND"; otherwise the name is left unchanged.
    /// </summary>
    private void CheckForKillEnemy()
    {
        var enemyAI = transform.parent.parent.GetComponent<BaseEnemyAI>();

        if (enemyAI == null) return;

        if (!enemyAI.CanPlayerKillMOB())
        {
            string killName = cinematicManager.CinematicName + "ND";
            string fullKillName = "Cinematic." + killName;

            for (int i = 0; i < AnimationManager.instance.cinematicNames.Length; i++)
            {
                if (AnimationManager.instance.cinematicNames[i] == fullKillName)
                {
                    cinematicManager.CinematicName = killName;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Ignored once the trick has failed. Scoring uses the clamped distance at the moment of
    /// activation, so the zone is fixed by where the player stands when the ability fires.
    /// </summary>
    public void TrickActivate(string trickName)
    {
        if (isTrickAlreadyFailed) return;

        if (trickName != null)
        {
            cinematicManager.CinematicName = trickName;
            CheckForKillEnemy();
        }

        ApplyTrick(isNeedRunToEndCollider);
        isTrickActivated = true;

        Vector3 startPlayerPosOnTrack = transform.InverseTransformDirection(playerMotor.transform.position);
        float tmpDistance = Mathf.Clamp(Mathf.Abs(startPlayerPosOnTrack.x - _startPlayerXPosition), 0, boxCollider.size.x);
        CheckScore(tmpDistance);

        // if enemy near - don't show the ability 
        CheckForFarEnemies.TimeOutToShowAbility = 1;

        // The time scale is restored and the run-out speed set only when running to the end
        // collider, outside Eagle mode, with abilities available.
        if (isNeedRunToEndCollider && _isNeedTimeScaleReduce && !_disabled)
        {
            Time.timeScale = 1.0f;
            playerMotor.destinationSpeed = -17f;
        }
    }

    /// <summary>
    /// Waits one frame before failing, so a success reported in the same frame (isCompleteTrick)
    /// cancels the failure; isTrickAlreadyFailed makes it run only once.
    /// </summary>
    private IEnumerator TrickFail()
    {
         yield return null;
		
		if(isTrickAlreadyFailed || isCompleteTrick)
			yield break;

        isTrickAlreadyFailed = true;

        if (tutorialGesture != null)
        {
            tutorialGesture.SetCompleteForRecognize(false);
        }

        if (ScreenManager.Get.isRunMode)
        {
            // Elite cinematics show the failure caption only when abilities were available.
            if(!isEliteEnemyCinematic || (isEliteEnemyCinematic && !_disabled))
            {
                _runModeScreen.ShowTrickText(FailCaption, 3, 1f, 0.5f);
                AudioManager.Play("CameraShuffle");
            }
        }
    }

    /// <summary>
    /// Every move is accepted without any checks.
    /// </summary>
    public override bool ApllyMove(float swipeX, float swipeY, int iTapCount)
    {
        return true;
    }

    /// <summary>
    /// Once per pool cycle, when the player comes within a Manhattan x/z distance of
    /// RADIUS_TOTAL_SCORE, adds the best score any usable ability could earn to the level totals.
    /// </summary>
    private void CheckTotalScore()
    {
        if (isScoreAddToTotal || PlayerMotor.Get == null)
        {
            return;
        }
        float xDist = Mathf.Abs(transform.position.x - PlayerMotor.Get.transform.position.x);
        float zDist = Mathf.Abs(transform.position.z - PlayerMotor.Get.transform.position.z);
        if (xDist + zDist <= LevelState.RADIUS_TOTAL_SCORE)
        {
            // Set before the tracker check, so a missing tracker skips the total for the whole
            // cycle.
            isScoreAddToTotal = true;
            var scriptMOBTracker = transform.parent.parent.GetComponent<MazeObjTracker>();

            if (scriptMOBTracker == null || scriptMOBTracker.MObj == null)
                return;

            var abilityIds = new List<int>(scriptMOBTracker.MObj.AbilityIds);
            var abilities = PlayerAbilities.GetAbilitiesForUseByIds(abilityIds, false);
            int maxPossibleTrickScore = 0;
            if (abilities != null && abilities.Count > 0)
            {
                for (int i = 0; i < abilities.Count; i++)
                {
                    AbilityData ability = abilities[i];
                    BonusData bonusData = BonusesStorage.Get.getBonus(ability.BonusId);
                    maxPossibleTrickScore = Mathf.Max(maxPossibleTrickScore, BonusesStorage.Get.CalcScoreInBonus(bonusData));
                }
            }

            global::player.PlayerLevelInfo.Get.AddTotalScoreBySource(maxPossibleTrickScore, PlayerLevelInfo.ScoreSource.TRICK);
            LevelState.Get.TotalScore += maxPossibleTrickScore;

			// In kill-all mode that best score is also awarded as real score, and isScoreDone
			// stops CheckScore and ProcessScore from adding it again.
			if (PlayerMotor.Get != null && PlayerMotor.Get.GetComponent<PlayerMotor>().isKillAllMode && !isScoreDone) {
				global::player.PlayerLevelInfo.Get.AddScoreBySource (maxPossibleTrickScore, PlayerLevelInfo.ScoreSource.TRICK);
				isScoreDone = true;
			}
        }
    }

    /// <summary>
    /// CheckTotalScore and the timers run every frame; the zone flame and the slow-down run only
    /// while the player is inside and not in rage or Eagle mode.
    /// </summary>
    void Update()
    {
        CheckTotalScore();

        if (timeOut > 0) timeOut -= Time.deltaTime;

        if (ReadyForAbilityShow > 0) ReadyForAbilityShow--;

        if (isPlayerInside)
        {
            if (!global::player.PlayerLevelInfo.Get.IsRageActive && playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle)
            {
                // Skipped while paused, otherwise the code below would overwrite a time scale of
                // zero.
                if (Time.timeScale == 0f)
                {
                    return;
                }

                if (!_disabled)
                {
                    _cameraController.resetAnimationSpeed(playerMotor.getCurrentSpeedPercentageIncrement(), 58);
                }

                Vector3 playerPosOnTrack = transform.InverseTransformDirection(playerMotor.transform.position);
                float playerDistancePast = Mathf.Clamp(Mathf.Abs(playerPosOnTrack.x - _startPlayerXPosition), 0, boxCollider.size.x);
                int percent = GetPercentZone(playerDistancePast);
                int zoneNum = GetZoneNumByPercent(percent);
                // The flame is updated only when the zone changes.
                if (zoneNum != _lastZoneId)
                {
                    _lastZoneId = zoneNum;
                    playerTrickFlame.ShowFlame(zoneNum);
                }

                // Blends between adjacent TimeScale entries: at progress 0 the target is
                // TimeScale[zone + 1] (or 1 for zone 2), and at progress 1 it is TimeScale[zone].
                if (_isNeedTimeScaleReduce && !isTrickActivated && !_disabled)
                {
                    float progress = GetProgressInZone(percent, zoneNum);
                    float targetTimeScale;
                    if(zoneNum == 2)
                    {
                        targetTimeScale = (1 - progress) + _gameManager.trickSetup.TimeScale[zoneNum] * progress;
                    }
                    else
                    {
                        targetTimeScale = _gameManager.trickSetup.TimeScale[zoneNum + 1] * (1 - progress) + _gameManager.trickSetup.TimeScale[zoneNum] * progress;
                    }

                    Time.timeScale = targetTimeScale;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same clamped distance as Update and TrickActivate.
    /// </summary>
    public float PlayerDistanceOnTrack()
    {
        if (playerMotor != null)
        {
            Vector3 playerPosOnTrack = transform.InverseTransformDirection(playerMotor.transform.position);
            float playerDistancePast = Mathf.Clamp(Mathf.Abs(playerPosOnTrack.x - _startPlayerXPosition), 0, boxCollider.size.x);

            return playerDistancePast;
        }

        // -1 is returned when there is no player motor, since a real distance is never negative.
        return -1.0f;
    }

    #region Behavior implementation

    /// <summary>
    /// Registers with CheckForFarEnemies as an object with abilities.
    /// </summary>
    protected override void FarColliderEnter(CheckForFarEnemies iCheckForFarEnemies)
    {
        base.FarColliderEnter(iCheckForFarEnemies);
        iCheckForFarEnemies.AddObjectWithAbilities(this);
    }

    /// <summary>
    /// Unregisters from the same CheckForFarEnemies when the far collider is left.
    /// </summary>
    protected override void FarColliderExit(CheckForFarEnemies iCheckForFarEnemies)
    {
        base.FarColliderExit(iCheckForFarEnemies);
        iCheckForFarEnemies.RemoveObjectWithAbilities(this);
    }

    #endregion
}
