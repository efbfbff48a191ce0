/*
 * Plays a scripted dialog from DialogsStorage, with characters on two platforms and a speech
 * bubble. ShowDialog loads the window, sends both platforms off screen and shows it with the
 * dialog id. OnShow starts at step 0, draws it and plays the window tween forward, after which
 * OnFinishStartTween enables the click catcher. Each tap advances one step: UpdateStep slides the
 * old speaker out when the speaker changes and hides the bubble, and OnBubbleTextHide fills the
 * platform and bubble for the current step. After the last step, SkipAll plays the window tween
 * backward and CloseDialog hides the window and fires the dialog-closed event.
 */
using System;
using UnityEngine;
using evbenia.plugins;

public class Dialog2D : BaseWindow2 {
    /// <summary>
    /// Vertical shift added to the platform tween of a character under 1000 tall when no mobile
    /// value replaces it.
    /// </summary>
    private const float _delta = 284.0f;

    /// <summary>
    /// Static, so the last shown id outlives the window instance.
    /// </summary>
    private static int _dialogID;

    public D2DPlatformCharacter leftPlatform;
    public D2DPlatformCharacter rightPlatform;
    public D2DSkipButton skipButton;
    public D2DSpeechBubble speechBubble;
    public UILabel skipButtonLabel;
    public BoxCollider clickCacher;
    public UILabel shutterLabel;
    public GameObject btnNext;
    public UILabel btnNextLabel;

    private UIPlayTween _globalTweenController;
    
    private DialogData currentDialog;
    private int currentDialogStep;
    private int maxDialogStep;
    private bool _isSmallCharacter = false;
    /// <summary>
    /// Per-platform value of yOffset from the last SetPlatformTweenPositions call on that platform;
    /// both start at 0.
    /// </summary>
    private float _leftPlatformYOffset;
    private float _rightPlatformYOffset;

    private D2DPlatformCharacter currentPlatform;

    /// <summary>
    /// Makes the first UpdateStep draw its step directly instead of hiding the bubble. SkipAll sets
    /// it back to true.
    /// </summary>
    private bool _isFirst = true;
    /// <summary>
    /// True when the step being drawn must slide its platform in. CheckCharacterHide sets it from
    /// whether the speaker changed, and OnBubbleTextHide clears it after playing the tween.
    /// </summary>
    private bool _needHideCharacter = true;
    /// <summary>
    /// Set by the first SkipAll and not cleared in this class, so later calls return at once.
    /// </summary>
    private bool _wasSkipped;
    private static Dialog2D _instance;
    
    public static Dialog2D Get {
        get { return _instance; }
    }

    /// <summary>
    /// Reset runs before Show, so the left platform starts off screen to the left and the right one
    /// to the right before OnShow plays any tween.
    /// </summary>
    public static void ShowDialog(int dialogID) {
        Dialog2D window = BaseWindow2.LoadUI("Dialog2D") as Dialog2D;
        window.Reset();
        window.windowParams.layer = 1;
        window.Show(dialogID);
    }

    public override void OnShow(object userData) {
        base.OnShow(userData);

        _instance = this;
        _globalTweenController = transform.GetComponent<UIPlayTween>();
        speechBubble.notifyTarget = this;
        clickCacher.enabled = false;

        shutterLabel.text = LocalizationStorage.text("dialog_window.please_tap");

        if(btnNextLabel != null)
            btnNextLabel.text = LocalizationStorage.text("dialog.next_label");

        // userData must be a boxed int; any other value throws on this cast.
        _dialogID = (int)userData;

        currentDialog = DialogsStorage.Get.GetDialog(_dialogID);
        currentDialogStep = 0;
		                
        speechBubble.notifyTarget = this;
        
        // With no dialog for the id, nothing is drawn and the start tween is not played.
        if (currentDialog != null) {
            // Index of the last step, so a dialog with three steps gives 2.
            maxDialogStep = currentDialog.dialogSteps.Count-1;
            UpdateStep();
            _globalTweenController.tweenGroup = 1;
            _globalTweenController.Play(true);
        }

        skipButtonLabel.text = LocalizationStorage.text("dialog_window.skip_btn_text");
        
        RSNGUITools.SetActive(btnNext, DeviceInfo.Get.IsAndroidTV);
    }

    public void OnFinishStartTween() {
        clickCacher.enabled = true;
    }

    /// <summary>
    /// Clears the static instance, so Get returns null once the window is hidden.
    /// </summary>
    public override void OnHide() {
        base.OnHide();
        _instance = null;
        Release();
    }

    public void OnClickCacherTouch() {
        NextStep();
    }

    public void OnBubbleTextHide() {
        // Steps past the end are ignored, as is a step whose npc1_id has no character.
        if (currentDialogStep <= maxDialogStep) {
            DialogStepData dialogStep = currentDialog.dialogSteps[currentDialogStep];
            QuestCharacterData character = QuestCharacterStorage.Get.getCharacter(dialogStep.npc1_id);

            if (character == null) {
                return;
            }

            // Position 1 and every mobile device use the left platform, and other positions use
            // the right one.
            if (dialogStep.position == 1 || DeviceInfo.Get.IsMobile) {
                currentPlatform = leftPlatform;
            } else {
                currentPlatform = rightPlatform;
            }
			
            currentPlatform.characterName.text = LocalizationStorage.text(character.title);
            
            currentPlatform.characherTexture.mainTexture = character.GetTexture(TypeNpcImage.ENTER_LOCATION_SCREEN);
            // Free lets width and height be set separately from the character data, and
            // BasedOnWidth is restored afterwards. A character of 800 by 1200 becomes 560 by 840
            // on mobile and 720 by 1080 elsewhere.
            currentPlatform.characherTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            
            currentPlatform.characherTexture.width  = DeviceInfo.Get.IsMobile 
                                                    ? Convert.ToInt32(character.width  * 0.7f) 
                                                    : Convert.ToInt32(character.width  * 0.9f);
            currentPlatform.characherTexture.height = DeviceInfo.Get.IsMobile 
                                                    ? Convert.ToInt32(character.height * 0.7f) 
                                                    : Convert.ToInt32(character.height * 0.9f);
            
            currentPlatform.characherTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            
            // Must run before ShowBubble, which reads the _isSmallCharacter value computed there.
            SetPlatformTweenPositions(character);
            
            speechBubble.speechText.text = LocalizationStorage.text(dialogStep.replic);
            bool logicDialogLeftSide = dialogStep.position == 1 || DeviceInfo.Get.IsMobile;
            speechBubble.ShowBubble(!_isSmallCharacter, logicDialogLeftSide, DeviceInfo.Get.IsMobile, true);

            // The platform slides in only on the first step or after a speaker change. The flag is
            // then cleared, so a repeat call for the same step does not replay the tween.
            if (currentPlatform != null && _needHideCharacter) {
                _needHideCharacter = false;
                currentPlatform.platformTweener.PlayForward();
                AudioManager.Play("InterfaceAudioEnterLocationNPCShown");
            }
        }
    }

    /// <summary>
    /// The y offsets are applied to the tween's current from and to values, replacing the offset
    /// applied earlier to the same platform.
    /// </summary>
    private void SetPlatformTweenPositions(QuestCharacterData character) {
        float platformXDeviationMobile = 0.0f;
        float platformYDeviationMobile = 0.0f;
        float ratio = (float)Screen.width / (float)Screen.height;
        bool exceptionAppliedMobile = false;

        // On mobile screens with a ratio of 1.25 or between 1.3 and 1.4, the target x moves 100 to
        // the right and small characters get no vertical shift.
        if (DeviceInfo.Get.IsMobile) {
            if (ratio == 1.25f || ratio > 1.3f && ratio < 1.4f) {
                platformXDeviationMobile = 100.0f;
                platformYDeviationMobile = 0.0f;
                exceptionAppliedMobile = true;
            }
        }

        // A character under 1000 tall counts as small. On desktop the first small character on a
        // platform adds 284 to from.y and to.y and stores 284. A following small character then
        // adds 284 - 284 = 0, and a tall one adds 0 - 284, returning the tween to its base.
        _isSmallCharacter = character.height < 1000;

        float appliedYOffset = currentPlatform == leftPlatform ? _leftPlatformYOffset : _rightPlatformYOffset;
        float yOffset = platformYDeviationMobile;

        if (_isSmallCharacter) {
            float nicknameDelta = _delta;

            // Only on mobile without the special ratio is the shift 198.8, and there the name
            // label also moves down by the same amount from the position saved in Awake.
            if( DeviceInfo.Get.IsMobile && !exceptionAppliedMobile ) {

                nicknameDelta = 198.8f;

                currentPlatform.characterName.gameObject.transform.localPosition =
                    new Vector3( currentPlatform.characterNamePosition.x,
                    currentPlatform.characterNamePosition.y - nicknameDelta,
                    currentPlatform.characterNamePosition.z );
            }

            if( exceptionAppliedMobile ) {
                nicknameDelta = platformYDeviationMobile;
            }

            yOffset = nicknameDelta;
            currentPlatform.platformTweener.from = new Vector3(currentPlatform.platformTweener.from.x,
                currentPlatform.platformTweener.from.y + nicknameDelta - appliedYOffset,
                currentPlatform.platformTweener.from.z);
            // The target x is recomputed from the corrector each time, while from.x is kept.
            currentPlatform.platformTweener.to = new Vector3(currentPlatform.platformCorrector.transform.localPosition.x + platformXDeviationMobile,
                currentPlatform.platformTweener.to.y + nicknameDelta - appliedYOffset,
                currentPlatform.platformTweener.to.z);
        } else {
            currentPlatform.platformTweener.from = new Vector3(currentPlatform.platformTweener.from.x,
                                                currentPlatform.platformTweener.from.y + platformYDeviationMobile - appliedYOffset,
                                                currentPlatform.platformTweener.from.z);
            currentPlatform.platformTweener.to = new Vector3(currentPlatform.platformCorrector.transform.localPosition.x + platformXDeviationMobile,
                                                currentPlatform.platformTweener.to.y + platformYDeviationMobile - appliedYOffset,
                                                currentPlatform.platformTweener.to.z);
        }

        if (currentPlatform == leftPlatform) {
            _leftPlatformYOffset = yOffset;
        } else {
            _rightPlatformYOffset = yOffset;
        }
    }

    /// <summary>
    /// Compares the current step's speaker with the step before it. The same npc1_id keeps the
    /// platform on screen, while a different speaker or a null previous step makes it slide out and
    /// back in.
    /// </summary>
    private void CheckCharacterHide() {

        DialogStepData prevDialogStep = currentDialog.dialogSteps[currentDialogStep - 1];
        DialogStepData currentDialogStepD = currentDialog.dialogSteps[currentDialogStep];

        if (prevDialogStep == null) {
            _needHideCharacter = true;
            return;
        }

        if (currentDialogStepD.npc1_id == prevDialogStep.npc1_id) {
            _needHideCharacter = false;
            return;
        } else {
            _needHideCharacter = true;
            return;
        }
    }

    private void NextStep() {
        currentDialogStep ++;
        if (currentDialogStep <= maxDialogStep) {
            CheckCharacterHide();
            UpdateStep();
            AudioManager.Play("InterfaceAudioDialog2DNextReplica");
        }
        
        // The check follows the increment, so a tap on the last step closes the dialog through
        // SkipAll and returns the index to 0.
        if (currentDialogStep > maxDialogStep)
        {
            SkipAll();
            currentDialogStep = 0;
        }
    }

    private void PreviousStep()
    {
        currentDialogStep--;
        if (currentDialogStep >= 0) {
            CheckCharacterHide();
            UpdateStep();
        }
    }

    private void Reset() {
        leftPlatform.Reset(false);
        rightPlatform.Reset(true);
    }
    
    private void UpdateStep() {
               // Slides out the previous speaker's platform; currentPlatform still holds it
               // because OnBubbleTextHide has not yet picked the new one.
               if (currentPlatform != null && _needHideCharacter) {
                       currentPlatform.platformTweener.PlayReverse();
               }

               // On later steps the bubble is only hidden here, and the current step is drawn by
               // OnBubbleTextHide.
               if (!_isFirst) {
                       speechBubble.Hide();
               }

               if (_isFirst) {
                       _isFirst = !_isFirst;
                       OnBubbleTextHide();
               }
    }

    public void SkipAll() {
        if(_wasSkipped) {
            return;
        }

        _wasSkipped = true;

        // Disables taps at once, so no further step starts while the window closes.
        _instance.clickCacher.enabled = false;

        _isFirst = true;

        if (currentPlatform != null)
            currentPlatform.platformTweener.PlayReverse();

        // notifyTarget is cleared before Hide so the bubble no longer points at this window, and
        // currentPlatform is cleared as well.
        speechBubble.notifyTarget = null;
        speechBubble.Hide();

        currentPlatform = null;

        // The finish list is replaced rather than appended to, so CloseDialog is its only handler
        // when the window tween plays backward.
        _globalTweenController.onFinished = new System.Collections.Generic.List<EventDelegate>();
        EventDelegate e = new EventDelegate();
        e.methodName = "CloseDialog";
        e.target = this;
        _globalTweenController.onFinished.Add(e);
        _globalTweenController.Play(false);
		
		AudioManager.Play("InterfaceAudioButtonClick");
    }

    /// <summary>
    /// Fires GAME_DIALOG_2D_CLOSED after Hide and commits the sync events at once.
    /// </summary>
    public void CloseDialog() {
        Hide();
        evbenia.EventManager.Get.FireEvent(evbenia.CoreEvents.GAME_DIALOG_2D_CLOSED);
        evbenia.EventManager.Get.CommitSyncEvents();
    }
}
