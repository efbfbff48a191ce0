namespace player.HiddenStones
{
	/// <summary>
	/// The hidden stones quests; nothing of them is called yet.
	/// </summary>
	public class HiddenStonesQuestsController
	{
	}

	/// <summary>
	/// The hidden stones table; nothing of it is called yet.
	/// </summary>
	public class HiddenStonesStorage
	{
	}
}
