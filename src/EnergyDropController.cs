/*
 * Tracks energy pickups for one level: StartLevel loads a spawn chance, a pickup count and energy
 * per pickup, TryToGetEnergy or GetEnergy spend the count, CollectEnergy adds to a total, and
 * GetCollectedEnergy returns that total and resets everything.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class EnergyDropController
{
	static private EnergyDropController _instance;

	private int _countElementsToSpawn;
	private int _energyByItem = 1;
	private float _chanceToSpawn = 1;
	private int _earnedEnergy;

	public EnergyDropController ()
	{
		Reset();
	}

	public int CollectedEnergy
	{
		get
		{
			return _earnedEnergy;
		}
	}

	private void Reset()
	{
		_energyByItem = 1;
		_countElementsToSpawn = 0;
		_chanceToSpawn = 1;
		_earnedEnergy = 0;
	}

	static public EnergyDropController Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EnergyDropController();
			}
			return _instance;
		}
	}

	public void StartLevel (int locationId, int locationLevelId)
	{
		Reset ();

		LocationData location = LocationsStorage.Get.getLocation(locationId);
		LocationLevelData level = location.GetLocationLevelById(locationLevelId);
		// A weight of 25 gives a chance of 0.25 per roll.
		_chanceToSpawn = level.energyElementWeight / 100f;
		_countElementsToSpawn = level.energyElementsCount;
		_energyByItem = level.energyInElement;
		// Level data with pickups wins; only when its count is zero or less does the master level
		// for the location supply the values.
		if (_countElementsToSpawn > 0)
		{
			return;
		}
		LocationData locationData = LocationsStorage.Get.getLocation(locationId);
		if (locationData == null)
		{
			return;
		}

		var mlLevel = player.PlayerLocation.instance.GetMasterLevelForLocation(locationId, locationData.GetMasterLevel());
		if (mlLevel == null)
		{
			return;
		}
		_chanceToSpawn = mlLevel.energyElementWeight / 100f;
		_countElementsToSpawn = mlLevel.energyElementsCount;
		_energyByItem = mlLevel.energyInElement;
	}

	public bool TryToGetEnergy ()
	{
		// Random.Range with floats can return 0, which would pass the roll below, so a zero chance
		// must return before it.
		if (_chanceToSpawn == 0)
		{
			return false;
		}
		if ((Random.Range(0f, 1f) <= _chanceToSpawn) && (_countElementsToSpawn > 0))
		{
			_countElementsToSpawn --;
			return true;
		}
		return false;
	}

	public bool GetEnergy ()
	{
		if (_countElementsToSpawn > 0)
		{
			_countElementsToSpawn --;
			return true;
		}
		return false;
	}

	public void CollectEnergy ()
	{
		_earnedEnergy += _energyByItem;
	}

	public int GetCollectedEnergy ()
	{
		int tempCollectedEnergy = _earnedEnergy;
		// After this reset a second call returns 0.
		Reset();
		return tempCollectedEnergy;
	}
}
