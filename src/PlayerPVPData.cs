/*
 * Holds one player's PvP leaderboard row as plain public fields, with a factory for a placeholder
 * row for the current player.
 */
using player;
using UnityEngine;

public class PlayerPVPData
{
    public int position;
    public int level;
    public int honor;
    public int honorWeek;

    public string name;
    public int points;
    public int pointsWeek;

    public int raidsCount;
    public int raidsWeekCount;
    public int userId;

    /// <summary>
    /// The placeholder uses position 100, the real level and user name, and zero for honor, points,
    /// raids and userId.
    /// </summary>
    public static PlayerPVPData FakeSelf()
    {
        PlayerPVPData playerPVPData = new PlayerPVPData();

        playerPVPData.position = 100;
        playerPVPData.level = Player.Get.GetUserLevel();
        playerPVPData.honor = 0;
        playerPVPData.honorWeek = 0;
        playerPVPData.name = UserStorage.Get.currentUser.userName;
        playerPVPData.points = 0;
        playerPVPData.pointsWeek = 0;
        playerPVPData.raidsCount = 0;
        playerPVPData.raidsWeekCount = 0;
        playerPVPData.userId = 0;

        return playerPVPData;
    }
}
