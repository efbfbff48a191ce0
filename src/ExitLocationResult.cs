/*
 * Fills and drives an end-of-location results panel with two pages: a reward list and a per-source
 * score statistic. UpdateResult is the entry point. It stores the quest id and builds the reward
 * list from either PvE sources (gold, bonus gold, experience, stars, gathered artifacts) or PvP
 * sources (gold, honor, rating, artifacts, tutorial rewards). It then hands that list to the
 * scroll picker, opens the reward page and fills the statistic labels. ShowReward, ShowStatistic
 * and SwithchScroll switch pages through ChangeReward and ChangeStatistic, which each toggle their
 * widget, recolor their picker label, move the indicator and set the arrows.
 */
using System.Collections;
using evbenia.network;
using player;
using UnityEngine;

public class ExitLocationResult : MonoBehaviour
{
	/// <summary>
	/// One row of the statistic page, set in the inspector. UpdateStatistic looks up its
	/// scoreSource in the collected and total score maps and writes both its caption and its count.
	/// </summary>
	[global::System.Serializable]
	public class StatisticElement
	{
		public UILabel statisticLabel;

		public UILabel statisticCount;

		public PlayerLevelInfo.ScoreSource scoreSource;
	}

	public ExitLocationHUD exitLocationHUD;

	/// <summary>
	/// Index 0 is shown when UpdateArrows gets a positive left count, and index 1 when it gets a
	/// positive right count, so the array needs at least two entries.
	/// </summary>
	public UISprite[] arrows;

	public UIWidget missionReward;

	public UILabel statisticPickerLabel;

	public UILabel rewardPickerLabel;

	public UISprite indicatorSprite;

	/// <summary>
	/// Applied to the picker label of the page being shown, while disableColor goes to the label of
	/// the page being hidden.
	/// </summary>
	public Color activeColor;

	public Color disableColor;

	public UIWidget statistic;

	public UILabel statisticLabel;

	public StatisticElement[] statisticElements;

	public UIWidget reward;

	public UILabel rewardLabel;

	public ExitLocationScrollPicker rewardScroll;

	/// <summary>
	/// Set by UpdateResult before the reward list is built, because GetPVEreward reads it to find
	/// this quest's reward artifacts.
	/// </summary>
	private int _questId;

	private bool _isVisible = true;

	public bool Visible
	{
		get
		{
			return _isVisible;
		}
		set
		{
			_isVisible = value;
			// Runs on every set, even when the value is unchanged, so showing twice can start the
			// tutorial check twice.
			RSNGUITools.SetActive(missionReward.gameObject, _isVisible);
			// The tutorial check starts only when the panel is being shown and no tutorial is
			// currently displayed. Hiding never starts it.
			if (value && !ScreenManager.Get.tutorial.IsShow())
			{
				StartCoroutine(ShowTutorStatistic());
			}
		}
	}

	private IEnumerator ShowTutorStatistic()
	{
		// Skips one frame, so the check runs after the code that set Visible has finished its work
		// this frame.
		yield return null;
		PlayerTutorials.Instance.CheckStartTutorialMetaGame(TutorialNumber.NOT_COLLECT_FREE_STAR, false);
	}

	/// <summary>
	/// Builds a "collected/total" string with NGUI color tags. The collected number takes one tag
	/// when it equals the total and another otherwise, while the slash and total always take a
	/// third. For example, 5 of 8 takes the partial tag before 5, and 8 of 8 takes the complete
	/// tag.
	/// </summary>
	private string GetLabelForDetailStatistic(int collectedScore, int totalScore)
	{
		string arg = ((collectedScore != totalScore) ? "[F3CE8E]" : "[FCC725]");
		return string.Format("{0}{1}[-][FFA124]/{2}[-]", arg, collectedScore, totalScore);
	}

	/// <summary>
	/// Builds the PvE reward list in display order: gold, bonus gold, experience, stars, then one
	/// entry per gathered artifact with a positive count. Each helper returns null for a zero
	/// result, so a missing reward simply leaves no entry.
	/// </summary>
	private global::System.Collections.Generic.List<ExitLocationRewardElementData> GetPVEreward(CommandResult dropForceActiveStoryQuest)
	{
		global::System.Collections.Generic.List<ExitLocationRewardElementData> list = new global::System.Collections.Generic.List<ExitLocationRewardElementData>();
		ExitLocationRewardElementData goldEarned = GetGoldEarned();
		if (goldEarned != null)
		{
			list.Add(goldEarned);
		}
		ExitLocationRewardElementData goldEarnedBonus = GetGoldEarnedBonus();
		if (goldEarnedBonus != null)
		{
			list.Add(goldEarnedBonus);
		}
		CommandResult allGatheredItems = RunModeBonusManager.Get.GetAllGatheredItems(false);
		if (dropForceActiveStoryQuest != null)
		{
			// Merges the forced story-quest drop into the gathered items, so its artifacts are
			// counted together with the run's own loot below.
			allGatheredItems.add(dropForceActiveStoryQuest);
		}
		ExitLocationRewardElementData exp = GetExp(allGatheredItems);
		if (exp != null)
		{
			list.Add(exp);
		}
		// Collects the distinct positive artifact ids among this quest's reward items. A field
		// that does not parse leaves result at 0 after TryParse, so it is skipped.
		global::System.Collections.Generic.List<BonusItemData> rewardArtikulsList = PlayerQuest.Instance.GetRewardArtikulsList(_questId);
		global::System.Collections.Generic.List<int> list2 = new global::System.Collections.Generic.List<int>();
		for (int i = 0; i < rewardArtikulsList.Count; i++)
		{
			int result = -1;
			int.TryParse(rewardArtikulsList[i].field, out result);
			if (result > 0 && !list2.Contains(result))
			{
				list2.Add(result);
			}
		}
		ExitLocationRewardElementData stars = GetStars();
		if (stars != null)
		{
			list.Add(stars);
		}
		global::System.Collections.Generic.Dictionary<int, int> totalArtikuls = allGatheredItems.getTotalArtikuls();
		foreach (global::System.Collections.Generic.KeyValuePair<int, int> item in totalArtikuls)
		{
			// Artifacts whose total is zero or negative are not listed.
			if (item.Value <= 0)
			{
				continue;
			}
			ExitLocationRewardElementData exitLocationRewardElementData = new ExitLocationRewardElementData();
			BonusItemData bonusItemData = new BonusItemData();
			bonusItemData.type = "ARTIFACT";
			bonusItemData.field = item.Key.ToString();
			// A gathered artifact whose id is also one of this quest's rewards gets IsQuest set.
			if (list2.Contains(item.Key))
			{
				exitLocationRewardElementData.IsQuest = true;
			}
			exitLocationRewardElementData.ItemData = bonusItemData;
			exitLocationRewardElementData.Count = item.Value;
			list.Add(exitLocationRewardElementData);
		}
		return list;
	}

	/// <summary>
	/// Uses the same artifact conversion as the PvE loop but without quest marking. Returns null
	/// only when there is no gathered-items result, and an empty list when every count is zero or
	/// negative.
	/// </summary>
	private global::System.Collections.Generic.List<ExitLocationRewardElementData> GetRewardArtikulItems()
	{
		CommandResult allGatheredItems = RunModeBonusManager.Get.GetAllGatheredItems(false);
		if (allGatheredItems == null)
		{
			return null;
		}
		global::System.Collections.Generic.Dictionary<int, int> totalArtikuls = allGatheredItems.getTotalArtikuls();
		global::System.Collections.Generic.List<ExitLocationRewardElementData> list = new global::System.Collections.Generic.List<ExitLocationRewardElementData>();
		foreach (global::System.Collections.Generic.KeyValuePair<int, int> item in totalArtikuls)
		{
			if (item.Value <= 0)
			{
				continue;
			}
			ExitLocationRewardElementData exitLocationRewardElementData = new ExitLocationRewardElementData();
			BonusItemData bonusItemData = new BonusItemData();
			bonusItemData.type = "ARTIFACT";
			bonusItemData.field = item.Key.ToString();
			exitLocationRewardElementData.ItemData = bonusItemData;
			exitLocationRewardElementData.Count = item.Value;
			list.Add(exitLocationRewardElementData);
		}
		return list;
	}

	/// <summary>
	/// Every entry built here is flagged isPvP. Gold, honor and rating each appear only when
	/// positive. All three use the gold icon id, and the type string tells them apart. Artifacts
	/// and tutorial rewards are appended after them in that order.
	/// </summary>
	private global::System.Collections.Generic.List<ExitLocationRewardElementData> GetPVPreward()
	{
		global::System.Collections.Generic.List<ExitLocationRewardElementData> list = new global::System.Collections.Generic.List<ExitLocationRewardElementData>();
		int fullGoldBonus = GoldDropManager.Get.GetFullGoldBonus();
		if (fullGoldBonus > 0)
		{
			ExitLocationRewardElementData exitLocationRewardElementData = new ExitLocationRewardElementData();
			exitLocationRewardElementData.isPvP = true;
			BonusItemData bonusItemData = new BonusItemData();
			bonusItemData.type = "MONEY";
			bonusItemData.iconId = QuestIconStorage.GOLD_ICON;
			exitLocationRewardElementData.ItemData = bonusItemData;
			exitLocationRewardElementData.Count = fullGoldBonus;
			list.Add(exitLocationRewardElementData);
		}
		PlayerPVPRaiting playerRaiting = PlayerHouseNetwork.Get.PlayerRaiting;
		if (playerRaiting.AddHonor > 0)
		{
			ExitLocationRewardElementData exitLocationRewardElementData2 = new ExitLocationRewardElementData();
			exitLocationRewardElementData2.isPvP = true;
			BonusItemData bonusItemData2 = new BonusItemData();
			bonusItemData2.type = "HONOR";
			bonusItemData2.iconId = QuestIconStorage.GOLD_ICON;
			exitLocationRewardElementData2.ItemData = bonusItemData2;
			exitLocationRewardElementData2.Count = playerRaiting.AddHonor;
			list.Add(exitLocationRewardElementData2);
		}
		if (playerRaiting.AddScore > 0)
		{
			ExitLocationRewardElementData exitLocationRewardElementData3 = new ExitLocationRewardElementData();
			exitLocationRewardElementData3.isPvP = true;
			BonusItemData bonusItemData3 = new BonusItemData();
			bonusItemData3.type = "RATING";
			bonusItemData3.iconId = QuestIconStorage.GOLD_ICON;
			exitLocationRewardElementData3.ItemData = bonusItemData3;
			exitLocationRewardElementData3.Count = playerRaiting.AddScore;
			list.Add(exitLocationRewardElementData3);
		}
		global::System.Collections.Generic.List<ExitLocationRewardElementData> rewardArtikulItems = GetRewardArtikulItems();
		if (rewardArtikulItems != null)
		{
			list.AddRange(GetRewardArtikulItems());
		}
		global::System.Collections.Generic.List<ExitLocationRewardElementData> rewardForPvPTutor = PlayerHouse.GetRewardForPvPTutor();
		if (rewardForPvPTutor != null)
		{
			list.AddRange(rewardForPvPTutor);
		}
		return list;
	}

	/// <summary>
	/// Missing keys count as 0 in either map, so a source with no score shows 0/0. Because 0 equals
	/// 0, that row takes the complete colors. A source not handled by the switch keeps whatever
	/// caption its label already had.
	/// </summary>
	private void UpdateStatistic()
	{
		global::System.Collections.Generic.Dictionary<PlayerLevelInfo.ScoreSource, int> detailedScore = PlayerLevelInfo.Get.GetDetailedScore();
		global::System.Collections.Generic.Dictionary<PlayerLevelInfo.ScoreSource, int> totalDetailedScore = PlayerLevelInfo.Get.GetTotalDetailedScore();
		for (int i = 0; i < statisticElements.Length; i++)
		{
			int num = 0;
			if (detailedScore.ContainsKey(statisticElements[i].scoreSource))
			{
				num = detailedScore[statisticElements[i].scoreSource];
			}
			int num2 = 0;
			if (totalDetailedScore.ContainsKey(statisticElements[i].scoreSource))
			{
				num2 = totalDetailedScore[statisticElements[i].scoreSource];
			}
			statisticElements[i].statisticCount.text = GetLabelForDetailStatistic(num, num2);
			// The caption uses its own pair of tags, one for a complete row and another otherwise,
			// following the same equality rule as the count.
			string text = ((num != num2) ? "[F3CE8E]" : "[FFA124]");
			switch (statisticElements[i].scoreSource)
			{
			case PlayerLevelInfo.ScoreSource.BARREL:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_barrel"));
				break;
			case PlayerLevelInfo.ScoreSource.BONUS:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_bonus"));
				break;
			case PlayerLevelInfo.ScoreSource.COIN:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_coin"));
				break;
			case PlayerLevelInfo.ScoreSource.ELITE_ENEMY:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_elite"));
				break;
			case PlayerLevelInfo.ScoreSource.ENEMY:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_enemy"));
				break;
			case PlayerLevelInfo.ScoreSource.HEALTH:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_health"));
				break;
			case PlayerLevelInfo.ScoreSource.MANA:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_mana"));
				break;
			case PlayerLevelInfo.ScoreSource.OTHER:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_other"));
				break;
			case PlayerLevelInfo.ScoreSource.TRICK:
				statisticElements[i].statisticLabel.text = string.Format("{0}{1}[-]", text, LocalizationStorage.text("exit_location_window.statistic_trick"));
				break;
			}
		}
	}

	/// <summary>
	/// The quest id is stored first because GetPVEreward reads it. itemCount and rewardList are
	/// assigned before Setup, which gets the same count. The panel always opens on the reward page,
	/// with the statistic page hidden.
	/// </summary>
	public void UpdateResult(int questId, CommandResult dropForceActiveStoryQuest, bool isPvP)
	{
		_questId = questId;
		global::System.Collections.Generic.List<ExitLocationRewardElementData> list = ((!isPvP) ? GetPVEreward(dropForceActiveStoryQuest) : GetPVPreward());
		rewardScroll.itemCount = list.Count;
		rewardScroll.rewardList = list;
		rewardScroll.Setup(list.Count);
		ChangeReward(true);
		ChangeStatistic(false);
		statisticPickerLabel.text = LocalizationStorage.text("exit_location_window.statistic_padding");
		rewardPickerLabel.text = LocalizationStorage.text("exit_location_window.reward_padding");
		// The header shows the current score against the level's total, for example a caption
		// followed by 120/300.
		statisticLabel.text = string.Format("{0} {1}/{2}", LocalizationStorage.text("exit_location_window.statistic_caption"), PlayerLevelInfo.Get.currentScore, LevelState.Get.TotalScore);
		rewardLabel.text = LocalizationStorage.text("exit_location_window.reward_caption");
		UpdateStatistic();
	}

	/// <summary>
	/// Fades only the active page to zero alpha without deactivating it. The reward page is checked
	/// first. ChangeReward and ChangeStatistic restore alpha to 1 when they show a page.
	/// </summary>
	public void HideScroll(bool forward)
	{
		if (reward.gameObject.activeSelf)
		{
			reward.alpha = 0f;
		}
		else if (statistic.gameObject.activeSelf)
		{
			statistic.alpha = 0f;
		}
	}

	/// <summary>
	/// If neither page object is active, nothing happens. The page being left is turned off before
	/// the other is shown, so the arrows end in the state set by the shown page.
	/// </summary>
	public void SwithchScroll()
	{
		if (reward.gameObject.activeSelf)
		{
			ChangeReward(false);
			ChangeStatistic(true);
		}
		else if (statistic.gameObject.activeSelf)
		{
			ChangeStatistic(false);
			ChangeReward(true);
		}
	}

	/// <summary>
	/// Hides the statistic page first, so that ChangeReward's arrow setting (left off, right on) is
	/// the one that remains.
	/// </summary>
	public void ShowReward()
	{
		ChangeStatistic(false);
		ChangeReward(true);
	}

	/// <summary>
	/// Hides the reward page first, so that ChangeStatistic's arrow setting (left on, right off) is
	/// the one that remains.
	/// </summary>
	public void ShowStatistic()
	{
		ChangeReward(false);
		ChangeStatistic(true);
	}

	private void ChangeReward(bool isVisible)
	{
		if (isVisible)
		{
			reward.alpha = 1f;
			RSNGUITools.SetActive(reward.gameObject, true);
			rewardPickerLabel.color = activeColor;
			SetIndicator(rewardPickerLabel);
			// While the reward page is open, only the right arrow shows. The statistic page sets
			// the opposite pair, so the two pages act as left and right neighbours.
			UpdateArrows(true, 0, 1);
		}
		else
		{
			RSNGUITools.SetActive(reward.gameObject, false);
			rewardPickerLabel.color = disableColor;
			UpdateArrows(true, 1, 0);
		}
	}

	private void ChangeStatistic(bool isVisible)
	{
		if (isVisible)
		{
			statistic.alpha = 1f;
			RSNGUITools.SetActive(statistic.gameObject, true);
			statisticPickerLabel.color = activeColor;
			SetIndicator(statisticPickerLabel);
			UpdateArrows(true, 1, 0);
		}
		else
		{
			RSNGUITools.SetActive(statistic.gameObject, false);
			statisticPickerLabel.color = disableColor;
			UpdateArrows(true, 0, 1);
		}
	}

	/// <summary>
	/// value gates both arrows, and each arrow is shown only when its own count is positive. Every
	/// caller in this class passes true with a 0/1 pair.
	/// </summary>
	private void UpdateArrows(bool value, int countLeft = 0, int countRight = 0)
	{
		RSNGUITools.SetActive(arrows[0].gameObject, value && countLeft > 0);
		RSNGUITools.SetActive(arrows[1].gameObject, value && countRight > 0);
	}

	/// <summary>
	/// Centers the indicator on the target by setting its left and right anchor offsets to half its
	/// width either side of the target's local x. Truncation applies, so a width of 101 gives a
	/// half of 50. With a width of 100 and x at 40, the offsets are -10 and 90.
	/// </summary>
	private void SetIndicator(UIWidget target)
	{
		int num = (int)((float)indicatorSprite.width * 0.5f);
		indicatorSprite.leftAnchor.absolute = (int)target.transform.localPosition.x - num;
		indicatorSprite.rightAnchor.absolute = (int)target.transform.localPosition.x + num;
	}

	/// <summary>
	/// Marks the entry as a bonus and carries the maximum possible bonus gold in MaxCount. Returns
	/// null when the final bonus gold is zero or less.
	/// </summary>
	private ExitLocationRewardElementData GetGoldEarnedBonus()
	{
		ExitLocationRewardElementData exitLocationRewardElementData = new ExitLocationRewardElementData();
		BonusItemData bonusItemData = new BonusItemData();
		bonusItemData.type = "MONEY";
		bonusItemData.iconId = QuestIconStorage.GOLD_ICON;
		exitLocationRewardElementData.ItemData = bonusItemData;
		exitLocationRewardElementData.IsBonus = true;
		int finalBonusGold = GoldDropManager.Get.GetFinalBonusGold();
		exitLocationRewardElementData.Count = finalBonusGold;
		exitLocationRewardElementData.MaxCount = GoldDropManager.Get.GetMaxFinalBonusGold();
		if (finalBonusGold <= 0)
		{
			return null;
		}
		return exitLocationRewardElementData;
	}

	/// <summary>
	/// The count is base gold plus equipment gold. When equipment gold is present, the entry is
	/// flagged as a bonus and BonusCount takes the MODIFIER_GOLD skill value truncated to int. Only
	/// base gold decides whether null is returned, so base 0 with equipment 20 gives null, while
	/// base 50 with equipment 20 gives a count of 70.
	/// </summary>
	private ExitLocationRewardElementData GetGoldEarned()
	{
		ExitLocationRewardElementData exitLocationRewardElementData = new ExitLocationRewardElementData();
		BonusItemData bonusItemData = new BonusItemData();
		bonusItemData.type = "MONEY";
		bonusItemData.iconId = QuestIconStorage.GOLD_ICON;
		exitLocationRewardElementData.ItemData = bonusItemData;
		int fullGoldBonus = GoldDropManager.Get.GetFullGoldBonus();
		exitLocationRewardElementData.Count = fullGoldBonus;
		int finalBonusGoldFromEquipment = GoldDropManager.Get.GetFinalBonusGoldFromEquipment();
		if (finalBonusGoldFromEquipment > 0)
		{
			exitLocationRewardElementData.IsBonus = true;
			exitLocationRewardElementData.Count += finalBonusGoldFromEquipment;
			exitLocationRewardElementData.BonusCount = (int)PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_GOLD", true);
		}
		if (fullGoldBonus <= 0)
		{
			return null;
		}
		return exitLocationRewardElementData;
	}

	/// <summary>
	/// Follows the same pattern as GetGoldEarned but uses the experience controller and the
	/// MODIFIER_EXP skill. Base experience of zero or less returns null, whatever the equipment
	/// bonus is.
	/// </summary>
	private ExitLocationRewardElementData GetExp(CommandResult commandResult)
	{
		ExitLocationRewardElementData exitLocationRewardElementData = new ExitLocationRewardElementData();
		BonusItemData bonusItemData = new BonusItemData();
		bonusItemData.type = "SKILL";
		bonusItemData.iconId = QuestIconStorage.EXPERIENCE_ICON;
		exitLocationRewardElementData.ItemData = bonusItemData;
		int fullExperienceBonus = ExperienceDropController.Get.GetFullExperienceBonus();
		exitLocationRewardElementData.Count = fullExperienceBonus;
		int finalBonusGoldFromEquipment = ExperienceDropController.Get.GetFinalBonusGoldFromEquipment();
		if (finalBonusGoldFromEquipment > 0)
		{
			exitLocationRewardElementData.IsBonus = true;
			exitLocationRewardElementData.Count += finalBonusGoldFromEquipment;
			exitLocationRewardElementData.BonusCount = (int)PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_EXP", true);
		}
		if (fullExperienceBonus <= 0)
		{
			return null;
		}
		return exitLocationRewardElementData;
	}

	/// <summary>
	/// The star entry has no ItemData, only an icon id, and its MaxCount is fixed at 3. Zero stars
	/// produce no entry.
	/// </summary>
	private ExitLocationRewardElementData GetStars()
	{
		int starCount = PlayerLevelInfo.Get.GetResultScore().StarCount;
		if (starCount < 1)
		{
			return null;
		}
		ExitLocationRewardElementData exitLocationRewardElementData = new ExitLocationRewardElementData();
		exitLocationRewardElementData.IsQuest = false;
		exitLocationRewardElementData.IconId = QuestIconStorage.STARS;
		exitLocationRewardElementData.Count = starCount;
		exitLocationRewardElementData.MaxCount = 3;
		return exitLocationRewardElementData;
	}
}
