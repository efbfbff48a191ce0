using UnityEngine;

/// <summary>
/// The window shown when the saved user hash (uid, udid, social id) does not match: the game
/// stays blocked and OK quits. Without blocking (PvP exclusion) OK only closes it.
/// </summary>
public class BlockHashParamsController : InfoWindowController
{
	private readonly bool _isBlockGame;

	public BlockHashParamsController(bool isBlockGame, InfoWindow window = null) : base(window)
	{
		_isBlockGame = isBlockGame;
	}

	public override void UpdateData()
	{
		base.UpdateData();

		if (_infoWindow != null && _isBlockGame)
		{
			_infoWindow.SetModalState(true);
		}
	}

	public override void OnOkButton()
	{
		AudioManager.Play("InterfaceAudioButtonClick");

		if (_isBlockGame)
		{
			Application.Quit();
			return;
		}

		_infoWindow.Close();
	}

	public override bool OnExitButton()
	{
		return !_isBlockGame;
	}
}
