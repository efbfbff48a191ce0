/// <summary>
/// Holds one level's record, with each property tagged by a storage key string, and owns two
/// sub-storages: parts, each holding blocks, and loose blocks. Every query method walks the loose
/// blocks when there are no parts, and otherwise walks every part's blocks, ignoring the loose
/// ones. A block's setting resolves to its ForcedSettingId when that is positive, and to the
/// level's SettingId otherwise. The methods then look up ids or prefabs in singleton storages and
/// return them without duplicates, in first-seen order. GetBlockCount limits how many hall prefabs
/// each setting and hall pair contributes.
/// </summary>
public sealed class LocationLevelData : evbenia.AbstractStorageData
{
	public LocationLevelData ()
	{
		// Both sub-storages start empty, so the query methods can read Count and enumerate them
		// without null checks.
		this.runnerLevelPartsData = new evbenia.SubStorage<RunnerLevelPartsData> ();
		this.runnerLevelBlocksData = new evbenia.SubStorage<RunnerLevelBlocksData> ();
	}

	[evbenia.DataStorageMetaInfoAttribute("id", false)]
	public int Id { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("title", false)]
	public string Title { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("group_id", false)]
	public int GroupId { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("location_id", false)]
	public int LocationId { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("flags", false)]
	public int Flags { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("xml", false)]
	public string Xml { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("count", false)]
	public int Count { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("setting_id", false)]
	public int SettingId { get; set; }

	/// <summary>
	/// The speed values are stored as strings, and nothing in this class parses them.
	/// </summary>
	[evbenia.DataStorageMetaInfoAttribute("start_speed", false)]
	public string StartSpeed { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("max_speed", false)]
	public string MaxSpeed { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("increment_speed", false)]
	public string IncrementSpeed { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("increment_speed_distance", false)]
	public string IncrementSpeedDistance { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("phenomens", false)]
	public string Phenomens { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("mission", false)]
	public string Mission { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("first_part", false)]
	public int FirstPart { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("final_part", false)]
	public int FinalPart { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("weight", false)]
	public int Weight { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("enemy_id", false)]
	public int EnemyId { get; set; }

	/// <summary>
	/// From here on, the property names differ from their storage keys, so code that works by key
	/// must use the attribute string (for example "energy_pool"), not the property name.
	/// </summary>
	[evbenia.DataStorageMetaInfoAttribute("energy_pool", false)]
	public int energyElementsCount { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("energy_bottle", false)]
	public int energyInElement { get; set; }

	[evbenia.DataStorageMetaInfoAttribute("energy_weight", false)]
	public int energyElementWeight { get; set; }

	/// <summary>
	/// Set only in the constructor. When it has any entries, every query method reads blocks from
	/// here and skips the loose block storage below.
	/// </summary>
	public evbenia.SubStorage<RunnerLevelPartsData> runnerLevelPartsData { get; private set; }

	public evbenia.SubStorage<RunnerLevelBlocksData> runnerLevelBlocksData { get; private set; }

	/// <summary>
	/// Caps a prefab count. Level 401 first takes at most 2. Then a DeviceLevel above 1 caps the
	/// count at 7, a DeviceLevel of exactly 1 caps it at 4, and 0 or less leaves it as is. The
	/// result never exceeds iListCount, so callers can index that many list entries. For example,
	/// level 5 with 10 ids on DeviceLevel 1 gives min(10,4)=4, and level 401 with 10 ids on
	/// DeviceLevel 2 gives min(min(10,2),7)=2.
	/// </summary>
	public static int GetBlockCount(int iLevelId, int iListCount)
	{
		int num = (iLevelId != 401) ? iListCount : UnityEngine.Mathf.Min(iListCount, 2);
		if (LevelContentManager.Get.DeviceLevel > 1)
		{
			num = UnityEngine.Mathf.Min(num, 7);
		}
		else if (LevelContentManager.Get.DeviceLevel > 0)
		{
			num = UnityEngine.Mathf.Min(num, 4);
		}
		return num;
	}

	public System.Collections.Generic.List<int> GetSkyboxList()
	{
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		// The parts-versus-loose-blocks choice is made once for the whole level, not per block.
		if (this.runnerLevelPartsData.Count == 0)
		{
			foreach (RunnerLevelBlocksData runnerLevelBlocksData in this.runnerLevelBlocksData)
			{
				// The block's SkyboxId only acts as a switch here. The id collected is the skybox
				// of the block's resolved setting, so two blocks with different positive SkyboxId
				// values but the same setting add one entry.
				if (runnerLevelBlocksData.SkyboxId > 0)
				{
					int num = (runnerLevelBlocksData.ForcedSettingId <= 0) ? this.SettingId : runnerLevelBlocksData.ForcedSettingId;
					int skyboxId = SettingListStorage.Get.GetSettingListData(num).SkyboxId;
					if (!list.Contains(skyboxId))
					{
						list.Add(skyboxId);
					}
				}
			}
		}
		else
		{
			foreach (RunnerLevelPartsData runnerLevelPartsData in this.runnerLevelPartsData)
			{
				foreach (RunnerLevelBlocksData runnerLevelBlocksData2 in runnerLevelPartsData.runnerLevelBlocksData)
				{
					if (runnerLevelBlocksData2.SkyboxId > 0)
					{
						// A ForcedSettingId of zero or below falls back to the level's own
						// SettingId.
						int num2 = (runnerLevelBlocksData2.ForcedSettingId <= 0) ? this.SettingId : runnerLevelBlocksData2.ForcedSettingId;
						int skyboxId2 = SettingListStorage.Get.GetSettingListData(num2).SkyboxId;
						if (!list.Contains(skyboxId2))
						{
							list.Add(skyboxId2);
						}
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Deduplication is by setting id, not by title. Two distinct settings that share a title both
	/// add that title.
	/// </summary>
	public System.Collections.Generic.List<string> GetSettingsList()
	{
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>();
		if (this.runnerLevelPartsData.Count == 0)
		{
			foreach (RunnerLevelBlocksData runnerLevelBlocksData in this.runnerLevelBlocksData)
			{
				int num = (runnerLevelBlocksData.ForcedSettingId <= 0) ? this.SettingId : runnerLevelBlocksData.ForcedSettingId;
				if (!list.Contains(num))
				{
					list.Add(num);
				}
			}
		}
		else
		{
			foreach (RunnerLevelPartsData runnerLevelPartsData in this.runnerLevelPartsData)
			{
				foreach (RunnerLevelBlocksData runnerLevelBlocksData2 in runnerLevelPartsData.runnerLevelBlocksData)
				{
					int num2 = (runnerLevelBlocksData2.ForcedSettingId <= 0) ? this.SettingId : runnerLevelBlocksData2.ForcedSettingId;
					if (!list.Contains(num2))
					{
						list.Add(num2);
					}
				}
			}
		}
		// Titles come out in the order their setting ids were first met.
		foreach (int iSettingId in list)
		{
			list2.Add(SettingListStorage.Get.GetSettingListData(iSettingId).Title);
		}
		return list2;
	}

	/// <summary>
	/// Each distinct pair of resolved setting and HallViewId is looked up once in the hall groups.
	/// From each group's prefab id list, only the first GetBlockCount ids are taken. The ids are
	/// merged without duplicates and converted to prefabs in one call at the end.
	/// </summary>
	public System.Collections.Generic.List<PrefabData> GetUniqBlockList(int iLevelId)
	{
		System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<LocationLevelData.ClosedSettingList> list2 = new System.Collections.Generic.List<LocationLevelData.ClosedSettingList>();
		if (this.runnerLevelPartsData.Count == 0)
		{
			foreach (RunnerLevelBlocksData runnerLevelBlocksData in this.runnerLevelBlocksData)
			{
				LocationLevelData.ClosedSettingList closedSettingList = new LocationLevelData.ClosedSettingList();
				closedSettingList.SettingId = ((runnerLevelBlocksData.ForcedSettingId <= 0) ? this.SettingId : runnerLevelBlocksData.ForcedSettingId);
				closedSettingList.Value = runnerLevelBlocksData.HallViewId;
				// ClosedSettingList is a struct without its own Equals, so Contains compares both
				// fields by value. A pair already seen is skipped before any hall group lookup.
				if (!list2.Contains(closedSettingList))
				{
					list2.Add(closedSettingList);
					System.Collections.Generic.List<int> prefabIdList = HallGroupsStorage.Get.GetPrefabIdList(closedSettingList.SettingId, runnerLevelBlocksData.HallViewId);
					// A null list means no hall group for this pair. The pair stays recorded, so a
					// later block with the same pair is not looked up again.
					if (prefabIdList != null)
					{
						// Only a prefix of the group's list is used, so ids past the cap never
						// reach the result even when other groups list them within their own cap.
						int num = LocationLevelData.GetBlockCount(iLevelId, prefabIdList.Count);
						for (int i = 0; i < num; i++)
						{
							if (!list.Contains(prefabIdList[i]))
							{
								list.Add(prefabIdList[i]);
							}
						}
					}
				}
			}
		}
		else
		{
			foreach (RunnerLevelPartsData runnerLevelPartsData in this.runnerLevelPartsData)
			{
				foreach (RunnerLevelBlocksData runnerLevelBlocksData2 in runnerLevelPartsData.runnerLevelBlocksData)
				{
					LocationLevelData.ClosedSettingList closedSettingList2 = new LocationLevelData.ClosedSettingList();
					closedSettingList2.SettingId = ((runnerLevelBlocksData2.ForcedSettingId <= 0) ? this.SettingId : runnerLevelBlocksData2.ForcedSettingId);
					closedSettingList2.Value = runnerLevelBlocksData2.HallViewId;
					if (!list2.Contains(closedSettingList2))
					{
						list2.Add(closedSettingList2);
						System.Collections.Generic.List<int> prefabIdList2 = HallGroupsStorage.Get.GetPrefabIdList(closedSettingList2.SettingId, runnerLevelBlocksData2.HallViewId);
						if (prefabIdList2 != null)
						{
							int num2 = LocationLevelData.GetBlockCount(iLevelId, prefabIdList2.Count);
							for (int j = 0; j < num2; j++)
							{
								if (!list.Contains(prefabIdList2[j]))
								{
									list.Add(prefabIdList2[j]);
								}
							}
						}
					}
				}
			}
		}
		return PrefabStorage.Get.GetPrefabListByIdList(list);
	}

	/// <summary>
	/// Gathers enemy prefabs in four ways. An ENEMY element with a nonzero EnemyId adds its own
	/// enemy, while an ENEMY element with EnemyId 0 matches neither branch and adds nothing. A
	/// BASE_ENEMY element adds every enemy listed for its setting. After the blocks, the level's
	/// EnemyId and the PvP opponent are appended, and lookups that return null are dropped.
	/// </summary>
	public System.Collections.Generic.List<PrefabData> GetUniqMOBList()
	{
		System.Collections.Generic.List<PrefabData> list = new System.Collections.Generic.List<PrefabData>();
		if (this.runnerLevelPartsData.Count == 0)
		{
			foreach (RunnerLevelBlocksData runnerLevelBlocksData in this.runnerLevelBlocksData)
			{
				foreach (RunnerLevelBlockElementsData runnerLevelBlockElementsData in runnerLevelBlocksData.runnerLevelBlockElementsData)
				{
					if (runnerLevelBlockElementsData.Type == "ENEMY" && runnerLevelBlockElementsData.EnemyId != 0)
					{
						PrefabData prefabById = EnemiesStorage.Get.GetPrefabById(runnerLevelBlockElementsData.EnemyId);
						if (prefabById != null && !list.Contains(prefabById))
						{
							list.Add(prefabById);
						}
					}
					else if (runnerLevelBlockElementsData.Type == "BASE_ENEMY")
					{
						// Unlike the block-level rule, only an element ForceSetting of exactly 0
						// falls back to the level setting. A negative value is passed on
						// unchanged.
						int iSettingId = (runnerLevelBlockElementsData.ForceSetting == 0) ? this.SettingId : runnerLevelBlockElementsData.ForceSetting;
						System.Collections.Generic.List<int> appropriateEnemyIdList = EnemiesStorage.Get.GetAppropriateEnemyIdList(iSettingId, 0);
						if (appropriateEnemyIdList.Count == 0)
						{
							// Moves on to the next element of the same block. The loop below would
							// add nothing for an empty list anyway.
							continue;
						}
						for (int i = 0; i < appropriateEnemyIdList.Count; i++)
						{
							PrefabData prefabById2 = EnemiesStorage.Get.GetPrefabById(appropriateEnemyIdList[i]);
							if (prefabById2 != null && !list.Contains(prefabById2))
							{
								list.Add(prefabById2);
							}
						}
					}
				}
			}
		}
		else
		{
			foreach (RunnerLevelPartsData runnerLevelPartsData in this.runnerLevelPartsData)
			{
				foreach (RunnerLevelBlocksData runnerLevelBlocksData2 in runnerLevelPartsData.runnerLevelBlocksData)
				{
					foreach (RunnerLevelBlockElementsData runnerLevelBlockElementsData2 in runnerLevelBlocksData2.runnerLevelBlockElementsData)
					{
						if (runnerLevelBlockElementsData2.Type == "ENEMY" && runnerLevelBlockElementsData2.EnemyId != 0)
						{
							PrefabData prefabById3 = EnemiesStorage.Get.GetPrefabById(runnerLevelBlockElementsData2.EnemyId);
							if (prefabById3 != null && !list.Contains(prefabById3))
							{
								list.Add(prefabById3);
							}
						}
						else if (runnerLevelBlockElementsData2.Type == "BASE_ENEMY")
						{
							int iSettingId2 = (runnerLevelBlockElementsData2.ForceSetting == 0) ? this.SettingId : runnerLevelBlockElementsData2.ForceSetting;
							System.Collections.Generic.List<int> appropriateEnemyIdList2 = EnemiesStorage.Get.GetAppropriateEnemyIdList(iSettingId2, 0);
							if (appropriateEnemyIdList2.Count == 0)
							{
								continue;
							}
							for (int j = 0; j < appropriateEnemyIdList2.Count; j++)
							{
								PrefabData prefabById4 = EnemiesStorage.Get.GetPrefabById(appropriateEnemyIdList2[j]);
								if (prefabById4 != null && !list.Contains(prefabById4))
								{
									list.Add(prefabById4);
								}
							}
						}
					}
				}
			}
		}
		// The level's own enemy is added after all block enemies, and only when its id is
		// positive.
		if (this.EnemyId > 0)
		{
			PrefabData prefabById5 = EnemiesStorage.Get.GetPrefabById(this.EnemyId);
			if (prefabById5 != null && !list.Contains(prefabById5))
			{
				list.Add(prefabById5);
			}
		}
		// Without PvP load info the id becomes -1, so the check below skips it, just as it skips
		// an EnemyID of zero or below.
		int num = (!(MazeGenerator.Get.PvPLoadInfo != null)) ? -1 : MazeGenerator.Get.PvPLoadInfo.EnemyID;
		if (num > 0)
		{
			PrefabData prefabById6 = EnemiesStorage.Get.GetPrefabById(num);
			if (prefabById6 != null && !list.Contains(prefabById6))
			{
				list.Add(prefabById6);
			}
		}
		return list;
	}

	/// <summary>
	/// Collects the prefabs of every OBJECT element, looked up by the block's resolved setting and
	/// the element's ObjectId. The element's ForceSetting is not used here. A null lookup result
	/// adds nothing, and duplicates across elements are kept out.
	/// </summary>
	public System.Collections.Generic.List<PrefabData> GetUniqItemList()
	{
		System.Collections.Generic.List<PrefabData> list = new System.Collections.Generic.List<PrefabData>();
		if (this.runnerLevelPartsData.Count == 0)
		{
			foreach (RunnerLevelBlocksData runnerLevelBlocksData in this.runnerLevelBlocksData)
			{
				foreach (RunnerLevelBlockElementsData runnerLevelBlockElementsData in runnerLevelBlocksData.runnerLevelBlockElementsData)
				{
					if (runnerLevelBlockElementsData.Type == "OBJECT")
					{
						// The setting comes from the enclosing block, so every object in one block
						// is resolved under the same setting.
						System.Collections.Generic.List<PrefabData> prefabDataList = ObjectPrefabsStorage.Get.GetPrefabDataList((runnerLevelBlocksData.ForcedSettingId <= 0) ? this.SettingId : runnerLevelBlocksData.ForcedSettingId, runnerLevelBlockElementsData.ObjectId);
						if (prefabDataList != null)
						{
							foreach (PrefabData prefabData in prefabDataList)
							{
								if (!list.Contains(prefabData))
								{
									list.Add(prefabData);
								}
							}
						}
					}
				}
			}
		}
		else
		{
			foreach (RunnerLevelPartsData runnerLevelPartsData in this.runnerLevelPartsData)
			{
				foreach (RunnerLevelBlocksData runnerLevelBlocksData2 in runnerLevelPartsData.runnerLevelBlocksData)
				{
					foreach (RunnerLevelBlockElementsData runnerLevelBlockElementsData2 in runnerLevelBlocksData2.runnerLevelBlockElementsData)
					{
						if (runnerLevelBlockElementsData2.Type == "OBJECT")
						{
							System.Collections.Generic.List<PrefabData> prefabDataList2 = ObjectPrefabsStorage.Get.GetPrefabDataList((runnerLevelBlocksData2.ForcedSettingId <= 0) ? this.SettingId : runnerLevelBlocksData2.ForcedSettingId, runnerLevelBlockElementsData2.ObjectId);
							if (prefabDataList2 != null)
							{
								foreach (PrefabData prefabData2 in prefabDataList2)
								{
									if (!list.Contains(prefabData2))
									{
										list.Add(prefabData2);
									}
								}
							}
						}
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Key pairing a resolved setting id with a HallViewId. It is used only in GetUniqBlockList to
	/// avoid repeating hall group lookups.
	/// </summary>
	private struct ClosedSettingList
	{
		public int SettingId;

		public int Value;
	}
}
