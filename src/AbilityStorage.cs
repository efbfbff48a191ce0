using System.Collections.Generic;
using System.Globalization;
using evbenia;

public sealed class AbilityIdIndex : HashUniqueIndex<AbilityData, int>
{
	public override int GetIndexField(AbilityData data)
	{
		return data.Id;
	}
}

public sealed class AbilityTrickIndex : HashIndex<AbilityData, int>
{
	public override int GetIndexField(AbilityData data)
	{
		return data.TrickId;
	}
}

/// <summary>
/// The abilities of the run.
/// </summary>
[DataStorageMetaInfo("abilities")]
public sealed class AbilityStorage : AbstractDataStorage<AbilityData>
{
	public enum AbilityType
	{
		Trick = 0,
		Combat = 1,
		QTE = 2
	}

	/// <summary>
	/// AbilityData.AbilityType values: PLAYER is a plain trick of the player (AbilityDataType.NULL).
	/// </summary>
	public static class SuperType
	{
		public const int PLAYER = 0;
	}

	/// <summary>
	/// The trick distance of an ability without its own.
	/// </summary>
	public const float DEFAULT_DISTANCE = 10f;

	private static AbilityStorage _instance;

	public static AbilityStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AbilityStorage();
			}
			return _instance;
		}
	}

	private List<AbilityData> _combatAbilities = new List<AbilityData>();

	public AbilityStorage()
	{
		AddIndex(new AbilityIdIndex());
		AddIndex(new AbilityTrickIndex());
	}

	/// <summary>
	/// Every ability, in table order.
	/// </summary>
	public List<AbilityData> Abilities
	{
		get { return new List<AbilityData>(objects); }
	}

	/// <summary>
	/// The combat abilities, a new list on each call (callers filter it).
	/// </summary>
	public List<AbilityData> CombatAbilities
	{
		get { return new List<AbilityData>(_combatAbilities); }
	}

	public AbilityData GetAbility(int abilityId)
	{
		return SearchItemIntKey(0, abilityId);
	}

	/// <summary>
	/// The known abilities of the ids, in their order.
	/// </summary>
	public List<AbilityData> GetAbilities(List<int> abilityIds)
	{
		List<AbilityData> result = new List<AbilityData>();
		if (abilityIds == null)
		{
			return result;
		}
		for (int i = 0; i < abilityIds.Count; i++)
		{
			AbilityData ability = GetAbility(abilityIds[i]);
			if (ability != null)
			{
				result.Add(ability);
			}
		}
		return result;
	}

	public AbilityData GetAbilityByTrickId(int trickId)
	{
		List<AbilityData> abilities = SearchList<int>(1, trickId);
		return abilities != null && abilities.Count > 0 ? abilities[0] : null;
	}

	public float GetDistance(int abilityId)
	{
		AbilityData ability = GetAbility(abilityId);
		float distance;
		if (ability != null && float.TryParse(ability.Distance, NumberStyles.Float, CultureInfo.InvariantCulture, out distance) && distance > 0f)
		{
			return distance;
		}
		return DEFAULT_DISTANCE;
	}

	public override void ObjectReaded(AbilityData obj)
	{
		if (obj.Type == AbilityType.Combat)
		{
			_combatAbilities.Add(obj);
		}
	}

	public override void Clear(bool db = false)
	{
		base.Clear(db);
		_combatAbilities.Clear();
	}
}
