/*
 * Collects run-mode rewards into one lazily created CommandResult and pushes their effects into
 * the game: gold goes through GoldDropManager, health, mana and rage change the player's stats,
 * experience goes to ExperienceDropController, and items are merged into the gathered result. When
 * drops are shown, score events are fired either per item or in stepped coroutine updates run on
 * GameManager. GetAllGatheredItems hands back the gathered result and by default clears it, along
 * with the flag that lets SaveLocationBonus run once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class RunModeBonusManager
{
	static private RunModeBonusManager _instance;

	/// <summary>
	/// Built lazily by SaveArtikul or SaveResultByBonus; null until something is gathered and again
	/// after Reset.
	/// </summary>
	private evbenia.network.CommandResult _gatheredItems;
	private GameManager                    _gameManager;
	private bool                           _isLocationBonusSaved;

	/// <summary>
	/// One payload and one EventData are reused for every score event; each is fired and committed
	/// before the next fill overwrites them.
	/// </summary>
	private ArtifactsDropScoreEvent _dropScoreParam = new ArtifactsDropScoreEvent();
	private evbenia.EventData      _eventData      = new evbenia.EventData(null);

	public RunModeBonusManager()
	{
		_gameManager = GameManager.Get;
		Reset();
	}

	static public RunModeBonusManager Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RunModeBonusManager();
			}
			return _instance;
		}
	}

	public void Reset()
	{
		_gatheredItems = null;
		_isLocationBonusSaved = false;
	}

	/// <summary>
	/// Only the first call after a Reset is applied, and it never shows drops.
	/// </summary>
	public void SaveLocationBonus(evbenia.network.CommandResult res)
	{
		if (!_isLocationBonusSaved)
		{
			_isLocationBonusSaved = true;
			SaveResultByBonus(res, false);
		}
	}

	public int GetCountItemsInResultBonus(int artikulId)
	{
		// Outside run mode the gathered counts are not reported, even if items were saved.
		if (ScreenManager.Get == null || !ScreenManager.Get.isRunMode)
		{
			return 0;
		}

		if (_gatheredItems == null)
		{
			return 0;
		}
		Dictionary<int, int> artikuls = _gatheredItems.getTotalArtikuls();
		if (artikuls.ContainsKey(artikulId))
		{
			return artikuls[artikulId];
		}
		return 0;
	}

	public void SaveArtikul(int artikulId, int count)
	{
		if (_gatheredItems == null)
		{
			_gatheredItems = new evbenia.network.CommandResult(0);
		}

		_gatheredItems.changeArtikul(artikulId, count);
	}

	public void SaveResultByBonus(evbenia.network.CommandResult res, bool showDrop = true,
		bool                                                      showAnimateResorce = true)
	{
		Dictionary<int, int> resources = res.getTotalMoneys();
		int gold = 0;
		// Key 1 of the money totals is read as gold and adjusted by GoldDropManager.GetGold before
		// being added to earnedGold.
		if (resources.ContainsKey(1))
		{
			gold = resources[1];
			gold = GoldDropManager.Get.GetGold(gold);
		}

		GoldDropManager.Get.earnedGold += gold;

		if ((gold > 0) && showDrop)
		{
			_gameManager.StartCoroutine(ShowElement(gold, ArtifactsDropScoreEvent.ElementType.Money,
				GoldDropManager.Get.earnedGold));
		}

		Dictionary<int, int> artikuls = res.getTotalArtikuls();
		if (_gatheredItems == null)
		{
			_gatheredItems = new evbenia.network.CommandResult(0);
		}

		// Each item count is merged even when showDrop is false; only the score event is skipped.
		foreach (KeyValuePair<int, int> pair in artikuls)
		{
			_gatheredItems.changeArtikul(pair.Key, pair.Value);
			if (showDrop)
			{
				_dropScoreParam.elementType = ArtifactsDropScoreEvent.ElementType.Item;
				_dropScoreParam.count = pair.Value;
				_dropScoreParam.artikulId = pair.Key;
				_eventData.Data = _dropScoreParam;
				evbenia.EventManager.Get.FireEvent(RunModeEvents.AddItemScore, _eventData);
				evbenia.EventManager.Get.CommitSyncEvents();
			}
		}

		Dictionary<string, evbenia.network.CommandResult.SkillChange> skills = res.getTotalSkills();
		foreach (KeyValuePair<string, evbenia.network.CommandResult.SkillChange> pair in skills)
		{
			string skillName = pair.Key;
			if (skillName == "HIT_POINTS_ADD")
			{
				player.PlayerLevelInfo.Get.HitPoints += pair.Value.Value;
				int count = pair.Value.Value;
				// When hit points end exactly at the maximum, the shown amount becomes 1; the
				// totem animation still needs a positive amount and hit points below the maximum.
				if (player.PlayerLevelInfo.Get.HitPoints == player.PlayerLevelInfo.Get.HitPointMax)
				{
					count = 1;
				}
				if (showDrop)
				{
					_gameManager.StartCoroutine(ShowElement(count, ArtifactsDropScoreEvent.ElementType.Health,
						player.PlayerLevelInfo.Get.HitPoints));
				}
				if ((count > 0) && (player.PlayerLevelInfo.Get.HitPoints < player.PlayerLevelInfo.Get.HitPointMax))
				{
					ShowAnimationDropInTotem(QuestIconStorage.HEALTH_ICON);
				}
			}
			else if (skillName == "MANA_ADD")
			{
				player.PlayerLevelInfo.Get.currentMana += pair.Value.Value;
				int count = pair.Value.Value;
				if (player.PlayerLevelInfo.Get.currentMana == player.PlayerLevelInfo.Get.maxMana)
				{
					count = 1;
				}
				if (showDrop)
				{
					_gameManager.StartCoroutine(ShowElement(count, ArtifactsDropScoreEvent.ElementType.Mana,
						player.PlayerLevelInfo.Get.currentMana));
				}
				if ((count > 0) && (player.PlayerLevelInfo.Get.currentMana < player.PlayerLevelInfo.Get.maxMana))
				{
					ShowAnimationDropInTotem(QuestIconStorage.MANA_ICON);
				}
			}
			else if (skillName == "RAGE_ADD")
			{
				player.PlayerLevelInfo.Get.currentRage += pair.Value.Value;
				int count = pair.Value.Value;
				if (player.PlayerLevelInfo.Get.currentRage == player.PlayerLevelInfo.Get.MaxRage)
				{
					count = 1;
				}
				if (showDrop)
				{
					_gameManager.StartCoroutine(ShowElement(count, ArtifactsDropScoreEvent.ElementType.Rage,
						player.PlayerLevelInfo.Get.currentRage));
				}
				// Only the rage branch also checks showAnimateResorce.
				if ((count > 0) && (player.PlayerLevelInfo.Get.currentRage < player.PlayerLevelInfo.Get.MaxRage) &&
				    showAnimateResorce)
				{
					ShowAnimationDropInTotem(QuestIconStorage.RAGE_ICON);
				}
			}
			else if (skillName == "EXP")
			{
				ExperienceDropController.Get.earnedExperience += pair.Value.Value;
				// The display steps toward the new experience total, while the step size comes
				// from the amount just gained.
				int count = ExperienceDropController.Get.earnedExperience;
				if (showDrop)
				{
					_gameManager.StartCoroutine(ShowElement(pair.Value.Value, ArtifactsDropScoreEvent.ElementType.Experience,
						count));
				}
			}
		}
	}

	public evbenia.network.CommandResult GetAllGatheredItems(bool isNeedReset = true)
	{
		// Returns null when nothing was gathered since the last Reset.
		evbenia.network.CommandResult gatheredItems = _gatheredItems;
		if (isNeedReset)
		{
			Reset();
		}

		return gatheredItems;
	}

	private void ShowAnimationDropInTotem(int resourceId)
	{
		if (RunModeScreen.Get == null)
		{
			return;
		}
		RunModeScreen.Get.AnimateResourceCollect(resourceId);
	}

	private IEnumerator ShowElement(int value, ArtifactsDropScoreEvent.ElementType elementType, int max)
	{
		// The value is split into five rounded-up parts: 12 gives parts of 3, so the remainder
		// goes 12, 9, 6, 3, 0 and the events report max minus 9, 6, 3 and 0, four in all, 0.1 s
		// apart. A value of 0 or less fires nothing.
		int onePart = (int) Mathf.Ceil(value / 5f);
		int allBank = value;
		while (allBank > 0)
		{
			allBank -= onePart;
			if (allBank < 0)
			{
				allBank = 0;
			}
			_dropScoreParam.elementType = elementType;
			_dropScoreParam.count = max - allBank;
			_dropScoreParam.artikulId = -1;
			_eventData.Data = _dropScoreParam;
			evbenia.EventManager.Get.FireEvent(RunModeEvents.AddItemScore, _eventData);
			evbenia.EventManager.Get.CommitSyncEvents();
			yield return new WaitForSeconds(0.1f);
		}
	}
}
