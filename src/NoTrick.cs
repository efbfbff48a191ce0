/*
 * Checks the player's XZ Manhattan distance every frame until the player comes within
 * LevelState.RADIUS_TOTAL_SCORE. It then awards one bonus score, once, to both the player's trick
 * total and the level total. Init re-arms the award.
 */
using UnityEngine;
using System.Collections.Generic;
using player;

public class NoTrick : MonoBehaviour
{
    public string AbilityName;
	public Renderer TrickRenderer;
	public List<int> AbilityIds;

	private bool isScoreAddToTotal = false;

	public void Init()
	{
		isScoreAddToTotal = false;
	}

	void Update()
	{
		CheckTotalScore();
	}

	void CheckTotalScore()
	{
		if (isScoreAddToTotal || PlayerMotor.Get == null)
			return;

		float distX = Mathf.Abs(transform.position.x - PlayerMotor.Get.transform.position.x);
		float distZ = Mathf.Abs(transform.position.z - PlayerMotor.Get.transform.position.z);

		if (distX + distZ <= LevelState.RADIUS_TOTAL_SCORE)
		{
			isScoreAddToTotal = true;

            List<AbilityData> abilities = PlayerAbilities.GetAbilitiesForUseByIds(AbilityIds, false);

			int bonusScoreTotalForTrick = 0;

			if (abilities != null && abilities.Count > 0)
			{
				for (int i = 0; i < abilities.Count; ++i)
				{
					AbilityData ability = abilities[i];
					BonusData bonus = BonusesStorage.Get.getBonus(ability.BonusId);

					// Takes the largest score rather than the sum, so bonuses of 50 and 120 add
					// 120, and no matching abilities add 0.
					bonusScoreTotalForTrick = Mathf.Max(bonusScoreTotalForTrick, BonusesStorage.Get.CalcScoreInBonus(bonus));
				}
			}


			PlayerLevelInfo.Get.AddTotalScoreBySource(bonusScoreTotalForTrick, PlayerLevelInfo.ScoreSource.TRICK);
			LevelState.Get.TotalScore += bonusScoreTotalForTrick;
		}
	}
}
