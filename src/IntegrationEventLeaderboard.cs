/*
 * Leaderboard score event held in one lazily created instance. GooglePlayGameServices reads its id
 * and score to submit them, then writes the id and result back after the plugin answers.
 */
using System;
using evbenia.integrations;

public sealed class IntegrationEventLeaderboard : IntegrationEvent
{
	private static IntegrationEventLeaderboard _instance;
    private string _leaderboardId = string.Empty;
    private long _score;

	public IntegrationEventLeaderboard () : base(IntegrationEventType.LEADEARBOARD)
	{
	}
	
	public static IntegrationEventLeaderboard Get
	{
		get
		{
			if(_instance == null)
			{
				_instance = new IntegrationEventLeaderboard();
			}
			return _instance;
		}
	}

	public void setData(string leaderboardId, long score)
	{
		_leaderboardId = leaderboardId;
		_score = score;
	}
	/// <summary>
	/// True once a non-empty id is stored. The id starts empty, so a fresh instance is not valid.
	/// The setter ignores its value.
	/// </summary>
	public override bool isOk
	{
		get{return _leaderboardId.Equals(string.Empty) == false;}
		set{}
	}
	public string leaderboardId
	{
		get{return _leaderboardId;}
		set{_leaderboardId = value;}
	}
	public long score
	{
		get{return _score;}
		set{_score = value;}
	}
}
