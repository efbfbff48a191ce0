/*
 * Shows a single PvP rating window listing the top players from PlayerHouseNetwork's cached data.
 * Its buttons open an opponent's house to rob, request the battle log, or close the window. The
 * static instance is set while the window is shown and cleared when it is hidden.
 */
using Amf;
using UnityEngine;

/// <summary>
/// The PvP rating: the top players, the button that finds an opponent to rob and the battle log.
/// </summary>
public class RatingPVPWindow : BaseWindow2
{
	public UILabel titleLabel;

	public UILabel topLabel;

	public UIWidget robButton;

	private static RatingPVPWindow _instance;

	public static RatingPVPWindow Get
	{
		get { return _instance; }
	}

	public static void ShowWindow(bool withHelp)
	{
		// A second call while the window is open is ignored.
		if (_instance != null)
		{
			return;
		}

		RatingPVPWindow window = LoadUI("RatingPVPWindow") as RatingPVPWindow;
		window.windowParams.layer = 1;
		window.Show(withHelp);
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;

		titleLabel.text = LocalizationStorage.text("rating_pvp.title");

		TopPVP top = PlayerHouseNetwork.Get.GetTopPVPData();
		string text = string.Empty;

		if (top != null && top.Data != null && top.Data.AssociativeArray.ContainsKey("top"))
		{
			Amf3Array list = top.Data.AssociativeArray["top"] as Amf3Array;

			// The rank is i + 1 over every entry, so a skipped entry that is not an array still
			// uses up its number. Example: a bad entry at index 1 makes the next row start with
			// "3.".
			for (int i = 0; list != null && i < list.DenseArray.Count; i++)
			{
				Amf3Array row = list.DenseArray[i] as Amf3Array;

				if (row != null)
				{
					// Example row: name "Ann" and score 40 at index 0 becomes "1. Ann 40".
					text += string.Format("{0}. {1} {2}\n", i + 1, GetValue(row, "name"), GetValue(row, "score"));
				}
			}
		}

		topLabel.text = text;
	}

	public override void OnHide()
	{
		base.OnHide();
		_instance = null;
		Release();
	}

	public void OnRobClick()
	{
		Hide();
		EnemyHouse.StartShowEnemyHomeWindow();
	}

	public void OnLogClick()
	{
		PlayerHouseNetwork.Get.GetInfoPVPLog();
	}

	public void OnCloseClick()
	{
		Hide();
	}

	private static string GetValue(Amf3Array row, string key)
	{
		// A missing or null value becomes the empty string instead of throwing.
		return row.AssociativeArray.ContainsKey(key) && row.AssociativeArray[key] != null ? row.AssociativeArray[key].ToString() : string.Empty;
	}
}
