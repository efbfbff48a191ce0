/*
 * A text-input dialog that passes itself to an OK or cancel callback, so the caller can read the
 * typed text. Show loads the window, puts it on the input-dialog layer, and sets the starting text
 * and the callbacks. OnShow then focuses the field. On hide the window is released, and if it was
 * closed with OK, the cheat panel is also hidden one frame later.
 */
using UnityEngine;
using System.Collections;
using evbenia.plugins;

public class InputDialog : BaseWindow2
{
    public delegate void Callback(InputDialog dialog);
    public UIInput input;
    public Callback onOk;
    public Callback onCancel;
    private bool _hideByOk = false;

    public static void Show(string defaultInputText, Callback onOk, Callback onCancel = null)
    {
        InputDialog _inputDialog = LoadUI("InputDialog") as InputDialog;
        _inputDialog.windowParams.layer = (int) WindowLayer2.InputDialog;
        _inputDialog.input.label.text = defaultInputText;
        _inputDialog.onOk = onOk;
        _inputDialog.onCancel = onCancel;
        // Cleared on each Show, so a hide that does not come from OK never hides the cheat panel.
        _inputDialog._hideByOk = false;
        _inputDialog.Show();
    }

    public void OnBtnOkClick()
    {
        if (onOk != null)
        {
            onOk(this);
        }
        // Set after the callback and before Hide, because OnHide reads it.
        _hideByOk = true;
        Hide();
    }

    public void OnBtnCancelClick()
    {
        if (onCancel != null)
        {
            onCancel(this);
        }
        Hide();
    }

    public override void OnShow(object userData)
    {
        base.OnShow(userData);
        input.isSelected = true;
    }

    public override void OnHide()
    {
        base.OnHide();
        Release();

        if (_hideByOk && CheatPanel.Get != null)
        {
            // The coroutine runs on the cheat panel because this dialog has just been released.
            CheatPanel.Get.StartCoroutine(HideCheatPanel());
        }
    }

    /// <summary>
    /// Waits one frame, then checks again because the cheat panel may be gone by then.
    /// </summary>
    private IEnumerator HideCheatPanel() 
    {
        yield return null;

        if (CheatPanel.Get != null)
        {
            CheatPanel.Get.Hide();
        }
    }
}
