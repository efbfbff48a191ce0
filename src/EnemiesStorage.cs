/*
 * Holds the enemy table as a lazily created singleton, indexed by enemy id. Condition rows load
 * from the "enemy_conditions" table into each enemy's "Conditions" sub-storage. Each condition
 * finds its parent enemy through the same id index. Callers look up one enemy or its prefab, or
 * list enemy ids filtered by setting, difficulty and attack type.
 */
using System.Collections.Generic;
using evbenia;

[DataStorageMetaInfo("enemies", false)]
public sealed class EnemiesStorage : AbstractDataStorage<EnemiesData> {

	public EnemiesStorage() {
		AddIndex(new EnemiesIdIndex());

		// Casts each condition row and finds its parent enemy by EnemyId through the id index.
		ParentFinderDelegate finder = delegate( AbstractStorageData data ) {
			EnemiesConditionData condition = data as EnemiesConditionData;
			return SearchItemIntKey( (int)INDICES.ID, condition.EnemyId );
		};
		AddSubStorageInfo(new SubStorageMetaInfo( "enemy_conditions", typeof( EnemiesConditionData ), "Conditions", finder ));
	}

	private static EnemiesStorage _instance = null;
    public static EnemiesStorage Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EnemiesStorage();
            }
            return _instance;
        }
    }

	public PrefabData GetPrefabById( int enemyId ) {
		EnemiesData data = GetEnemiesDataById( enemyId );
		if ( data == null ) {
			return null;
		}
		// Returns null when the enemy id is unknown; otherwise it resolves the prefab through
		// PrefabStorage.
		return PrefabStorage.Get.GetPrefabById( data.PrefabId );
	}

	public EnemiesData GetEnemiesDataById( int enemyId ) {
		return SearchItemIntKey( (int)INDICES.ID, enemyId );
	}
	
	public List<int> GetAppropriateEnemyIdList(int setting, int difficult) {
		List<int> list = new List<int>();
		for(int i = 0; i < Size(); i++) {
			EnemiesData data = ObjectAt(i);
			// A difficulty of 0 matches every enemy in the setting, a positive value must match
			// exactly, and a negative value matches nothing. For example, difficult=0 lists all
			// enemies of the setting, and difficult=2 lists only those with Difficulty 2.
			if(((data.Difficulty == difficult) && (difficult > 0)) || (difficult == 0)) {
				if((data.SettingId == setting)) {
					list.Add(data.Id);
				}
			}
		}
		return list;
	}

	public List<int> GetAppropriateEnemyIdList(int setting, int difficult, int behavior) {
		List<int> list = new List<int>();
		for(int i = 0; i < Size(); i++) {
			EnemiesData data = ObjectAt(i);
			// Unlike the two-argument overload, difficulty 0 here is not a wildcard: attack type,
			// difficulty and setting must all match exactly.
			if(data.AttackType == behavior && data.Difficulty == difficult && data.SettingId == setting) {
				list.Add(data.Id);
			}
		}
		return list;
	}

    public enum INDICES {
        ID
    }

    public enum EnemyType {
        NORMAL = 0,
        ELITE = 1,
    }

    public enum EnemyAttackType {
        TOP = 1,
        BOTTOM = 2
    }
}
