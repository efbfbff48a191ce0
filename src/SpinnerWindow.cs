/*
 * Shows one spinner window while a cancellable network command runs, turning a progress sprite
 * each frame and showing a cancel button once spinning has lasted over 20 seconds. ShowWindow
 * loads and shows the window only when no instance is registered; OnShow stores the instance and
 * command, and OnHide clears both.
 */
using UnityEngine;

public class SpinnerWindow : BaseWindow2
{
	private const float TIME_OUT = 20f;

	public UISprite progressBar;

	public UISprite cancelButton;

	public UILabel cancelButtonLabel;

	private bool _isSpinning;

	private bool _needShowButton;

	/// <summary>
	/// -90 degrees per second around Z, so one full turn every 4 seconds.
	/// </summary>
	private Vector3 _rotateSpeed = new Vector3(0f, 0f, -90f);

	private LgAmfOfflineNetworkCancellableCmd _cmd;

	private float _spinningTime;

	private static SpinnerWindow _instance;

    public static SpinnerWindow Get
    {
        get
        {
			return _instance;
        }
    }

	public static void ShowWindow(LgAmfOfflineNetworkCancellableCmd cmd)
	{
		// While a spinner is already up, a later command gets no window of its own.
		if ((bool)_instance)
		{
			return;
		}
		SpinnerWindow spinnerWindow = LoadUI("Spinner") as SpinnerWindow;
		spinnerWindow.windowParams.layer = 2;
		spinnerWindow.windowParams.priority = 1000;
		spinnerWindow.windowParams.wholeScreen = false;
		spinnerWindow.Show(cmd);
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;
		_cmd = userData as LgAmfOfflineNetworkCancellableCmd;
		RSNGUITools.SetActive(cancelButton.gameObject, _needShowButton);
		cancelButtonLabel.text = LocalizationStorage.text("spinner.cancel_btn");
		StartAnimation();
	}

	public void StartAnimation()
	{
		progressBar.transform.localEulerAngles = Vector3.zero;
		_isSpinning = true;
	}

	public override void OnHide()
	{
		base.OnHide();
		_instance = null;
		_cmd = null;
		Release();
	}

	public void CancelCommand()
	{
		// Must run before Hide, because OnHide sets _cmd to null.
		PlayerHouseNetwork.Get.CancelCommand(_cmd);
		Hide();
	}

	private void Update()
	{
		if (_isSpinning)
		{
			progressBar.transform.localEulerAngles += _rotateSpeed * Time.deltaTime;
			_spinningTime += Time.deltaTime;
		}
		// At 60 fps the button appears after about 1200 frames; the _needShowButton check stops
		// SetActive from repeating each frame after that.
		if (_isSpinning && !_needShowButton && _spinningTime > TIME_OUT)
		{
			_needShowButton = true;
			RSNGUITools.SetActive(cancelButton.gameObject, _needShowButton);
		}
	}
}
