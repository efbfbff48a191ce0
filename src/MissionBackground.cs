using UnityEngine;

/// <summary>
/// Picks the splash pictures of a quest for the enter and exit screens: the parts come from the
/// quest's main goal (enter) or exit goal (exit).
/// </summary>
public class MissionBackground
{
	/// <summary>
	/// Splash shown on the exit screen after a failed run.
	/// </summary>
	private const int FailMissionSplashId = 54;

	private static MissionBackground _instance;

	public static MissionBackground instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MissionBackground();
			}
			return _instance;
		}
	}

	private static int GetPartId(QuestGoalData goal, MissionBackgroundPart part)
	{
		if (goal == null)
		{
			return 0;
		}
		switch (part)
		{
			case MissionBackgroundPart.HERO:
				return goal.backgroungPartHero;
			case MissionBackgroundPart.ENEMY:
				return goal.backgroungPartEnemy;
			default:
				return goal.backgroung;
		}
	}

	public SplashScreenData GetBackgroundPart(MissionBackgroundPart part, int questId)
	{
		QuestGoalData goal = player.PlayerQuest.Instance.GetMainGoalFromQuest(questId);
		return SplashScreenStorage.Get.getPartById(GetPartId(goal, part));
	}

	public SplashScreenData GetBackgroundPartForExit(MissionBackgroundPart part, int questId)
	{
		QuestGoalData goal = player.PlayerQuest.Instance.GetExitGoalFromQuest(questId);
		SplashScreenData data = SplashScreenStorage.Get.getPartById(GetPartId(goal, part));
		if (data == null)
		{
			data = GetBackgroundPart(part, questId);
		}
		return data;
	}

	public Texture GetBackgroundImage(int questId)
	{
		SplashScreenData data = GetBackgroundPart(MissionBackgroundPart.BACKGROUND, questId);
		return data == null ? null : data.GetSprite();
	}

	public SplashScreenData GetTextureDataForFailMission()
	{
		return SplashScreenStorage.Get.getPartById(FailMissionSplashId);
	}
}
