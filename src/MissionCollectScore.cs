/// <summary>
/// A goal to earn a number of score points in the run; a relative goal counts from the score
/// the player has when the goal becomes current.
/// </summary>
public class MissionCollectScore : Mission
{
	private int _needScore;
	private int _startScore;
	private bool _isRelative;

	public MissionCollectScore(int id, int priorityId, int count) : base(id, priorityId, MissionType.COLLECT_SCORE_POINTS)
	{
		_needScore = count;
		_startScore = 0;
	}

	public void SetRelative(int relative)
	{
		_isRelative = relative > 0;
	}

	public void InitCountWithRelative()
	{
		_startScore = _isRelative ? player.PlayerLevelInfo.Get.currentScore : 0;
	}

	private int CurrentScore
	{
		get
		{
			int score = player.PlayerLevelInfo.Get.currentScore - _startScore;
			return score < 0 ? 0 : score;
		}
	}

	public void ChangeState()
	{
		if (isComplete())
		{
			return;
		}
		if (CurrentScore >= _needScore)
		{
			complete();
		}
	}

	public override string getStatus()
	{
		if (IsShowStatus == false)
		{
			return string.Empty;
		}
		int current = CurrentScore > _needScore ? _needScore : CurrentScore;
		return string.Format("{0}/{1}", current, _needScore);
	}

	public override void complete()
	{
		base.complete();
		UserQuestStorage.Get.UpdateQuestGoal(_id, _needScore);
	}
}
