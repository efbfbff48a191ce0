/*
 * Defines the quest records read from storage: conditions, links, goals and quests, plus a small
 * Pair struct. A QuestData owns sub-storages for its goals, links, drops, actions and conditions,
 * and its lookups reach out to the group and icon storages. QuestGoalData passes its goalType
 * through QuestGoalTypeStorage to get a goal kind. It then builds display text from localization
 * and from the location, item or set storage that kind selects. Textures fall back in order from
 * the quest's own icon, to its first goal's icon, to a default.
 */
using evbenia;
using UnityEngine;

#region QuestConditionData

public sealed class QuestConditionData : AbstractStorageData
{
	/// <summary>
	/// This field has no DataStorageMetaInfo attribute, so it is not one of the stored columns, and
	/// it starts false.
	/// </summary>
	public bool isAlternativeBuy = false;

	[DataStorageMetaInfo("quest_id", false)]
	public int questId { get; set; }

	[DataStorageMetaInfo("condition_type", false)]
	public int conditionType { get; set; }

	[DataStorageMetaInfo("value1", false)]
	public int value1 { get; set; }

	[DataStorageMetaInfo("value2", false)]
	public int value2 { get; set; }

	[DataStorageMetaInfo("value3", false)]
	public int value3 { get; set; }

	public enum QuestConditionType
	{
		LEVEL = 1,           //< level
		QUEST = 2,
		ARTIKUL = 3,
		EQUIPED_GEAR = 4,
		COLLECTION_CHARGE = 5,
		TRICK = 6,
		CONTRACTS = 7,
		STARS = 8,		   //< need stars
		PVP_HONOUR = 9,	   //< count honour
		/// <summary>
		/// These two aliases share the values 2 and 7 with QUEST and CONTRACTS, so a switch over
		/// this enum can hold only one label for each of those values.
		/// </summary>
		GO_TO_QUEST = QUEST,
		NEED_COMPLETE_CONTRACTS = CONTRACTS,
	}
}
#endregion

#region QuestLinkData
public sealed class QuestLinkData : AbstractStorageData
{
	[DataStorageMetaInfo("id", false)]
	public int id { get; set; }

	[DataStorageMetaInfo("need_quest_id", false)]
	public int needQuestId { get; set; }

	[DataStorageMetaInfo("quest_id", false)]
	public int questId { get; set; }
};
#endregion

/// <summary>
/// This is a mutable struct, so setting First or Second changes the variable it is called on. That
/// is why a Pair held in a local can be edited in place, as getNameAndDescription does.
/// </summary>
public struct Pair<T1, T2>
{
	public Pair(T1 first, T2 second)
	{
		First = first;
		Second = second;
	}

	public T1 First { get; set; }
	public T2 Second { get; set; }
}


#region QuestGoalData
public sealed class QuestGoalData : AbstractStorageData
{
	[DataStorageMetaInfo("fin_price", false)]
	public int finPrice { get; set; }

	[DataStorageMetaInfo("quest_id", false)]
	public int questId { get; set; }

	[DataStorageMetaInfo("counter", false)]
	public int counter { get; set; }

	[DataStorageMetaInfo("counter_max", false)]
	public int counterMax { get; set; }

	[DataStorageMetaInfo("buy_cnt", false)]
	public int buyCnt { get; set; }

	[DataStorageMetaInfo("value5", false)]
	public int value5 { get; set; }

	[DataStorageMetaInfo("value4", false)]
	public int value4 { get; set; }

	[DataStorageMetaInfo("value3", false)]
	public int value3 { get; set; }

	[DataStorageMetaInfo("value2", false)]
	public int value2 { get; set; }

	[DataStorageMetaInfo("value1", false)]
	public int value1 { get; set; }

	[DataStorageMetaInfo("flags", false)]
	public int flags { get; set; }

	[DataStorageMetaInfo("id", false)]
	public int id { get; set; }

	[DataStorageMetaInfo("fin_price_type", false)]
	public int finPriceType { get; set; }

	[DataStorageMetaInfo("goal", false)]
	public string goal { get; set; }

	[DataStorageMetaInfo("goal_type", false)]
	public int goalType { get; set; }

	/// <summary>
	/// The three splashscreen id columns load into properties named backgroung, backgroungPartHero
	/// and backgroungPartEnemy.
	/// </summary>
	[DataStorageMetaInfo("splashscreen1_id", false)]
	public int backgroung { get; set; }

	[DataStorageMetaInfo("splashscreen2_id", false)]
	public int backgroungPartHero { get; set; }

	[DataStorageMetaInfo("splashscreen3_id", false)]
	public int backgroungPartEnemy { get; set; }

	[DataStorageMetaInfo("sequence", false)]
	public int sequence { get; set; }

	[DataStorageMetaInfo("description", false)]
	public string description { get; set; }

	[DataStorageMetaInfo("bonus_id", false)]
	public int bonusId { get; set; }

	[DataStorageMetaInfo("abs_counter", false)]
	public int absCounter { get; set; }

	[DataStorageMetaInfo("probability", false)]
	public int probability { get; set; }

	/// <summary>
	/// goalType is the id of a quest_goal_types row; this method returns that row's goal column, or
	/// 20 when no row has that id.
	/// </summary>
	public int GetGoalType()
	{
		QuestGoalTypeData data = QuestGoalTypeStorage.Get.getGoal(this.goalType);
		if (data == null)
		{
			return 20;
		}

		return data.goal;
	}

	public Pair<string, string> getNameAndDescription()
	{
		// Both parts start as "unknown" and stay that way when no goal type row exists, unless a
		// case of the switch below sets them.
		Pair<string, string> result = new Pair<string, string>("unknown", "unknown");

		QuestGoalTypeData questType = QuestGoalTypeStorage.Get.getGoal(goalType);
		if (questType != null)
		{
			result.First = LocalizationStorage.text(questType.title);
			result.Second = LocalizationStorage.text(questType.description);
		}
		
		// The switch uses the mapped goal kind, not goalType itself. In the token cases value1 is
		// the id of a location, item or set, and that record's title replaces the token in the
		// localized description; nothing changes when the id is not found.
		switch((QuestGoalType)GetGoalType())
		{
		case QuestGoalType.FIND_OUT:
			{
				// The location title is passed on as stored, while the LOCATION_ML case below runs
				// it through LocalizationStorage first.
				LocationData location = LocationsStorage.Get.getLocation(value1);
				if (location != null)
					result.Second = QuestsStorage.Get.replaceTokenInDescription(result.Second, location.title);
			}
			break;
		case QuestGoalType.ARTIFACT_RELATIVE:
		case QuestGoalType.FIND_ARTIKUL:
		{
			ArtikulData artikul = ArtikulsStorage.Get.artikul(value1);
			if(artikul != null)
				result.Second = QuestsStorage.Get.replaceTokenInDescription(result.Second, artikul.title);
		}
		break;
		
		case QuestGoalType.SET_CHARGE:
		case QuestGoalType.SET_CHARGE_RELATIVE:
		{
			SetData currentSet = SetStorage.Get.getSet(value1);
			if (currentSet != null)
				result.Second = QuestsStorage.Get.replaceTokenInDescription(result.Second, currentSet.title);
		}
		break;
		case QuestGoalType.LOCATION_ML:
		{
			// value1 is the location id and value2 is the second argument of getML. This case replaces
			// the whole description with the localized location title instead of filling a token.
			LocationData location = LocationsStorage.Get.getLocation(value1);
			LocationMLData currentml = null;
			if (location != null)
			{
				result.Second = LocalizationStorage.text(location.title);
				currentml = location.getML(0, value2);
			}
			
			// currentml can only be non-null when the location exists. For example, a localized
			// goal title "Clear" and a localized ml title "Hard" give "Clear Hard".
			if (currentml != null)
				result.First += " " + LocalizationStorage.text(currentml.title);
		}
		break;
		}
		
		return result ;
	}
	
	public Texture2D getIconTexture()
	{
		// The icon is always general icon 43, whatever the goal, and null comes back when that row
		// is missing.
		QuestIconData icon = QuestIconStorage.Get.getGeneralIcon(43);
		if (icon != null)
			return icon.GetTexture();
		
		return null;
	}
	/// <summary>
	/// flags is a bit set: bit 1 marks the main goal, bit 2 hides the status in the mission when
	/// set, bit 4 shows the counter in percent, and bit 8 ignores the current point. With flags = 5
	/// the goal is main, shows its status and counts in percent.
	/// </summary>
	public bool IsMainGoal()
	{
		return ((this.flags & 1) > 0);
	}
	public bool IsShowStatusInMission()
	{
		return ((flags & 2) == 0);
	}
	public bool IsCounterInPercent()
	{
		return ((flags & 4) > 0);
	}
	public bool IsIgnoreCurrentPoint()
	{
		return ((flags & 8) > 0);
	}
}
#endregion

#region QuestData
public sealed class QuestData : AbstractStorageData, IContentGroupItem
{
	/// <summary>
	/// The three constants are the int values of QuestType members, so they can be compared with
	/// the int type column.
	/// </summary>
	public const int BATTLE = (int)QuestType.NORMAL;
	public const int HISTORY = (int)QuestType.STORY;
	public const int SIDE = (int)QuestType.SIDE;

	public enum Status
	{
		New = 0,
		Active = 1,
		Complete = 2,
		Closed = 3
	}

	public QuestData()
	{
		// Every sub-storage is created empty here and the setters are private, so these references
		// are never null and never replaced after construction.
		goalsList = new SubStorage<QuestGoalData>();
		linksList = new SubStorage<QuestLinkData>();
		dropsList = new SubStorage<QuestDropData>();
		actionsList = new SubStorage<QuestActionData>();
		conditionsList = new SubStorage<QuestConditionData>();
	}

	[DataStorageMetaInfo("time_end", false)]
	public int timeEnd { get; set; }

	[DataStorageMetaInfo("drop_cnt", false)]
	public int dropCnt { get; set; }

	[DataStorageMetaInfo("fin_replic", false)]
	public string finReplic { get; set; }

	[DataStorageMetaInfo("need_artikul_id", false)]
	public int needArtikulId { get; set; }

	[DataStorageMetaInfo("need_artikul_grade", false)]
	public int needArtikulGrade { get; set; }

	[DataStorageMetaInfo("time_add", false)]
	public int timeAdd { get; set; }

	[DataStorageMetaInfo("need_level_min", false)]
	public int needLevelMin { get; set; }

	[DataStorageMetaInfo("id", false)]
	public int id { get; set; }

	[DataStorageMetaInfo("time_add_price", false)]
	public int timeAddPrice { get; set; }

	[DataStorageMetaInfo("npc_id", false)]
	public int npcId { get; set; }

	[DataStorageMetaInfo("counter", false)]
	public int counter { get; set; }

	[DataStorageMetaInfo("time_start", false)]
	public int timeStart { get; set; }

	[DataStorageMetaInfo("title", false)]
	public string title { get; set; }

	[DataStorageMetaInfo("need_room_id", false)]
	public int needlocationId { get; set; }

	[DataStorageMetaInfo("bonus_id", false)]
	public int bonusId { get; set; }

	[DataStorageMetaInfo("priority", false)]
	public int priority { get; set; }

	[DataStorageMetaInfo("ltime", false)]
	public int ltime { get; set; }

	[DataStorageMetaInfo("type", false)]
	public int type { get; set; }

	[DataStorageMetaInfo("need_room_ml", false)]
	public int needLocationMl { get; set; }

	[DataStorageMetaInfo("need_room_ml_max", false)]
	public int needLocationMlMax { get; set; }

	[DataStorageMetaInfo("icon", false)]
	public string icon { get; set; }

	[DataStorageMetaInfo("need_level_max", false)]
	public int needLevelMax { get; set; }

	[DataStorageMetaInfo("start_replic", false)]
	public string startReplic { get; set; }

	[DataStorageMetaInfo("hint", false)]
	public string hint { get; set; }

	[DataStorageMetaInfo("difficulty", false)]
	public int difficulty { get; set; }

	[DataStorageMetaInfo("flags", false)]
	public int flags { get; set; }

	[DataStorageMetaInfo("timeout", false)]
	public int timeout { get; set; }

	[DataStorageMetaInfo("group_id", false)]
	public int groupId { get; set; }

	[DataStorageMetaInfo("fin_need_money_type", false)]
	public int finNeedMoneyType { get; set; }

	[DataStorageMetaInfo("fin_need_money", false)]
	public int finNeedMoney { get; set; }

	[DataStorageMetaInfo("v_prod", false)]
	public int vProd { get; set; }

	[DataStorageMetaInfo("weight", false)]
	public int weight { get; set; }

	[DataStorageMetaInfo("star0_exp", false)]
	public int star0_exp { get; set; }

	/// <summary>
	/// This property has no DataStorageMetaInfo attribute, so it is not filled from a column.
	/// </summary>
	public bool isBlockedGroupContent { get; set; }

	[DataStorageMetaInfo("start_bonus_id", false)]
	public int startBonusId
	{
		get;
		set;
	}

	[DataStorageMetaInfo("gold_pool", false)]
	public int goldPool { get; set; }

	[DataStorageMetaInfo("level_gold_pool", false)]
	public int levelGold { get; set; }

	[DataStorageMetaInfo("gold_weight", false)]
	public int goldWeight { get; set; }


	[DataStorageMetaInfo("marker", false)]
	public string markerID { get; set; }

	[DataStorageMetaInfo("start_replic_cond", false)]
	public string startReplicCondition { get; set; }
	[DataStorageMetaInfo("star0_gold", false)]
	public int star0_gold { get; set; }
	[DataStorageMetaInfo("star1_exp", false)]
	public int star1_exp { get; set; }
	[DataStorageMetaInfo("star1_gold", false)]
	public int star1_gold { get; set; }
	[DataStorageMetaInfo("star1_score", false)]
	public int star1_score { get; set; }
	[DataStorageMetaInfo("star2_exp", false)]
	public int star2_exp { get; set; }
	[DataStorageMetaInfo("star2_gold", false)]
	public int star2_gold { get; set; }
	[DataStorageMetaInfo("star2_score", false)]
	public int star2_score { get; set; }
	[DataStorageMetaInfo("star3_exp", false)]
	public int star3_exp { get; set; }
	[DataStorageMetaInfo("star3_gold", false)]
	public int star3_gold { get; set; }
	[DataStorageMetaInfo("star3_score", false)]
	public int star3_score { get; set; }
	[DataStorageMetaInfo("npc2_id", false)]
	public int npc2Id { get; set; }
	[DataStorageMetaInfo("exp_pool", false)]
	public int experiencePool { get; set; }

	[DataStorageMetaInfo("level_exp_pool", false)]
	public int levelExperience { get; set; }

	[DataStorageMetaInfo("exp_weight", false)]
	public int experienceWeight { get; set; }

	[DataStorageMetaInfo("mana_weight", false)]
	public int manaWeight { get; set; }

	[DataStorageMetaInfo("complete_button_gold", false)]
	public int completeButtonGold { get; set; }

	[DataStorageMetaInfo("need_stars", false)]
	public int needStars { get; set; }

	[DataStorageMetaInfo("need_mana", false)]
	public int needMana { get; set; }

	[DataStorageMetaInfo("damage_modifier", false)]
	public int damageModifier { get; set; }

	[DataStorageMetaInfo("difficulty_header_id", false)]
	public int difficultyHeaderId { get; set; }

	/// <summary>
	/// This is bit 16 of the quest's flags; QuestGoalData reads bits 1 to 8 of its own separate
	/// flags field.
	/// </summary>
	public bool IsNeedPlayUp()
	{
		return (flags & 16) > 0;
	}

	#region SubStorage

	public SubStorage<QuestGoalData> goalsList
	{
		get;
		private set;
	}

	public SubStorage<QuestLinkData> linksList
	{
		get;
		private set;
	}

	public SubStorage<QuestDropData> dropsList
	{
		get;
		private set;
	}

	public SubStorage<QuestActionData> actionsList
	{
		get;
		private set;
	}

	public SubStorage<QuestConditionData> conditionsList
	{
		get;
		private set;
	}

	#endregion

	/// <summary>
	/// A linear scan in list order that returns the first goal whose id matches, or null. The
	/// parameter is the goal's own id, not its goalType.
	/// </summary>
	public QuestGoalData getGoal(int goalId)
	{
		for (int i = 0; i < goalsList.Count; i++)
		{
			QuestGoalData goal = goalsList[i];
			if (goal.id == goalId)
			{
				return goal;
			}
		}
		return null;
	}

	/// <summary>
	/// Looks up groupId in the shared QuestGroupStorage on each call; nothing is cached here.
	/// </summary>
	public QuestGroupData getGroup()
	{
		return QuestGroupStorage.Get.getGroup(groupId);
	}

	public Texture2D getTexture()
	{
		// An empty icon string falls through to the goals. This expects icon to be non-null, since
		// its Length is read directly.
		if (icon.Length > 0)
			return IconLoader.getTexture("quests/icons/" + icon);

		if (goalsList.Count > 0)
		{
			// The first goal's icon is general icon 43 for any goal. When that row is missing,
			// this returns null rather than the default texture below.
			return goalsList[0].getIconTexture();
		}

		// Reached only when the quest has no icon name and no goals.
		return IconLoader.GetDefaultTexture();
	}
}
#endregion
