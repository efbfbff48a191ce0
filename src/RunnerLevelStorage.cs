/*
 * Holds a single runner level with its parts, blocks, elements and behaviours linked beneath it.
 * LoadLevel clears everything, records the wanted level id and runs the base read, and ReadObject
 * turns every other level's row into null. While the sub-storages are read, the parent finders
 * hang each part on the level, each block on its part or straight on the level, each element on
 * its block and each behaviour on its element. A finder only finds parents that an earlier finder
 * has put into the private id maps, so the sub-storages must be read in the order the constructor
 * registers them.
 */
using System.Collections.Generic;
using evbenia;

/// <summary>
/// Index 0, the one GetLevelData searches: levels keyed by their Id.
/// </summary>
public sealed class RunnerLevelIdIndex : HashUniqueIndex<LocationLevelData, int>
{
	public override int GetIndexField(LocationLevelData data)
	{
		return data.Id;
	}
}

/// <summary>
/// The runner level being played, with its parts, blocks, elements and behaviours. It is not read
/// with the other storages: StorageManager.InitOneLevel reads one level into it.
/// </summary>
[DataStorageMetaInfo("runner_levels")]
public sealed class RunnerLevelStorage : AbstractDataStorage<LocationLevelData>, ILevelStorage
{
	private static RunnerLevelStorage _instance;

	/// <summary>
	/// Created on first use and kept afterwards.
	/// </summary>
	public static RunnerLevelStorage get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RunnerLevelStorage();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Stays -1 until LoadLevel sets it, so before then ReadObject keeps only a row whose Id is -1.
	/// </summary>
	private int _levelId = -1;
	/// <summary>
	/// These maps hold only rows that already found a parent, so the next finder down can look them
	/// up; Clear empties them.
	/// </summary>
	private Dictionary<int, RunnerLevelPartsData> _parts = new Dictionary<int, RunnerLevelPartsData>();
	private Dictionary<int, RunnerLevelBlocksData> _blocks = new Dictionary<int, RunnerLevelBlocksData>();
	private Dictionary<int, RunnerLevelBlockElementsData> _elements = new Dictionary<int, RunnerLevelBlockElementsData>();

	public RunnerLevelStorage()
	{
		// Added first, so it is index 0 for SearchItemIntKey(0, ...).
		AddIndex(new RunnerLevelIdIndex());
		// Registered parents before children: parts, blocks, elements, behaviours, because each
		// finder reads the map the one before it filled.
		AddSubStorageInfo(new SubStorageMetaInfo("runner_level_parts", typeof(RunnerLevelPartsData), "runnerLevelPartsData", (ParentsFinderDelegate)FindPartParents));
		AddSubStorageInfo(new SubStorageMetaInfo("runner_level_blocks", typeof(RunnerLevelBlocksData), "runnerLevelBlocksData", (ParentsFinderDelegate)FindBlockParents));
		AddSubStorageInfo(new SubStorageMetaInfo("runner_level_block_elements", typeof(RunnerLevelBlockElementsData), "runnerLevelBlockElementsData", (ParentsFinderDelegate)FindElementParents));
		AddSubStorageInfo(new SubStorageMetaInfo("runner_level_block_element_behaviors", typeof(RunnerLevelBlockElementBehaviorData), "elementsBehaviorData", (ParentsFinderDelegate)FindBehaviorParents));
	}

	/// <summary>
	/// Read with the other storages, it holds nothing; see LoadLevel.
	/// </summary>
	public override void Init(IStorageReader reader = null, IStorageReader subStoragesReader = null)
	{
	}

	public void LoadLevel(IStorageReader reader, int levelId)
	{
		// Clearing first drops the previous level's rows and map entries, so nothing of it is
		// linked into the new one.
		Clear();
		_levelId = levelId;
		// Calls the base Init directly, since this class's own Init override does nothing.
		base.Init(reader);
	}

	public override LocationLevelData ReadObject(IDataRow row)
	{
		LocationLevelData level = base.ReadObject(row);
		// Any row of another level comes back as null, so only the level with _levelId is returned
		// to the base read.
		return (level != null && level.Id == _levelId) ? level : null;
	}

	public override void Clear(bool db = false)
	{
		// Clears the base storage first, then the three id maps.
		base.Clear(db);
		_parts.Clear();
		_blocks.Clear();
		_elements.Clear();
	}

	public LocationLevelData GetLevelData(int levelId)
	{
		return SearchItemIntKey(0, levelId);
	}

	/// <summary>
	/// The abilities the level's elements name, each once.
	/// </summary>
	public List<int> GetAbilitiesFromLevel(int levelId)
	{
		List<int> result = new List<int>();
		LocationLevelData level = GetLevelData(levelId);
		if (level == null)
		{
			return result;
		}
		// Copies the level's direct blocks, so adding the parts' blocks leaves the level's own
		// list alone; a level with 2 direct blocks and one part of 3 blocks gives 5.
		List<RunnerLevelBlocksData> blocks = new List<RunnerLevelBlocksData>(level.runnerLevelBlocksData);
		foreach (RunnerLevelPartsData part in level.runnerLevelPartsData)
		{
			blocks.AddRange(part.runnerLevelBlocksData);
		}
		foreach (RunnerLevelBlocksData block in blocks)
		{
			foreach (RunnerLevelBlockElementsData element in block.runnerLevelBlockElementsData)
			{
				// AbilityId of 0 or less means no ability; Contains keeps each id once, in the
				// order first met.
				if (element.AbilityId > 0 && !result.Contains(element.AbilityId))
				{
					result.Add(element.AbilityId);
				}
			}
		}
		return result;
	}

	private List<AbstractStorageData> FindPartParents(AbstractStorageData data)
	{
		RunnerLevelPartsData part = (RunnerLevelPartsData)data;
		List<AbstractStorageData> parents = new List<AbstractStorageData>();
		LocationLevelData level = GetLevelData(part.LevelId);
		if (level != null)
		{
			// A part is stored only when its level is loaded, so its blocks can be attached to it
			// later.
			_parts[part.Id] = part;
			parents.Add(level);
		}
		return parents;
	}

	private List<AbstractStorageData> FindBlockParents(AbstractStorageData data)
	{
		RunnerLevelBlocksData block = (RunnerLevelBlocksData)data;
		List<AbstractStorageData> parents = new List<AbstractStorageData>();
		RunnerLevelPartsData part;
		// A PartId above 0 needs that part already in _parts: a block with PartId 7 and no part 7
		// gets no parent, even if its level is loaded; PartId 0 or less attaches it straight to
		// the level.
		if (block.PartId > 0 && _parts.TryGetValue(block.PartId, out part))
		{
			parents.Add(part);
		}
		else if (block.PartId <= 0 && GetLevelData(block.LevelId) != null)
		{
			parents.Add(GetLevelData(block.LevelId));
		}
		if (parents.Count > 0)
		{
			// Only attached blocks are stored, so the elements of dropped blocks find no parent
			// either.
			_blocks[block.Id] = block;
		}
		return parents;
	}

	private List<AbstractStorageData> FindElementParents(AbstractStorageData data)
	{
		RunnerLevelBlockElementsData element = (RunnerLevelBlockElementsData)data;
		List<AbstractStorageData> parents = new List<AbstractStorageData>();
		RunnerLevelBlocksData block;
		// An element is kept only when its block was attached, and then stored for its behaviours.
		if (_blocks.TryGetValue(element.BlockId, out block))
		{
			_elements[element.Id] = element;
			parents.Add(block);
		}
		return parents;
	}

	private List<AbstractStorageData> FindBehaviorParents(AbstractStorageData data)
	{
		RunnerLevelBlockElementBehaviorData behavior = (RunnerLevelBlockElementBehaviorData)data;
		List<AbstractStorageData> parents = new List<AbstractStorageData>();
		RunnerLevelBlockElementsData element;
		// Behaviours are not stored in a map, as nothing is attached below them.
		if (_elements.TryGetValue(behavior.ElementId, out element))
		{
			parents.Add(element);
		}
		return parents;
	}
}
