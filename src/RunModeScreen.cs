/*
 * Runs the in-run HUD. ShowScreen loads the RunHUD object once, when the game is not already in
 * run mode, and hands a new screen to ScreenManager. Initialize then copies that object's widgets
 * into static fields and sets the static Get instance, so gameplay code can reach the HUD through
 * Get. Mana, rage and mission-reset events update the rune stone and mission widgets until
 * Shutdown removes the listeners, destroys the HUD and clears the instance. A before-level
 * cutscene can hide the HUD and player until it ends, and resource pickups fly a pooled sprite
 * from the player to the health bar or rune stone.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

using player;
public class RunModeScreen : BaseScreen
{
    /// <summary>
    /// Set by ShowScreen and read by Initialize and most methods below, so it must be loaded before
    /// Initialize runs; Shutdown destroys it and sets it to null.
    /// </summary>
    public static GameObject runHUD;
    
    public GameObject playerGO;
    
    public GameObject animateDropPrefab;

    /// <summary>
    /// Widget references cached from runHUD by Initialize; every method that uses them depends on
    /// Initialize having run first.
    /// </summary>
    private static RunArrow runArrow;

    private static RunHealthBar  _runHealthBar;
    private static RunScore      _runScore;
    private static RunMissionInfo _missionInfo;
    private static RunRuneStone  _runeStone;
    private static RunAbilities  _runAbilities;
    private static RunAbilitiesQTE  _runAbilitiesQTE;
    private static RunAbilitiesArrowQTE  _runAbilitiesArrowQTE;
    private static RunElementsDrop _runElementsDrop;
    private static RunTrickText  _runTrickText;
    private static RunScoreText  _runScoreText;
    private static RunDamageText _runDamageText;
    private static RunHealingText _runHealingText;
    private static RunButtonQTE _runButtonQTE;

    /// <summary>
    /// Kept in fields so Shutdown removes the same delegate instances that Initialize added.
    /// </summary>
    private System.Action<evbenia.EngineEvent, evbenia.EventData> _onEventManaDelegate;
    private System.Action<evbenia.EngineEvent, evbenia.EventData> _onEventRageDelegate;
    private System.Action<evbenia.EngineEvent, evbenia.EventData> _onEventMissionInfoReset;

    /// <summary>
    /// Whether rage was at maximum on the previous rage event, so the charged message shows only
    /// when rage first reaches the maximum.
    /// </summary>
    private bool gloveIsCharged = false;
    /// <summary>
    /// Icon id from the last completed AnimateResourceCollect call; CancelAnimationDrop reads it to
    /// choose which glow to flash.
    /// </summary>
    private int _dropResourceId;
    
    private static RunModeScreen _instance;
    /// <summary>
    /// Static and shared with the cutscene end callback, which re-enables whatever the list holds
    /// when the cutscene finishes.
    /// </summary>
    private static List<GameObject> _turnOffObjectsForCutScene = new List<GameObject>();
    public static RunModeScreen Get { get { return _instance; } }

    public static void ShowScreen()
    {
        // The isRunMode guard stops a second call from loading a second RunHUD while one is
        // already in use.
        if (!ScreenManager.Get.isRunMode)
        {
            RunModeScreen runModeScreen = new RunModeScreen();
            runHUD = ScreenManager.Get.LoadUI("RunHUD");
            Preloader.Get.SetActivePreloader(false);
            ScreenManager.Get.ShowScreen(runModeScreen);
        }
    }
    
    public override void Initialize()
    {
        // Falls back to the motor's player object when none was assigned.
        if (playerGO == null)
        {
            playerGO = PlayerMotor.Get;
        }

        RSNGUITools.SetActive(runHUD, true);
        // Set before any event listener is added, so handlers and callers going through Get find
        // this instance.
        _instance = this;
        _runHealthBar = runHUD.GetComponent<RunHealthBar>();
        _runeStone = runHUD.GetComponent<RunRuneStone>();
        _missionInfo = runHUD.GetComponent<RunMissionInfo>();
        _runScore = runHUD.GetComponent<RunScore>();
        _runAbilities = runHUD.GetComponent<RunAbilities>();
        _runAbilitiesQTE = runHUD.GetComponent<RunAbilitiesQTE>();
        _runAbilitiesArrowQTE = runHUD.GetComponent<RunAbilitiesArrowQTE>();
        _runElementsDrop = runHUD.GetComponent<RunElementsDrop>();
        _runTrickText = runHUD.GetComponent<RunTrickText>();
        _runScoreText = runHUD.GetComponent<RunScoreText>();
        _runDamageText = runHUD.GetComponent<RunDamageText>();
        _runHealingText = runHUD.GetComponent<RunHealingText>();
        _runButtonQTE = runHUD.GetComponent<RunButtonQTE>();
        // Fills the health bar with the current hit points as soon as its widget is cached, which
        // is why this comes after the lookups above.
        UpdateLifeBar(player.PlayerLevelInfo.Get.HitPoints, player.PlayerLevelInfo.Get.HitPointMax);
        _runAbilities.CacheAbilityClips(AbilityStorage.Get.Abilities);
        _runAbilitiesQTE.CacheAbilityClips(AbilityStorage.Get.Abilities);
        RunSlotButton runSlotButton= runHUD.GetComponent<RunSlotButton> ();
        runSlotButton.UpdateAmount(3);
        runArrow = runHUD.GetComponent<RunArrow>();
        runHUD.GetComponent<RunDebugInfo>().SetVisible(false);
        ScreenManager.Get.damagePlane.gameObject.SetActive(true);
        _onEventManaDelegate = OnManaUpdate;
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.COMMON_GAME_EVENT_MANA_UPDATE, _onEventManaDelegate);
        _onEventRageDelegate = OnRageUpdate;
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.COMMON_GAME_EVENT_RAGE_UPDATE, _onEventRageDelegate);
        _onEventMissionInfoReset = OnResetMissionElement;
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.COMMON_GAME_EVENT_MISSION_INFO_RESET, _onEventMissionInfoReset);

        // Runs after the listeners are in place, and either starts a cutscene or sets the time
        // scale back to 1 straight away.
        СheckNeedsCutScene();

        // The pool gets the rune stone's drop prefab together with the prefab's parent object,
        // which is passed as the container.
        GameObject animationObject = _runeStone.animateDropPrefab;
        GameObject animationContainer = animationObject.transform.parent.gameObject;
        PoolForCollectResource.Get.InitializePool(animationContainer, animationObject);
    }

    private void СheckNeedsCutScene()
    {
        // Play cutscene before level
        GameObject camera = CameraController.Get.gameObject;
        // On cancel only the camera is turned back on; the null check covers a camera object that
        // has since been destroyed.
        System.Action cancelCutScene = delegate()
            {
                    //show again on cancel
                if (camera != null)
                {
                    camera.SetActive(true);
                }
            };
        // Cleared first so objects from an earlier level are not re-enabled; the HUD and the maze
        // player are the objects hidden during the cutscene.
        _turnOffObjectsForCutScene.Clear();
        _turnOffObjectsForCutScene.Add(runHUD);
        _turnOffObjectsForCutScene.Add(MazeGenerator.MazeGen.player);
        System.Action afterEndCutScene =
            delegate()
            {
                    for (int i = 0; i < _turnOffObjectsForCutScene.Count; i++)
                    {
                        _turnOffObjectsForCutScene[i].SetActive(true);
                    }
                    SetupMusic();
                    Time.timeScale = 1;
            };
        // When NeedPlay returns true, the camera and listed objects are hidden now and
        // afterEndCutScene restores the objects later; otherwise setup finishes immediately.
        if (CutScenesManager.Get.NeedPlay(CONDITION_TYPE.BEFORE_LEVEL, afterEndCutScene, cancelCutScene, true))
        {
            if (camera != null)
            {
                camera.SetActive(false);
            }
            for (int i = 0; i < _turnOffObjectsForCutScene.Count; i++)
            {
                _turnOffObjectsForCutScene[i].SetActive(false);
            }
        }
        else
        {
            SetupMusic();
            // Both branches set the time scale to 1, so gameplay runs at normal speed whether or
            // not a cutscene plays.
            Time.timeScale = 1;
        }
    }

    void SetupMusic()
    {
    }

    /// <summary>
    /// Flashes a sprite: alpha starts at 0, rises to 1 over 0.5 s, then falls to 0 over 0.64 s
    /// after a 0.21 s delay, about 1.35 s in all. A null sprite means no matching icon, and nothing
    /// plays.
    /// </summary>
    void ShowEffectCollectRage(UISprite animSprite)
    {
        if (animSprite == null)
            return;

        animSprite.alpha = 0;
        Sequence sq = new Sequence(new SequenceParms().Loops(1, LoopType.Yoyo));
        sq.Append(HOTween.To(animSprite, 0.5f, new TweenParms().Prop("alpha", 1.0f).Ease(EaseType.Linear).AutoKill(true)));
        sq.Append(HOTween.To(animSprite, 0.64f, new TweenParms().Prop("alpha", 0.0f).Delay(0.21f).Ease(EaseType.Linear).AutoKill(true)));
        sq.Play();
    }

    /// <summary>
    /// Returns the last pooled drop to the pool and flashes the glow that matches the last
    /// collected icon: rage and mana use the rune stone glows, health uses the health bar splash.
    /// Any other id gives a null sprite, so no flash is shown.
    /// </summary>
    public void CancelAnimationDrop()
    {
        PoolForCollectResource.Get.ReturnLastElementInPool();
        UISprite animSprite = null;
        if (_dropResourceId == QuestIconStorage.RAGE_ICON)
            animSprite = _runeStone.runeCentral.rageFullGlow;
        else if (_dropResourceId == QuestIconStorage.MANA_ICON)
            animSprite = _runeStone.runeCentral.manaFullGlow;
        else if (_dropResourceId == QuestIconStorage.HEALTH_ICON)
            animSprite = _runHealthBar.healthDropSplash;

        ShowEffectCollectRage(animSprite);
    }
    
    /// <summary>
    /// Takes a pooled drop sprite and animates it from beside the player to the health bar (health
    /// icon) or to the rune stone (any other icon), then records the icon id for
    /// CancelAnimationDrop.
    /// </summary>
    public void AnimateResourceCollect(int resourceIconId)
    {
        GameObject animationObject = PoolForCollectResource.Get.GetElementFromPool();

        AnimationDropItem animationDropItem = animationObject.GetComponent<AnimationDropItem>();
        if (animationDropItem == null)
        {
            // The early return leaves _dropResourceId unchanged, so a later cancel still uses the
            // previous icon.
            return;
        }
        

        // Starting point is half a unit to the player's right, raised by half the character
        // controller's height.
        Vector3 playerPositionOffset = PlayerMotor.Get.transform.position + PlayerMotor.Get.transform.right * 0.5f;
        playerPositionOffset.y += PlayerMotor.Get.GetComponent<PlayerMotor>().characterController.height/2;

        playerPositionOffset = CameraController.Get.camera.WorldToScreenPoint(playerPositionOffset);

        // Shifts the screen point so the screen centre becomes the origin; on a 1920x1080 screen,
        // a point projected to (1200, 700) becomes (240, 160).
        playerPositionOffset -= new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);

        Vector3 targetPlaceForDrop;
        
        if (resourceIconId == QuestIconStorage.HEALTH_ICON)
        {
            targetPlaceForDrop = _runHealthBar.targetAnim.transform.localPosition;
        }
        else
        {
            targetPlaceForDrop = _runeStone.targetAnim.transform.localPosition;
        }
        
        // X values go to the container and Y values to the item; the int casts drop fractions
        // toward zero, so 240.9 becomes 240.
        animationDropItem.SetParamsAnimationDropContainer((int)targetPlaceForDrop.x, (int)playerPositionOffset.x);
        animationDropItem.SetParamsAnimationDropItem((int)targetPlaceForDrop.y, (int)playerPositionOffset.y);
        
        animationDropItem.SetImageDropByIconId(resourceIconId);
        
        animationDropItem.playTween.Play(true);
        
        _dropResourceId = resourceIconId;


    }
    
    public void UpdateLifeBar(int current, int total) 
    {
        _runHealthBar.SetHealth(current, total);
    }

    public void setActionButtonVisible(bool visible, ButtonStates frame = ButtonStates.Attack, string actID = "empty")
    {
    }
    
    public void setActionButtonVisibleWithAmmo(bool visible, int currentAmmo, int maxAmmo, ButtonStates frame = ButtonStates.Attack, string actID = "empty")
    {
    }

    public void updateActionButtonAmmo(int currentAmmo, int maxAmmo)
    {
    }

    public void setTimer(float time)
    {
    }

    /// <summary>
    /// An empty list shows nothing. On Android TV the arrow QTE panel is used, except for a single
    /// ability with GroupId 3 (isInvulnerable), which shows nothing there; other devices use the
    /// regular panel with the big-sprite flag.
    /// </summary>
    public void ShowAbilities(List<AbilityData> abilities, bool showBigSprite)
    {
        if (abilities.Count <= 0)
        return;

        bool isInvulnerable = (abilities.Count == 1 && abilities[0].GroupId == 3);

        if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) 
        {
            if(!isInvulnerable)
                _runAbilitiesArrowQTE.ShowAbilities(abilities);
        }
        else
        {
            _runAbilities.ShowAbilities(abilities, showBigSprite);
        }
    }

    public void HideAbilities()
    {
        // On TV both QTE panels are hidden; the regular panel is hidden on every device.
        if(evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
        {
            _runAbilitiesArrowQTE.Hide();
            _runAbilitiesQTE.Hide();
        }
        _runAbilities.Hide();
    }

    public void ShowHealing(int count)
    {
        _runHealingText.start(count);
    }

    public void ShowDamage(int count, int absorbCount)
    {
        _runDamageText.start(count, absorbCount);
    }

    public void ShowTrickText(string text, int rateColor = 0, float scale = 1, float speed = 1)
    {
        // rateColor 0 (the default) gives orange, 1 yellow, 2 green and 3 red; any other value
        // shows no text.
        switch (rateColor)
        {
            case 2: _runTrickText.ShowTextGreen(text, scale, speed); break;
            case 1: _runTrickText.ShowTextYellow(text, scale, speed); break;
            case 0: _runTrickText.ShowTextOrange(text, scale, speed); break;
            case 3: _runTrickText.ShowTextRed(text, scale, speed); break;
        }
    }

    public void ShowAbilityText(string text, int rateColor = 0, float scale = 1, float speed = 1)
    {
        // This mapping differs from ShowTrickText: 1 red, 2 blue, 3 orange, 4 green. The default
        // 0, like any other unlisted value, shows no text.
        switch (rateColor)
        {
            case 1: _runTrickText.ShowTextRed(text, scale, speed); break;
            case 4: _runTrickText.ShowTextGreen(text, scale, speed); break;
            case 3: _runTrickText.ShowTextOrange(text, scale, speed); break;
            case 2: _runTrickText.ShowTextBlue(text, scale, speed); break;
        }
    }

    public void ShowScoreText(string score, Vector3 position, Color color)
    {
        _runScoreText.ShowScore(score, position, color);
    }

    public void ShowText(string text, float displayTime)
    {
        // Shows the text in red using the widget's default scale and speed.
        _runTrickText.ShowTextRed(text);
    }

    public void UpdateScore(int currentScore)
    {
        _runScore.UpdateScore(currentScore);
    }
    
    private void OnManaUpdate(evbenia.EngineEvent eventType, evbenia.EventData parametrs)
    {
        _runeStone.SetManaValue(player.PlayerLevelInfo.Get.currentMana);
    }

    private void OnRageUpdate(evbenia.EngineEvent eventType, evbenia.EventData parametrs)
    {
        int crage = player.PlayerLevelInfo.Get.currentRage;
        _runeStone.SetRageValue(crage);
        // Shows the message only on the step where rage reaches the maximum. With MaxRage 100, the
        // sequence 90, 100, 100, 80, 100 shows it twice: at the first 100 and at the last.
        if (crage >= player.PlayerLevelInfo.Get.MaxRage && !gloveIsCharged)
        {
            ShowTrickText(LocalizationStorage.text("run_screen.glove_charged"), 1, 0.3f, 1f);
        }
        // Updated on every event, so dropping below the maximum re-arms the message.
        gloveIsCharged = crage >= player.PlayerLevelInfo.Get.MaxRage;
    }
    
    public void SetBattleItemData(int itemIndex, int count)
    {
    }

    public override void Shutdown()
    {
        // Removes the same three delegates added in Initialize, so stale screens stop receiving
        // events.
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.COMMON_GAME_EVENT_MANA_UPDATE, _onEventManaDelegate);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.COMMON_GAME_EVENT_RAGE_UPDATE, _onEventRageDelegate);
        evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.COMMON_GAME_EVENT_MISSION_INFO_RESET, _onEventMissionInfoReset);
        _instance = null;
        if (runHUD != null)
        {
            Object.Destroy(runHUD);
            runHUD = null;
        }
    }

    public void ShowRevivalBtn(float iTime, int iCost, int iArticulId)
    {
        // Opens the resurrection window; RunWndSimple.Show returns without doing anything if a
        // window is already open.
        RunWndSimple.Show(RunWndSimple.WindowType.Ressurection);
    }

    public void ShowArrow(float angle, bool isBlueArrow)
    {
        runArrow.ShowArrow(angle, isBlueArrow);
    }

    public void HideArrow()
    {
        runArrow.HideArrow();
    }

    public void OnResetMissionElement(evbenia.EngineEvent eventType, evbenia.EventData parametrs)
    {
        _missionInfo.SetCurrentMission();
    }
    
    public void ShowQTE()
    {
        _runButtonQTE.Show();
        // Goes through the static instance and shows the TV hint frame with the press-OK text.
        Get.ShowTVHintFrame(true, LocalizationStorage.text("run.trick_press_ok_hint"));
    }
    public void NextQTEStep(KeyCode code)
    {
        _runButtonQTE.ShowNextStep(code);
    }
    public void FailQTE()
    {
        _runButtonQTE.Fail();
    }
    public void HideQTE()
    {
        _runButtonQTE.Hide();
        // Passing null hides the frame without changing its label.
        Get.ShowTVHintFrame(false, null);
    }

    public void ShowTVHintFrame(bool show, string text = null)
    {
        RSNGUITools.SetActive(runHUD.GetComponent<RunHUD>().HelpFrame.gameObject, show);
        // The label is only replaced when text is non-empty, so hiding keeps the last label.
        if (text != null && !string.IsNullOrEmpty(text))
        {
            runHUD.GetComponent<RunHUD>().HelpFrameLabel.text = text;
        }
    }
    public void TestDrop()
    {
        // Builds an item drop event for artikul 1 with count 1 and shows it through the
        // unique-element drop widget.
        ArtifactsDropScoreEvent eventArtifactsDropScore = new ArtifactsDropScoreEvent();
        eventArtifactsDropScore.artikulId = 1;
        eventArtifactsDropScore.count = 1;
        eventArtifactsDropScore.elementType = ArtifactsDropScoreEvent.ElementType.Item;
        _runElementsDrop.ShowUniqueElement(eventArtifactsDropScore);
    }
}
