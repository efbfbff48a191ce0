using UnityEngine;

/// <summary>
/// Tells the player how much gold robbers took from the house.
/// </summary>
public class RobberyNotifyPanel : BaseNotify
{
	public UILabel notifyTitleLabel;

	public UILabel stolenLabel;

	public static void Show(int moneyStolen)
	{
		RobberyNotifyPanel panel = LoadUI("RobberyNotify") as RobberyNotifyPanel;
		panel.Show((object)moneyStolen);
	}

	public override void OnShow(object data)
	{
		base.OnShow(data);

		notifyTitleLabel.text = LocalizationStorage.text("robbery_notify.title");
		stolenLabel.text = Mathf.Abs((int)data).ToString();
	}

	public override void OnHide()
	{
		base.OnHide();
		Release();
	}
}
