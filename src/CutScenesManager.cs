/*
 * Finds cut scenes in CutScenesStorage and starts them through CutScenesPlayer in one of three
 * ways: by title (FofcePlay), by code (PlayFromCheatsPanel), or as the first scene for which
 * IsCutScenePlaying is false and isConditions(type) holds (NeedPlay). A successful start stores
 * the chosen scene and the caller's final callback in fields that OnFinalPlayCallback and the
 * dialog handlers read later. The constructor subscribes to show and hide GUI-element events, so
 * the skip button, the vignette and the current scene's text dialogs can be toggled during
 * playback.
 */
using UnityEngine;
using evbenia;
using System;


public sealed class CutScenesManager
{
    private static CutScenesManager _instance;
    /// <summary>
    /// Caller callback for the scene started last; each start replaces it, so only the latest
    /// caller is notified.
    /// </summary>
    private System.Action _finalPlayCallback;
    private CutSceneData _currentCutSceneData;
    /// <summary>
    /// Index of the next dialog of the current scene to show; it is reset to 0 on every start.
    /// </summary>
    private int _lastShowDialog;

    private CutScenesManager()
    {
        EventManager.Get.AddListener((EngineEvent) EngineEventMessages.SHOW_CUT_SCENE_GUI_ELEMENT, ShowGuiElement);
        EventManager.Get.AddListener((EngineEvent) EngineEventMessages.HIDE_CUT_SCENE_GUI_ELEMENT, HideGuiElement);
    }   
    // Текущей катсцены
    public string currentCutSceneName
    {
        get
        {
            // Requires a selected scene. _currentCutSceneData is null before any start and after a
            // FofcePlay whose title matched nothing.
            return this._currentCutSceneData.title;
        }
    }
    
    public static CutScenesManager Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CutScenesManager();
            }

            return _instance;
        }
    }

    public bool CutSceneIsPlay
    {
        get
        {
            // The player instance is tested as a bool, so a missing player reports not playing.
            if (CutScenesPlayer.Get)
            {
                return CutScenesPlayer.Get.IsPlay;
            }

            return false;
        }
    }


    /// <summary>
    /// Matches on title, not code. If no title matches, the current scene is cleared, nothing
    /// plays, and the previous callback and dialog index stay as they were.
    /// </summary>
    public void FofcePlay(string cutSceneName, System.Action finalPlayCallback = null,
        System.Action prepareFinalCallback = null, bool isFinRelease = true)
    {
        _currentCutSceneData = null;
        var size = CutScenesStorage.Get.Size();
        for (int i = 0; i < size; i++)
        {
            _currentCutSceneData = CutScenesStorage.Get.ObjectAt(i);
            if (_currentCutSceneData.title == cutSceneName)
            {
                break;
            }
            // Resetting on each miss makes the loop end with null when nothing matched.
            _currentCutSceneData = null;
        }

        if (_currentCutSceneData == null)
        {
            return;
        }

        _lastShowDialog = 0;
        _finalPlayCallback = finalPlayCallback;
        CutScenesPlayer.Get.Play(_currentCutSceneData.code, isFinRelease, OnFinalPlayCallback, prepareFinalCallback);
    }

    public void ForcedStop()
    {
        CutScenesPlayer.Get.ForcedStop();
    }

    /// <summary>
    /// Returns false with no side effects when no scene qualifies. Otherwise it records the scene
    /// id in UserCutScenesStorage, sends the lock integration event with isLock true, and returns
    /// the result of Play.
    /// </summary>
    public bool NeedPlay(int type, System.Action finalPlayCallback = null, System.Action prepareFinalCallback = null,
        bool isFinRelease = true)
    {
        int size = CutScenesStorage.Get.Size();

        CutSceneData sceneData = null;
        for (int i = 0; i < size; i++)
        {
            sceneData = CutScenesStorage.Get.ObjectAt(i);
            // The first qualifying scene in storage order wins.
            if (!UserCutScenesStorage.Get.IsCutScenePlaying(sceneData.id)
                && sceneData.isConditions(type))
            {
                break;
            }

            sceneData = null;
        }

        if (sceneData == null)
        {
            return false;
        }

        _lastShowDialog = 0;
        _finalPlayCallback = finalPlayCallback;
        _currentCutSceneData = sceneData;

        UserCutScenesStorage.Get.Save(_currentCutSceneData.id);
        IntegrationEventSetLock.Get.isLock = true;
        IntegrationsManager.Get.SendEvent(IntegrationEventSetLock.Get);
        return CutScenesPlayer.Get.Play(_currentCutSceneData.code, isFinRelease, OnFinalPlayCallback,
                                 prepareFinalCallback);
    }

    /// <summary>
    /// Matches on code rather than title and passes no prepare callback. The callback and dialog
    /// index are set even when no scene matches.
    /// </summary>
    public void PlayFromCheatsPanel(string nameCutScene, bool isFinRelease = true, System.Action finalPlayCallback = null)
    {
        _lastShowDialog = 0;
        _finalPlayCallback = finalPlayCallback;
        var size = CutScenesStorage.Get.Size();

        _currentCutSceneData = null;
        for (int i = 0; i < size; i++)
        {
            _currentCutSceneData = CutScenesStorage.Get.ObjectAt(i);           
            if (_currentCutSceneData.code == nameCutScene)
            {
                break;
            }
            _currentCutSceneData = null;
        }

        if (_currentCutSceneData == null)
        {
            return;
        }

        CutScenesPlayer.Get.Play(_currentCutSceneData.code, isFinRelease, OnFinalPlayCallback, null);
    }

    /// <summary>
    /// Passed to CutScenesPlayer as the end-of-play callback; it forwards to the stored caller
    /// callback, if there is one.
    /// </summary>
    private void OnFinalPlayCallback()
    {
        if (_finalPlayCallback != null)
        {
            _finalPlayCallback();
        }
    }

    private void ShowGuiElement(EngineEvent eventType, EventData eventData)
    {
        // The event data is unboxed as an int and cast to CutSceneGuiElementType; values not
        // listed in the switch do nothing.
        var data = (CutSceneGuiElementType) (int)eventData.Data;
        switch (data)
        {
            case CutSceneGuiElementType.SkipButton:
                CutScenesPlayer.Get.ShowSkipButton(true);
                break;

            case CutSceneGuiElementType.Vignette:
                CutScenesPlayer.Get.ShowVignette(true);
                break;

            case CutSceneGuiElementType.TextDialog:
                ShowDialog(true);
                break;
        }
    }

    private void HideGuiElement(EngineEvent eventType, EventData eventData)
    {
        var data = (CutSceneGuiElementType) (int)eventData.Data;
        switch (data)
        {
            case CutSceneGuiElementType.SkipButton:
                CutScenesPlayer.Get.ShowSkipButton(false);
                break;

            case CutSceneGuiElementType.Vignette:
                CutScenesPlayer.Get.ShowVignette(false);
                break;

            case CutSceneGuiElementType.TextDialog:
                ShowDialog(false);
                break;
        }
    }

    /// <summary>
    /// Shows dialogs in order, one per show event. For example, with 2 dialogs the first two show
    /// events display dialogs 0 and 1, and a third hides the dialog box. A hide request passes
    /// empty text.
    /// </summary>
    private void ShowDialog(bool isShow)
    {
        // Scenes without dialogs ignore show and hide requests.
        if (_currentCutSceneData.cutSceneDialogs.Count == 0)
        {
            return;
        }

        string textDialog = string.Empty;
        if (_lastShowDialog < _currentCutSceneData.cutSceneDialogs.Count && isShow)
        {
            var dialog = _currentCutSceneData.cutSceneDialogs[_lastShowDialog++];
            textDialog = LocalizationStorage.text(dialog.text);
        }
        else
        {
            isShow = false;
        }

        CutScenesPlayer.Get.ShowDialog(isShow, textDialog);
    }
}
