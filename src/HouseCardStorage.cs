/*
 * Loads the house cards, indexed uniquely by id and grouped by floor, and attaches grade and skill
 * rows to their card by cardId. Once loading ends, StorageLoaded fills MaxSkills, which Clear
 * empties together with the rows. MaxSkills is rebuilt from scratch on every load.
 */
using System.Collections.Generic;
using evbenia;

public sealed class HouseCardIdIndex : HashUniqueIndex<HouseCardData, int>
{
	public override int GetIndexField(HouseCardData data)
	{
		return data.id;
	}
}

public sealed class HouseCardFloorIndex : HashIndex<HouseCardData, int>
{
	public override int GetIndexField(HouseCardData data)
	{
		return data.floorId;
	}
}

/// <summary>
/// The house cards with their grades and skills. MaxSkills holds, per skill, the sum over all
/// cards of the card's best value: the most a house can reach.
/// </summary>
[DataStorageMetaInfo("house_cards")]
public sealed class HouseCardStorage : AbstractDataStorage<HouseCardData>
{
	public static readonly string DIRECTORY_HOUSE_ICONS = "StreamingAssets/images/house/";

	private static HouseCardStorage _instance;

	public static HouseCardStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new HouseCardStorage();
			}
			return _instance;
		}
	}

	private Dictionary<string, int> _maxSkills = new Dictionary<string, int>();

	public HouseCardStorage()
	{
		AddIndex(new HouseCardIdIndex());
		AddIndex(new HouseCardFloorIndex());
		AddSubStorageInfo(new SubStorageMetaInfo("house_card_grades", typeof(HouseCardGradeData), "grades", (AbstractStorageData data) => GetCardById(((HouseCardGradeData)data).cardId)));
		AddSubStorageInfo(new SubStorageMetaInfo("house_card_skills", typeof(HouseCardSkillData), "skills", (AbstractStorageData data) => GetCardById(((HouseCardSkillData)data).cardId)));
	}

	public Dictionary<string, int> MaxSkills
	{
		get { return _maxSkills; }
	}

	public HouseCardData GetCardById(int cardId)
	{
		return SearchItemIntKey(0, cardId);
	}

	public List<HouseCardData> GetCardsByFloorId(int floorId)
	{
		List<HouseCardData> cards = SearchList<int>(1, floorId);
		// A copy of the indexed group is returned, so callers may sort or change it without
		// affecting the index. A missing floor yields an empty list.
		return cards != null ? new List<HouseCardData>(cards) : new List<HouseCardData>();
	}

	public override void Clear(bool db = false)
	{
		base.Clear(db);
		// The sums come from the loaded rows, so they are dropped along with the rows.
		_maxSkills.Clear();
	}

	public override void StorageLoaded()
	{
		// Clearing first stops a repeated load from adding the same cards twice.
		_maxSkills.Clear();
		for (int i = 0; i < objects.Count; i++)
		{
			Dictionary<string, int> best = new Dictionary<string, int>();
			SubStorage<HouseCardSkillData> skills = objects[i].skills;
			for (int j = 0; j < skills.Count; j++)
			{
				int value;
				// Within one card only the highest value per skill is counted. Example: card A has
				// strength 3, strength 5 and luck 2, so best is {strength 5, luck 2}.
				if (!best.TryGetValue(skills[j].skillId, out value) || skills[j].value > value)
				{
					best[skills[j].skillId] = skills[j].value;
				}
			}
			foreach (KeyValuePair<string, int> pair in best)
			{
				int sum;
				// If the key is missing, TryGetValue leaves sum at 0. Continuing the example, card
				// B with strength 4 gives MaxSkills {strength 9, luck 2}.
				_maxSkills.TryGetValue(pair.Key, out sum);
				_maxSkills[pair.Key] = sum + pair.Value;
			}
		}
	}
}
