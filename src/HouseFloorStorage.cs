/*
 * Loads the house floors into a unique id index, behind a shared instance created on first use.
 * Grade rows are attached to their floor while loading, and GetFloorById serves both callers and
 * that link.
 */
using evbenia;

public sealed class HouseFloorIdIndex : HashUniqueIndex<HouseFloorData, int>
{
	public override int GetIndexField(HouseFloorData data)
	{
		return data.id;
	}
}

/// <summary>
/// The floors of the house with their grades, in table order (HomeWindow's tabs).
/// </summary>
[DataStorageMetaInfo("house_floors")]
public sealed class HouseFloorStorage : AbstractDataStorage<HouseFloorData>
{
	private static HouseFloorStorage _instance;

	public static HouseFloorStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new HouseFloorStorage();
			}
			return _instance;
		}
	}

	public HouseFloorStorage()
	{
		AddIndex(new HouseFloorIdIndex());
		// Each grade finds its parent through index 0 by floorId and is added to that floor's
		// grades collection.
		AddSubStorageInfo(new SubStorageMetaInfo("house_floor_grades", typeof(HouseFloorGradeData), "grades", (AbstractStorageData data) => GetFloorById(((HouseFloorGradeData)data).floorId)));
	}

	public HouseFloorData GetFloorById(int floorId)
	{
		return SearchItemIntKey(0, floorId);
	}
}
