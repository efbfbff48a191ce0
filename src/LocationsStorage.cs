/*
 * Loads the map locations into one unique id index, behind a lazily created shared instance. Four
 * child tables (master levels, quest levels, runner levels and needs) are attached to their
 * location by location id while loading. The two lookups by level id do not use an index; they
 * scan every location and its child list and return the first match, or null when nothing matches.
 */
using System.Collections.Generic;
using evbenia;

public sealed class LocationIdIndex : HashUniqueIndex<LocationData, int>
{
	public override int GetIndexField(LocationData data)
	{
		return data.id;
	}
}

/// <summary>
/// The locations of the map with their master levels, quest levels, runner levels and needs.
/// </summary>
[DataStorageMetaInfo("locations")]
public sealed class LocationsStorage : AbstractDataStorage<LocationData>
{
	public static readonly string LOCATIONS_IMAGES_ICON_PATH = "StreamingAssets/images/locations/";

	private static LocationsStorage _instance;

	public static LocationsStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LocationsStorage();
			}
			return _instance;
		}
	}

	public LocationsStorage()
	{
		AddIndex(new LocationIdIndex());
		// Each child row finds its parent through index 0, the id index, using its own location id
		// field. Note that LocationLevelData spells the field LocationId.
		AddSubStorageInfo(new SubStorageMetaInfo("location_master_levels", typeof(LocationMLData), "locationMLList", (AbstractStorageData data) => SearchItemIntKey(0, ((LocationMLData)data).locationId)));
		AddSubStorageInfo(new SubStorageMetaInfo("location_quest_levels", typeof(QuestLevelData), "questLevelList", (AbstractStorageData data) => SearchItemIntKey(0, ((QuestLevelData)data).locationId)));
		AddSubStorageInfo(new SubStorageMetaInfo("runner_levels", typeof(LocationLevelData), "locationLevelsData", (AbstractStorageData data) => SearchItemIntKey(0, ((LocationLevelData)data).LocationId)));
		AddSubStorageInfo(new SubStorageMetaInfo("location_needs", typeof(LocationNeedsData), "locationNeedsData", (AbstractStorageData data) => SearchItemIntKey(0, ((LocationNeedsData)data).locationId)));
	}

	public LocationData getLocation(int locationId)
	{
		return SearchItemIntKey(0, locationId);
	}

	/// <summary>
	/// The location that holds the runner level.
	/// </summary>
	public LocationData GetLocationByLevelId(int levelId)
	{
		// The cost grows with the number of locations times their runner levels. Runner levels are
		// matched on Id, and the location that owns the level is returned.
		for (int i = 0; i < objects.Count; i++)
		{
			List<LocationLevelData> levels = objects[i].locationLevelsData;
			for (int j = 0; j < levels.Count; j++)
			{
				if (levels[j].Id == levelId)
				{
					return objects[i];
				}
			}
		}
		return null;
	}

	public QuestLevelData GetQuestLevelDataByLevelId(int levelId)
	{
		for (int i = 0; i < objects.Count; i++)
		{
			List<QuestLevelData> questLevels = objects[i].questLevelList;
			for (int j = 0; j < questLevels.Count; j++)
			{
				// Unlike the lookup above, quest levels are matched on runLvlId, and the quest
				// level row itself is returned rather than its location.
				if (questLevels[j].runLvlId == levelId)
				{
					return questLevels[j];
				}
			}
		}
		return null;
	}
}
