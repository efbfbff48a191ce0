/*
 * Computes PvP mastery and honor rewards from two ratings, using an Elo-style win chance.
 */
using UnityEngine;

public class PvPStatCalc
{
	public static int GetPossibleMastery(int userRating, int enemyRating)
	{
		return GetMastery(userRating, enemyRating, 1, 1);
	}

	/// <summary>
	/// Example: equal ratings give a win chance of 0.5, so with score 1 of 1, mastery is
	/// 0.5*(75+25)/2 = 25.
	/// </summary>
	public static int GetMastery(int userRating, int enemyRating, int currentScore, int maxScore)
	{
		float winChance = GetWinChance(userRating, enemyRating);

		return (int) ((1 - winChance)*(((float)(75*currentScore)/maxScore + 25))/2);
	}

	// Honor рассчет
	public static int GetRating(int userRating, int enemyRating, float enemySafety)
	{
		float winChance = GetWinChance(userRating, enemyRating);
		// This factor halves for every 2000 of enemy safety.
		float safetyHonorBonus = 1/Mathf.Pow(2, enemySafety/2000);

		return (int) (50*(1 - winChance)/(1 + Mathf.Pow(10, userRating/3000f)*safetyHonorBonus));
	}

	private static float GetWinChance(int userRating, int enemyRating)	// Шанс на победу
	{
		return Mathf.Clamp01(1/(1 + Mathf.Pow(10, ((enemyRating - userRating)/1500f))));
	}
}
