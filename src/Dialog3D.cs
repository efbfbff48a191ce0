/*
 * Runs a full-screen NPC dialog that pauses the game. ShowDialog sets Time.timeScale to zero,
 * loads the window and passes the dialog id to OnShow, which fetches the dialog's steps and shows
 * the first one. The shutters animate in, and taps on the click catcher advance steps only after
 * that tween finishes. Each step shows one speaker on the left or right with a localized line.
 * After the last step, or on SkipAll, the shutters close, the mission manager is told the dialog
 * was played, and hiding the window sets the time scale back to 1.
 */
using UnityEngine;

public class Dialog3D : BaseWindow2
{
	public UILabel SkipButtonLabel;
	public UIPlayTween ShuttersAnimation;
	public Dialog3DNpc LeftNpc;
	public Dialog3DNpc RightNpc;
	public UIWidget PrepareToStart;
	public UILabel StartCounter;
	public UILabel DialogSkipText;
	public UIWidget BottomShutter;
	public UIButton clickCacher;
    public GameObject btnNext;
    public UILabel btnNextLabel;

	private DialogData _currentDialog;
	private int _dialogId;
	private int _currentDialogStep;
	private int _maxDialogStep;
	private bool _wasSkipped;
	private bool _repeatCounterAnimation;
    private bool _isCanClickOnDialog;
	
	public static void ShowDialog(int dialogId)
	{
		// Only OnHide undoes this pause, by setting the scale back to 1.
		Time.timeScale = 0.0f;

		Dialog3D dlg = BaseWindow2.LoadUI("Dialog3D") as Dialog3D;
		dlg.windowParams.layer = 1;
		dlg.Show(dialogId);
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
        _isCanClickOnDialog = false;
		_dialogId = (int)userData;
		_currentDialog = DialogsStorage.Get.GetDialog(_dialogId);
		_currentDialogStep = 0;
		if (_currentDialog != null)
		{
			// Holds the index of the last step. A dialog with three steps gives 2.
			_maxDialogStep = _currentDialog.dialogSteps.Count - 1;
			UpdateNextStep();
		}
		
		SkipButtonLabel.text = LocalizationStorage.text("dialog_window.skip_btn_text");
		DialogSkipText.text = LocalizationStorage.text("dialog3D.skip_label");
		
		if(btnNextLabel != null)
		{
			btnNextLabel.text = LocalizationStorage.text("dialog.next_label");
		}
		
		RSNGUITools.SetActive(PrepareToStart.gameObject, false);
		if(evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
			BottomShutter.GetComponent<TweenPosition>().to += new Vector3(0f, evbenia.plugins.DeviceInfo.TVVerticalIndent, 0f);

		ShuttersAnimation.onFinished.Add(new EventDelegate(OnFinishStartTween));
		ShuttersAnimation.Play(true);

		RSNGUITools.SetActive(btnNext,evbenia.plugins.DeviceInfo.Get.IsAndroidTV);
	}

	void HideShutters()
	{
		// Clearing first removes OnFinishStartTween, so the closing tween calls only HideDialog.
		ShuttersAnimation.onFinished.Clear();
		ShuttersAnimation.onFinished.Add(new EventDelegate(HideDialog));
		ShuttersAnimation.Play(false);
	}

	void HideDialog()
	{
		Hide();
	}

	public void OnFinishStartTween()
	{
        _isCanClickOnDialog = true;
		if(btnNext != null)
		{
			FrameSelection frame = btnNext.GetComponent<FrameSelection>();
			frame.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void OnHide()
	{
		base.OnHide();
		Release();
		Time.timeScale = 1.0f;
	}
	
	public void OnClickCacherTouch()
	{
        if (!_isCanClickOnDialog)
            return;
		NextStep();
	}
	
	public void UpdateNextStep()
	{
		if (_currentDialogStep <= _maxDialogStep)
		{
			AudioManager.Play("InterfaceAudioButtonClick");
			
			DialogStepData data = _currentDialog.dialogSteps[_currentDialogStep];
			QuestCharacterData npc = QuestCharacterStorage.Get.getCharacter(data.npc1_id);
			
			Texture2D npcTexture = null;
			if (npc != null)
				npcTexture = npc.GetTexture(TypeNpcImage.DIALOG_3D);
			
			string replic = LocalizationStorage.text(data.replic);
			if (data.position == 1)
			{
				RightNpc.HideNpc();
				LeftNpc.ShowNpc(npcTexture, replic);
			}
			else
			{
				LeftNpc.HideNpc();
				RightNpc.ShowNpc(npcTexture, replic);
			}
		}
	}
	
	void NextStep()
	{
		_currentDialogStep++;
		if (_currentDialogStep <= _maxDialogStep)
		{
			UpdateNextStep();
		}
		
		// Going past the last step closes the dialog. With _maxDialogStep 2, step 0 shows on open,
		// the first tap shows step 1, the second shows step 2, and the third reaches 3 and calls
		// SkipAll.
		if (_currentDialogStep > _maxDialogStep)
		{
			SkipAll();
			_currentDialogStep = 0;
		}
	}
	
	public void SkipAll()
	{
		// The code here never resets _wasSkipped, so the closing tween and the mission
		// notification run at most once per window instance.
		if (_wasSkipped)
			return;
		AudioManager.Play("InterfaceAudioButtonClick");

		_wasSkipped = true;
		
		HideShutters();
		
		MissionsManager.instance.OnDialog3DPlayed(_dialogId);
	}
}
