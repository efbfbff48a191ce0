using UnityEngine;

/// <summary>
/// The debug panel: its buttons open the debug input dialogs (level, quest, artikul, house).
/// </summary>
public class CheatPanel : BaseWindow2
{
	private static CheatPanel _instance;

	public static CheatPanel Get
	{
		get { return _instance; }
	}

	/// <summary>
	/// Opens only while the game runs with debugging on (GameManager.needDebug).
	/// </summary>
	public static void ShowWindow()
	{
		if (!GameManager.needDebug)
		{
			return;
		}
		CheatPanel window = LoadUI("CheatPanel") as CheatPanel;
		window.windowParams.layer = (int) WindowLayer2.Top;
		window.Show();
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;
	}

	public override void OnHide()
	{
		base.OnHide();
		_instance = null;
		Release();
	}

	public void OnLoadLevelClick()
	{
		LoadLevelDialog.Show();
	}

	public void OnLoadQuestClick()
	{
		LoadQuestDialog.Show();
	}

	public void OnLoadArtikulClick()
	{
		LoadArtikulDialog.Show();
	}

	public void OnUpgradeFloorClick()
	{
		UpgradeFloorDialog.Show();
	}

	public void OnUpgradeCardClick()
	{
		UpgradeCardDialog.Show();
	}

	public void OnCloseClick()
	{
		Hide();
	}
}
