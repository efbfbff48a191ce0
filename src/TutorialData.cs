/*
 * A tutorial row whose steps collection TutorialStorage fills, attaching each step row to the
 * tutorial whose Id matches the step's TutorialId.
 */
using System.Collections.Generic;
using evbenia;

/// <summary>
/// A tutorial and its steps (tutorial_steps rows, in Step order by GetSortedSteps).
/// </summary>
public sealed class TutorialData : AbstractStorageData
{
	public TutorialData()
	{
		// Created here, so a tutorial with no step rows has an empty collection, not null.
		steps = new SubStorage<TutorialStep>();
	}

	[DataStorageMetaInfo("id")] public int Id { get; set; }
	[DataStorageMetaInfo("code")] public string Code { get; set; }
	[DataStorageMetaInfo("quest_id")] public int QuestId { get; set; }
	[DataStorageMetaInfo("block_by_active_meta_quest")] public int BlockByActiveMetaQuest { get; set; }
	[DataStorageMetaInfo("block_by_fin_meta_quest")] public int BlockByFinMetaQuest { get; set; }

	public SubStorage<TutorialStep> steps { get; private set; }

	public List<TutorialStep> GetSortedSteps()
	{
		// Sorts a copy, so the steps collection keeps its own order.
		List<TutorialStep> sorted = new List<TutorialStep>(steps);
		sorted.Sort((a, b) => a.Step.CompareTo(b.Step));
		return sorted;
	}

	public TutorialStep GetTutorialStep(int step)
	{
		// Returns the first step with that number; with duplicates, later ones are never returned.
		for (int i = 0; i < steps.Count; i++)
		{
			if (steps[i].Step == step)
			{
				return steps[i];
			}
		}
		return null;
	}

	public TutorialStep GetTutorialStep(string code)
	{
		for (int i = 0; i < steps.Count; i++)
		{
			if (steps[i].Code == code)
			{
				return steps[i];
			}
		}
		return null;
	}
}
