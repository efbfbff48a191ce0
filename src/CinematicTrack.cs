/*
 * Builds and animates a track of cells split into three zones, using a static pool of cloned
 * prefabs shared by every track with the same poolIndex. Start fills that pool once. It then sizes
 * each zone from its share of the box collider length, takes cells from the pool and lays them out
 * along local z. While the component is enabled, Update burns the cells the player has passed, and
 * BurnAllCells burns the rest at once and places a zone effect at the player's current cell. Pool
 * activation and deactivation subscribe to events that toggle visibility and a grey disabled look.
 */
using UnityEngine;
using System.Collections;

internal class CinematicTrack : MonoBehaviour
{
	/// <summary>
	/// normalCell, burningCell, zoneBurningFx and zonePercents are indexed 0..2, so each needs at
	/// least three entries.
	/// </summary>
	private const int ZoneCount = 3;

	public CinematicScoreGestureActivator gestureActivator;
	/// <summary>
	/// Start replaces these with GameManager's trick setup whenever GameManager.Get exists.
	/// </summary>
	public float[] zonePercents = new float[] {0.5f, 0.3f, 0.2f}; // must sum up to 1 (i.e. 100%)
	public BoxCollider boxCollider;

	public GameObject[] normalCell;
	public GameObject[] burningCell;
	public GameObject defaultBurningFx;
	public GameObject[] zoneBurningFx;
	/// <summary>
	/// Seconds between a cell switching to burning and its defaultBurningFx clone appearing.
	/// </summary>
	public float burningFxDelay = 0.1f;
	
	/// <summary>
	/// Used only to count cells per zone. For example, a track 10 long with zone share 0.5 gives 5
	/// / 0.3 ≈ 16.7, which truncates to 16 cells.
	/// </summary>
	public float cellStep = 0.3f;
	private Cell[][] _cells; // outer index - zone num (0 - 2). zero zone is one next to finish

	/// <summary>
	/// Selects an entry of _pools, which is created with exactly two entries.
	/// </summary>
	public int poolIndex; // 0 - track 1, 1 - track 2, etc.
	
	public Renderer trickSword;
	
	public Texture2D normalTexture;
	public Texture2D disabledTexture;

	private bool _isCellsCreated;
	private int _totalCells;

	/// <summary>
	/// Cells per zone taken from the pool; a zone needing more than this grows the pool by one cell
	/// each time TakeCellFromPool returns null.
	/// </summary>
	private const int CellPoolSize = 110;

	/// <summary>
	/// The three clones of a cell always move and reparent together; isFree is true while the cell
	/// is idle in the pool.
	/// </summary>
	private class Cell
	{
		public bool isFree;
		public GameObject normal;
		public GameObject burning;
		public GameObject defaultBurningFx;
	}

	/// <summary>
	/// poolObject is the parent of idle clones, and cellPool holds one array per zone.
	/// </summary>
	private class Pool
	{
		public GameObject poolObject;
		public Cell[][] cellPool; // outer index - zone num (0 - Zone2)
		public bool isCellPoolCreated;
	}

	/// <summary>
	/// Static, so the pools outlive single tracks; only ClearPools destroys their clones.
	/// </summary>
	private static Pool[] _pools;


	private Pool GetPool()
	{
		return _pools[poolIndex];
	}


	/// <summary>
	/// Runs from Start only while isCellPoolCreated is false. It fills each zone with poolSize
	/// fresh cells cloned from that zone's prefabs.
	/// </summary>
	private void InitCellPool(int poolSize)
	{
		var pool = GetPool();
		
		// Must exist before NewCell runs, because CloneCell parents every clone under it.
		if (pool.poolObject == null)
			pool.poolObject = new GameObject(string.Format("TrackPool_{0}", poolIndex));

		if (pool.cellPool == null)
			pool.cellPool = new Cell[ZoneCount][];
		
		for (int i = 0; i < ZoneCount; i++)
		{
			pool.cellPool[i] = new Cell[poolSize];
		
			for (int j = 0; j < poolSize; j++)
			{
				pool.cellPool[i][j] = NewCell(i);
			}
		}
	}


	private Cell NewCell(int zone)
	{
		var cell = new Cell();
		cell.isFree = true;
		cell.normal = CloneCell(normalCell[zone]);
		cell.burning = CloneCell(burningCell[zone]);
		cell.defaultBurningFx = CloneCell(defaultBurningFx);
		return cell;
	}


	/// <summary>
	/// Destroys the clones of both pools and resets the flags, so the next Start rebuilds the pool.
	/// The pool objects and the _pools array are kept.
	/// </summary>
	public static void ClearPools()
	{
		if (_pools == null)
			return;
		
		for (int poolIndex = 0; poolIndex < 2; poolIndex++)
		{
			var pool = _pools[poolIndex];
			if (pool.cellPool != null)
			{
				for (int i = 0; i < ZoneCount; i++)
				{
					var cellPool = pool.cellPool[i];
					int poolSize = cellPool.Length;
					for (int j = 0; j < poolSize; j++)
					{
						var cell = cellPool[j];
						Destroy(cell.normal);
						Destroy(cell.burning);
						Destroy(cell.defaultBurningFx);
					}
				}
				pool.cellPool = null;
				pool.isCellPoolCreated = false;
			}
		}	
	}


	/// <summary>
	/// Clones start inactive under the pool object, so a fresh cell is hidden until it is laid out
	/// and set up.
	/// </summary>
	private GameObject CloneCell(GameObject prefab)
	{
		var pool = GetPool();
		var cell = Instantiate(prefab) as GameObject;
		cell.SetActive(false);
		cell.transform.parent = pool.poolObject.transform;
		return cell;
	}


	/// <summary>
	/// Takes the first free cell by a linear scan, marks it used and moves its inactive clones
	/// under parent. Returns null when every cell is taken.
	/// </summary>
	private Cell TakeCellFromPool(int zone, Transform parent)
	{
		var pool = GetPool();
		
		var cellPool = pool.cellPool[zone];
		int poolSize = cellPool.Length;
		for (int i = 0; i < poolSize; i++)
		{			
			var cell = cellPool[i];
			if (cell.isFree)
			{
				cell.isFree = false;
				cell.normal.SetActive(false);
				cell.normal.transform.parent = parent;
				cell.burning.SetActive(false);
				cell.burning.transform.parent = parent;
				cell.defaultBurningFx.SetActive(false);
				cell.defaultBurningFx.transform.parent = parent;
				return cell;
			}
		}
		Debug.LogWarning("Cell pool hasn't free objects");
		return null;
	}


	/// <summary>
	/// Adds one free cell at the end of the zone array; since all earlier cells are taken, the next
	/// TakeCellFromPool returns it.
	/// </summary>
	private void GrowCellPool(int zone)
	{
		var pool = GetPool();
		int poolSize = pool.cellPool[zone].Length;
		System.Array.Resize(ref pool.cellPool[zone], poolSize + 1);
		pool.cellPool[zone][poolSize] = NewCell(zone);
	}


	/// <summary>
	/// Undoes TakeCellFromPool: the clones go back under the pool object, hidden, and the cell
	/// becomes free again.
	/// </summary>
	private void ReturnCellToPool(Cell cell)
	{
		var pool = GetPool();
		var poolObject = pool.poolObject.transform;
		cell.normal.transform.parent = poolObject;
		cell.normal.SetActive(false);
		cell.burning.transform.parent = poolObject;
		cell.burning.SetActive(false);
		cell.defaultBurningFx.transform.parent = poolObject;
		cell.defaultBurningFx.SetActive(false);
		cell.isFree = true;
	}


	/// <summary>
	/// Stops pending burn-effect coroutines and clears the flag, so Start rereads zonePercents,
	/// resizes the zones and lays every cell out again.
	/// </summary>
	public void RecreateCells() 
	{
		StopAllCoroutines();

		_isCellsCreated = false;
		Start();
	}


	private void CreateCells(float[] zonePercents)
	{
		// number of cells in each zone is distance (meters) of that zone / (divided by) distance (meters) of one cell

		if (_cells == null)
			_cells = new Cell[ZoneCount][];

		float trackLength = boxCollider.size.x;

		_totalCells = 0;
		for (int i = 0; i < ZoneCount; i++)
		{
			float zoneDistance = zonePercents[i] * trackLength;
			int cellsCount = (int) (zoneDistance / cellStep);

			// A zone whose cell count is unchanged keeps its cells; otherwise all its cells go
			// back to the pool before fresh ones are taken.
			if (_cells[i] == null || _cells[i].Length != cellsCount)
			{
				if (_cells[i] == null)
				{
					// initial
					_cells[i] = new Cell[cellsCount];
				}
				else
				{
					foreach (var cell in _cells[i])
					{
						ReturnCellToPool(cell);
					}
					_cells[i] = new Cell[cellsCount];
				}

				var cells = _cells[i];
				for (int j = 0; j < cellsCount; j++)
				{
					var cell = TakeCellFromPool(i, transform);
					// When the pool runs dry it grows by one, so this retry gets the new cell.
					if (cell == null)
					{
						GrowCellPool(i);
						cell = TakeCellFromPool(i, transform);
					}
					cells[j] = cell;
				}
			}

			// Counts every zone, including unchanged ones, because LayoutCells spaces cells by
			// this total.
			_totalCells += cellsCount;
		}
		
		// The templates serve only as clone sources and layout references, so they are hidden.
		for (int i = 0; i < ZoneCount; i++)
		{
			normalCell[i].SetActive(false); 
			burningCell[i].SetActive(false);

			zoneBurningFx[i].SetActive(false);
		}

		defaultBurningFx.SetActive(false);
	}


	/// <summary>
	/// Walks the zones from 2 down to 0 and spreads all cells evenly over the full length. The
	/// spacing can therefore differ from cellStep after truncation. For example, length 12, center
	/// 0 and 40 cells give cellLength 0.3, a first z of 6 − 0.15 = 5.85 and a last z of −5.85.
	/// </summary>
	private void LayoutCells()
	{
		var trackLength = boxCollider.size.x;
		float trackOffset = boxCollider.center.x; // track isn't at pos (0; 0; 0)
		float cellLength = trackLength / _totalCells;

		var offset = trackLength / 2.0f  + trackOffset - cellLength / 2.0f;

		for (int i = ZoneCount - 1; i >= 0; i--)
		{
			var zone = _cells[i];
			foreach (var cell in zone)
			{
				LayoutCell(cell.normal, normalCell[i], offset);
				LayoutCell(cell.burning, burningCell[i], offset);
				LayoutCell(cell.defaultBurningFx, defaultBurningFx, offset);

				offset -= cellLength;
			}
		}
	}


	/// <summary>
	/// Keeps the reference's local x, y and rotation; only local z comes from the layout offset.
	/// </summary>
	private void LayoutCell(GameObject cell, GameObject reference, float offset)
	{
		cell.transform.parent = transform;
		
		// set the same as in prefab
		var position = reference.transform.localPosition;
		cell.transform.localPosition = new Vector3(position.x, position.y, offset);
		
		cell.transform.localEulerAngles = reference.transform.localEulerAngles;
	}


	/// <summary>
	/// Returns every cell to its unburnt state; passing false hides the whole track.
	/// </summary>
	private void SetupCells(bool isNormalCellActive)
	{
		// first set normal cell active - all dark cells
		for (int i = 0; i < ZoneCount; i++)
		{
			var zone = _cells[i];
			foreach (var cell in zone)
			{
				cell.normal.SetActive(isNormalCellActive);
				cell.burning.SetActive(false);
				cell.defaultBurningFx.SetActive(false);
			}

			zoneBurningFx[i].SetActive(false);
		}
	}


	/// <summary>
	/// gestureActivator maps the distance to a zone and to progress within it, and progress is
	/// scaled over the zone's cell indexes. For example, progress 0.5 in a 21-cell zone gives
	/// (int)(0.5 × 20) = 10.
	/// </summary>
	private void GetCurrentZoneAndCellIndex(float distance, out int curZone, out int curCellIndex)
	{
		int percentZone = gestureActivator.GetPercentZone(distance);
		curZone = gestureActivator.GetZoneNumByPercent(percentZone);
		
		var zoneProgress = gestureActivator.GetProgressInZone(percentZone, curZone);
		curCellIndex = (int)(zoneProgress * (_cells[curZone].Length - 1));
	}


	/// <summary>
	/// Also reached from RecreateCells and OnPoolInit, so each step is guarded by a flag and can be
	/// repeated safely.
	/// </summary>
	private void Start()
	{
		if (GameManager.Get != null)
		{
			zonePercents = GameManager.Get.trickSetup.TrickZonePecent;
		}
		
		if (_pools == null)
		{
			_pools = new Pool[2];
			_pools[0] = new Pool();
			_pools[1] = new Pool();
		}

		var pool = GetPool();
		if (!pool.isCellPoolCreated)
		{
			InitCellPool(CellPoolSize);
			pool.isCellPoolCreated = true;
		}
		
		if (!_isCellsCreated)
		{
			CreateCells(zonePercents);
			LayoutCells();
			_isCellsCreated = true;
		}

		// The delegate is cached so AddListener and RemoveListener get the same instance;
		// OnPoolActivate relies on it being set here.
		_onEventDelegate = OnEvent;
	}


	private void OnPoolInit()
	{
		Start();
	}


	/// <summary>
	/// After subscribing, replays PlayerKill to set the disabled look. It then replays one rage
	/// event: active rage hides the track, otherwise the track is shown.
	/// </summary>
	private void OnPoolActivate()
	{
		SetupCells(isNormalCellActive: true);

		evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.PlayerKill, _onEventDelegate);
		evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.MobRageDeactivate, _onEventDelegate);
		evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.MobRagedeactivateCinematic, _onEventDelegate);
		OnEvent(evbenia.EngineEvent.PlayerKill, null);
		if (player.PlayerLevelInfo.Get.IsRageActive)
		{
			OnEvent(evbenia.EngineEvent.MobRageDeactivate, null);
		}
		else
		{
			OnEvent(evbenia.EngineEvent.MobRagedeactivateCinematic, null);
		}
	}


	/// <summary>
	/// Stopping coroutines keeps a pending ShowBurningFx from reactivating an effect after the
	/// cells are hidden.
	/// </summary>
	private void OnPoolDeactivate()
	{
		StopAllCoroutines();

		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.PlayerKill, _onEventDelegate);
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.MobRageDeactivate, _onEventDelegate);
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.MobRagedeactivateCinematic, _onEventDelegate);
		SetupCells(isNormalCellActive: false);
	}


	/// <summary>
	/// Toggling enabled starts or stops Unity's Update calls, so per-frame burning runs only
	/// between StartUpdate and StopUpdate.
	/// </summary>
	public void StartUpdate()
	{
		enabled = true;
	}

	public void StopUpdate()
	{
		enabled = false;
	}
	

	private void Update()
	{
		BurnCellsBehindPlayer();
	}


	/// <summary>
	/// Cells are visited in layout order, from zone 2 to zone 0. Cells already burnt (normal
	/// inactive) are skipped. Both positions are rotated, not translated, into the gesture
	/// activator's frame before their x values are compared.
	/// </summary>
	private void BurnCellsBehindPlayer()
	{
		// burn all cells behind player. Cells are in order from very first to very last cell

		var playerMotor = gestureActivator.playerMotor;
		if (playerMotor == null)
			return; // cinematic was finished

		// A disabled track of an elite-enemy cinematic stays unburnt.
		if (gestureActivator.isEliteEnemyCinematic && _isDisabled)
		{
			return;
		}
		
		var gestureTransform = gestureActivator.transform;
		var playerPosRel = gestureTransform.InverseTransformDirection(playerMotor.transform.position);

		for (int i = 2; i >= 0; i--)
		{
			var zone = _cells[i];
			foreach (var cell in zone)
			{
				if (!cell.normal.activeSelf)
					continue;
				
				var cellPos = gestureTransform.InverseTransformDirection(cell.normal.transform.position); // cell should be behind player

				// Because the cells are ordered, the first cell the player hasn't reached ends the
				// scan.
				if (cellPos.x < playerPosRel.x)
				{
					// this zone cells are after player
					return;
				}
				
				// bring player in front of this zone cells
				BurnCell(cell);
			}
		}
	}


	/// <summary>
	/// Per-frame burning stops first, even when a negative distance then returns without burning
	/// anything.
	/// </summary>
	public void BurnAllCells()
	{
		StopUpdate();

		float distance = gestureActivator.PlayerDistanceOnTrack();

		if (distance < 0)
			return;
		
		int curZone, curCellIndex;

		GetCurrentZoneAndCellIndex(distance, out curZone, out curCellIndex);

		// Track index 1 always uses the first zone's effect; other tracks use the current zone's
		// effect.
		var effect = poolIndex == 1 ? zoneBurningFx[0] : zoneBurningFx[curZone];
		var pos = effect.transform.localPosition;
		effect.transform.localPosition = new Vector3(pos.x, pos.y, _cells[curZone][curCellIndex].normal.transform.localPosition.z);
		
		effect.SetActive(true);
		
		for (int i = 2; i >= 0; i--)
		{
			var zone = _cells[i];
			foreach (var cell in zone)
			{
				if (cell.normal.activeSelf)
				{
					BurnCell(cell);
				}
			}
		}
	}


	/// <summary>
	/// Stop before Play restarts each particle system from its beginning, even if it is already
	/// playing.
	/// </summary>
	private void BurnCell(Cell cell)
	{
		cell.normal.SetActive(false);
		cell.burning.SetActive(true);
		
		// invoke Particle system
		var particles = cell.burning.GetComponentsInChildren<ParticleSystem>();
		foreach (var par in particles)
		{
			par.Stop();
			par.Play();
		}

		StartCoroutine(ShowBurningFx(cell));
	}


	IEnumerator ShowBurningFx(Cell cell)
	{
		yield return new WaitForSeconds(burningFxDelay);

		cell.defaultBurningFx.SetActive(true);
		
		// invoke Particle system
		var particles = cell.defaultBurningFx.GetComponentsInChildren<ParticleSystem>();
		foreach (var par in particles)
		{
			par.Stop();
			par.Play();
		}
	}


	/// <summary>
	/// Read only by BurnCellsBehindPlayer, and only for elite-enemy cinematics.
	/// </summary>
	private bool _isDisabled;

	/// <summary>
	/// Swaps the main texture of every normal cell and of the sword between the grey and normal
	/// textures.
	/// </summary>
	public void SetDisabled(bool disabled)
	{
		_isDisabled = disabled;

		// try to show grey textures instead of red for cells
		for (int i = ZoneCount - 1; i >= 0; i--)
		{
			var zone = _cells[i];
			foreach (var cell in zone)
			{
				if (disabled)
				{
					cell.normal.renderer.material.mainTexture = disabledTexture;
				}
				else
				{
					cell.normal.renderer.material.mainTexture = normalTexture;
				}
			}
		}

		if (disabled)
		{
			trickSword.material.mainTexture = disabledTexture;
		}
		else
		{
			trickSword.material.mainTexture = normalTexture;
		}
	}


	/// <summary>
	/// Includes inactive children but toggles only renderers, so objects stay active and burning
	/// logic keeps running while hidden.
	/// </summary>
	public void SetVisible(bool visible)
	{
		// disable whole track. Components of this track may be children of it.

		var renderers = GetComponentsInChildren<Renderer>(true);
		foreach (var renderer in renderers)
		{
			renderer.enabled = visible;
		}

		var particles = GetComponentsInChildren<ParticleSystem>(true);
		foreach (var par in particles)
		{
			par.renderer.enabled = visible;
		}
	}


	private void OnEvent(evbenia.EngineEvent eventType, evbenia.EventData parameters)
	{
		switch (eventType)
		{
			case evbenia.EngineEvent.MobRageDeactivate:
				SetVisible(false);
				break;
			case evbenia.EngineEvent.MobRagedeactivateCinematic:
				SetVisible(true);
				break;
			// Matters only in elite-enemy cinematics. The track is disabled when the enemy tracker
			// two levels up has no usable abilities among its ability ids.
			case evbenia.EngineEvent.PlayerKill:
				{
					if (!gestureActivator.isEliteEnemyCinematic)
						break;

					var mobTracker = transform.parent.parent.GetComponent<MazeObjTracker>();
					if (mobTracker == null)
						break;

					var abils = player.PlayerAbilities.GetAbilitiesForUseByIds(mobTracker.MObj.AbilityIds);
					bool disabled = abils.Count == 0;

					SetDisabled(disabled);
					break;
				}
		}
	}


	private System.Action<evbenia.EngineEvent, evbenia.EventData> _onEventDelegate;

	/// <summary>
	/// Removes the listeners also when the track is destroyed while still active.
	/// </summary>
	private void OnDestroy()
	{
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.PlayerKill, _onEventDelegate);
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.MobRageDeactivate, _onEventDelegate);
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.MobRagedeactivateCinematic, _onEventDelegate);
	}
}
