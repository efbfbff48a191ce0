/*
 * Holds the achievements and their goals, each in its own lazily created storage with a unique id
 * index. Goals are also grouped by type. AchievementStorage reads AchievementGoalsStorage's rows
 * to collect the goals of an achievement picked by its platform id.
 */
using System.Collections.Generic;
using evbenia;

namespace Network.SocCommand
{
	public sealed class AchievementIdIndex : HashUniqueIndex<AchievementData, int>
	{
		public override int GetIndexField(AchievementData data)
		{
			return data.id;
		}
	}

	[DataStorageMetaInfo("achievements")]
	public sealed class AchievementStorage : AbstractDataStorage<AchievementData>
	{
		private static AchievementStorage _instance;

		public static AchievementStorage Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AchievementStorage();
				}
				return _instance;
			}
		}

		public AchievementStorage()
		{
			AddIndex(new AchievementIdIndex());
		}

		public AchievementData GetAchievment(int id)
		{
			return SearchItemIntKey(0, id);
		}

		/// <summary>
		/// The goals of the achievement with that platform id; empty when there is none.
		/// </summary>
		public List<AchievementGoalsData> GetAchiveGoalsByGoogleId(string googlePlayId)
		{
			List<AchievementGoalsData> result = new List<AchievementGoalsData>();
			for (int i = 0; i < objects.Count; i++)
			{
				// The string comparison is ordinal. Every achievement sharing the id adds its
				// goals, and a null argument matches achievements whose id is also null.
				if (objects[i].googlePlayId == googlePlayId)
				{
					// Every goal row is scanned for each matching achievement, so the cost grows
					// with the number of achievements times the number of goals.
					for (int j = 0; j < AchievementGoalsStorage.Get.Size(); j++)
					{
						AchievementGoalsData goal = AchievementGoalsStorage.Get.ObjectAt(j);
						if (goal.achievId == objects[i].id)
						{
							result.Add(goal);
						}
					}
				}
			}
			return result;
		}
	}

	public sealed class AchievementGoalsIdIndex : HashUniqueIndex<AchievementGoalsData, int>
	{
		public override int GetIndexField(AchievementGoalsData data)
		{
			return data.id;
		}
	}

	public sealed class AchievementGoalsTypeIndex : HashIndex<AchievementGoalsData, int>
	{
		public override int GetIndexField(AchievementGoalsData data)
		{
			return data.type;
		}
	}

	[DataStorageMetaInfo("achievement_goals")]
	public sealed class AchievementGoalsStorage : AbstractDataStorage<AchievementGoalsData>
	{
		private static AchievementGoalsStorage _instance;

		public static AchievementGoalsStorage Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new AchievementGoalsStorage();
				}
				return _instance;
			}
		}

		public AchievementGoalsStorage()
		{
			AddIndex(new AchievementGoalsIdIndex());
			AddIndex(new AchievementGoalsTypeIndex());
		}

		public AchievementGoalsData GetAchievmentGoal(int id)
		{
			return SearchItemIntKey(0, id);
		}

		public List<AchievementGoalsData> GetAchievmentGoals(int type)
		{
			// The grouped list from the type index is returned as it is, without the empty-list
			// fallback that EquipmentStorage applies.
			return SearchList<int>(1, type);
		}
	}
}
