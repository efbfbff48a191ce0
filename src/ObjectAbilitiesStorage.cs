using System.Collections.Generic;
using System.Globalization;
using evbenia;

public sealed class ObjectAbilitiesObjectIndex : HashIndex<ObjectAbilitiesData, int>
{
	public override int GetIndexField(ObjectAbilitiesData data)
	{
		return data.ObjectId;
	}
}

/// <summary>
/// The abilities the level objects are passed with; only those the level allows count.
/// </summary>
[DataStorageMetaInfo("object_abilities")]
public sealed class ObjectAbilitiesStorage : AbstractDataStorage<ObjectAbilitiesData>
{
	private static ObjectAbilitiesStorage _instance;

	public static ObjectAbilitiesStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ObjectAbilitiesStorage();
			}
			return _instance;
		}
	}

	public ObjectAbilitiesStorage()
	{
		AddIndex(new ObjectAbilitiesObjectIndex());
	}

	public bool GetAbilityPresentInObject(int objectId, List<RoomAbilitiesData> levelAbilities)
	{
		return GetObjectAbilityList(objectId, levelAbilities).Count > 0;
	}

	/// <summary>
	/// The object's abilities that are among the level's abilities.
	/// </summary>
	public List<ObjectAbilitiesData> GetObjectAbilityList(int objectId, List<RoomAbilitiesData> levelAbilities)
	{
		List<ObjectAbilitiesData> result = new List<ObjectAbilitiesData>();
		List<ObjectAbilitiesData> rows = SearchList<int>(0, objectId);
		if (rows == null || levelAbilities == null)
		{
			return result;
		}
		for (int i = 0; i < rows.Count; i++)
		{
			for (int j = 0; j < levelAbilities.Count; j++)
			{
				if (levelAbilities[j].AbilityId == rows[i].AbilityId && AbilityStorage.Get.GetAbility(rows[i].AbilityId) != null)
				{
					result.Add(rows[i]);
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The trick distance of the object's ability, or the ability's own when the row has none.
	/// </summary>
	public float GetDistance(int objectId, int abilityId)
	{
		List<ObjectAbilitiesData> rows = SearchList<int>(0, objectId);
		if (rows != null)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				float distance;
				if (rows[i].AbilityId == abilityId && float.TryParse(rows[i].Distance, NumberStyles.Float, CultureInfo.InvariantCulture, out distance) && distance > 0f)
				{
					return distance;
				}
			}
		}
		return AbilityStorage.Get.GetDistance(abilityId);
	}
}
