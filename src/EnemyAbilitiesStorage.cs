using System.Collections.Generic;
using System.Globalization;
using evbenia;

public sealed class EnemyAbilitiesEnemyIndex : HashIndex<EnemyAbilitiesData, int>
{
	public override int GetIndexField(EnemyAbilitiesData data)
	{
		return data.EnemyId;
	}
}

/// <summary>
/// The abilities the bosses are fought with.
/// </summary>
[DataStorageMetaInfo("enemy_abilities")]
public sealed class EnemyAbilitiesStorage : AbstractDataStorage<EnemyAbilitiesData>
{
	private static EnemyAbilitiesStorage _instance;

	public static EnemyAbilitiesStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EnemyAbilitiesStorage();
			}
			return _instance;
		}
	}

	public EnemyAbilitiesStorage()
	{
		AddIndex(new EnemyAbilitiesEnemyIndex());
	}

	public bool GetAbilityPresentInEnemy(int enemyId)
	{
		return GetEnemyAbilityList(enemyId).Count > 0;
	}

	/// <summary>
	/// The enemy's abilities that the ability table knows.
	/// </summary>
	public List<EnemyAbilitiesData> GetEnemyAbilityList(int enemyId)
	{
		List<EnemyAbilitiesData> result = new List<EnemyAbilitiesData>();
		List<EnemyAbilitiesData> rows = SearchList<int>(0, enemyId);
		if (rows == null)
		{
			return result;
		}
		for (int i = 0; i < rows.Count; i++)
		{
			if (AbilityStorage.Get.GetAbility(rows[i].AbilityId) != null)
			{
				result.Add(rows[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// The trick distance of the enemy's ability, or the ability's own when the row has none.
	/// </summary>
	public float GetDistance(int enemyId, int abilityId)
	{
		List<EnemyAbilitiesData> rows = SearchList<int>(0, enemyId);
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
