using Amf;

/// <summary>
/// The PvP top from the server's get_top answer, with the cup reward the player has not taken.
/// </summary>
public class TopPVP
{
	public Amf3Array Data { get; private set; }

	public Amf3Array PlayerRewardForCupData { get; private set; }

	public TopPVP(Amf3Array data)
	{
		Data = data;

		if (data != null && data.AssociativeArray.ContainsKey("reward"))
		{
			PlayerRewardForCupData = data.AssociativeArray["reward"] as Amf3Array;
		}
	}

	/// <summary>
	/// Asks the server for the top and opens the rating window when it answers.
	/// </summary>
	public static void StartShowTopPVPWindow(bool withHelp = false)
	{
		PlayerHouseNetwork.Get.GetTopData(() => RatingPVPWindow.ShowWindow(withHelp));
	}
}
