public class PlayerPVPRaiting
{
    #region Privates fields

	private int _addHonor;
    private int _addScore;

	#endregion

	#region Publics fields

	public int honor;
	public int honorWeek;
	public int score;
	public int scoreWeek;

    #endregion

    #region Getters
    /// <summary>
    /// Add honor after win - TEMP
    /// </summary>
    /// <value></value>
    public int AddHonor
    {
        get
        {
            return _addHonor;
        }
    }

    /// <summary>
    /// Add score after win - TEMP
    /// </summary>
    /// <value></value>
    public int AddScore
    {
        get
        {
            return _addScore;
        }
    }
    #endregion

    /// <summary>
    /// modify pvp rating and honor of current user
    /// </summary>
    /// <param name="newHonor"></param>
    /// <param name="newScore"></param>
    public void ModifyPlayerStat(int newHonor, int newScore)
    {
        // The arguments are deltas added to both the total and the weekly figures. The last deltas
        // stay readable through AddHonor and AddScore.
        _addHonor = newHonor;
        _addScore = newScore;

        honor     += _addHonor;
        honorWeek += _addHonor;
        score     += _addScore;
        scoreWeek += _addScore;

        // This cached honour is what GetHouseLevelAutority reads.
        UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_CACHED_HONOR, honor);
    }

}
