/*
 * ShowWindow loads the window, puts it on layer 2 and shows it with the reward array, which
 * reaches OnShow as userData.
 */
using Amf;
using UnityEngine;

/// <summary>
/// Shows the cup reward the server granted for the player's place in the PvP top.
/// </summary>
public class PvPRewardCupWindow : BaseWindow2
{
	public UILabel titleLabel;

	public UILabel rewardLabel;

	public static void ShowWindow(Amf3Array rewardData)
	{
		PvPRewardCupWindow window = LoadUI("PvPRewardCupWindow") as PvPRewardCupWindow;
		window.windowParams.layer = 2;
		window.Show(rewardData);
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);

		Amf3Array reward = userData as Amf3Array;

		titleLabel.text = LocalizationStorage.text("pvp_reward_cup.title");
		// Cleared first because the loop appends; a reused window would otherwise keep the
		// previous reward lines, and a null or non-array payload leaves it empty.
		rewardLabel.text = string.Empty;

		if (reward != null)
		{
			foreach (var pair in reward.AssociativeArray)
			{
				rewardLabel.text += string.Format("{0}: {1}\n", pair.Key, pair.Value);
			}
		}
	}

	public override void OnHide()
	{
		base.OnHide();
		Release();
	}

	public void OnOkClick()
	{
		Hide();
	}
}
