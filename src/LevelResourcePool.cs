/*
 * Keeps pooled instances of level prefabs in two parallel pools, one for blocks and one for items
 * and mobs, each indexed first by a type key and then by a variant slot. Adding a prefab
 * pre-creates inactive instances under a shared Pool object and also places a stripped copy in
 * front of the camera. The Get methods claim a free instance or grow the pool by one; the Hide
 * methods return an instance, freeing it a frame later, or destroy it. InitPool must precede
 * InitItemPool, since it tears down both pools and unloads unused assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Pool для игрового уровня
//Имеет список префабов + очистка подгружаемых ресурсов между уровнями
public class LevelResourcePool : MonoBehaviour
{
	/// <summary>
	/// Parent of all idle instances, shared with GameManager.Get.Pool and created there when
	/// absent.
	/// </summary>
	public static GameObject PoolObject;
	
	/// <summary>
	/// Block pool: the outer index comes from PrefabTypeDict, the inner one is a variant slot of
	/// that type.
	/// </summary>
	public static PoolListObjType[][] PoolListObj = null;
	
	public static Dictionary<string, int> PrefabTypeDict = null;

	
	/// <summary>
	/// Item pool, laid out like PoolListObj and indexed through PrefabItemTypeDict.
	/// </summary>
	public static PoolListObjType[][] PoolListItemObj = null;
	
	public static Dictionary<string, int> PrefabItemTypeDict = null;
	
	/// <summary>
	/// New instances are parked at this position, far from the level.
	/// </summary>
	static Vector3 InitPos = new Vector3 (1000, 1000, 1000);
	
	/// <summary>
	/// Stripped copies made by AddPrefab and AddItemPrefab, kept as children of the camera.
	/// </summary>
	public static List<GameObject> FakeObjForTextureLoad = null;
	public static List<GameObject> FakeItemObjForTextureLoad = null;

	private static GameManager _gameManager;

	/// <summary>
	/// Highest instance count reached per type key. InitPool creates it only when null, so it
	/// survives between levels and sets how many instances DublicatePrefabs pre-creates next time.
	/// </summary>
	public static Dictionary<string, int> PrefabTypeCount;
	
	/// <summary>
	/// Empties the fake copy lists, clears cinematic pools, destroys all pooled instances, then
	/// unloads unused assets over the next frames.
	/// </summary>
	public static void ClearPool(){
		if (FakeObjForTextureLoad != null){
			Debug.Log ("Pool remove fake tex");
			FakeObjForTextureLoad.Clear();
		}
		if (FakeItemObjForTextureLoad != null){
			Debug.Log ("Pool remove fake item tex");
			FakeItemObjForTextureLoad.Clear();
		}

		CinematicTrack.ClearPools ();

		DeInitPool ();

		if (_gameManager == null){
			_gameManager = GameManager.Get;
		}
		_gameManager.StartCoroutine (UnloadAll());
	}

	/// <summary>
	/// Object.Destroy takes effect only at the end of the frame, so a few frames pass before
	/// garbage collection and unloading, letting the destroyed instances' resources count as
	/// unused.
	/// </summary>
	private static IEnumerator UnloadAll()
	{
		yield return null;
		yield return null;
		yield return null;
		System.GC.Collect ();
		yield return null;
		Resources.UnloadUnusedAssets ();
		yield return null;
		System.GC.Collect ();
	}

	//Инициализация пула
	public static void InitPool(int iCount)
	{
		// Resets the block pool for iCount types. ClearPool tears down both pools, so InitItemPool
		// has to be called afterwards.
		if (_gameManager == null){
			_gameManager = GameManager.Get;
		}
		PoolObject = GameManager.Get.Pool;
		if (PoolObject == null){
			PoolObject = new GameObject("Pool");
			GameManager.Get.Pool = PoolObject;
		}
		
		ClearPool();
		FakeObjForTextureLoad = new List<GameObject>();
		
		PrefabTypeDict = new Dictionary<string, int>();
		PoolListObj = new PoolListObjType[iCount][];
		if (PrefabTypeCount == null)
			PrefabTypeCount = new Dictionary<string, int>();
	}
	
	/// <summary>
	/// Unlike InitPool this does not call ClearPool; it only replaces the item arrays, dictionary
	/// and fake list.
	/// </summary>
	public static void InitItemPool(int iCount)
	{
		PoolObject = GameManager.Get.Pool;
		if (PoolObject == null){
			PoolObject = new GameObject("Pool");
			GameManager.Get.Pool = PoolObject;
		}
		
		FakeItemObjForTextureLoad = new List<GameObject>();
		
		PrefabItemTypeDict = new Dictionary<string, int>();
		PoolListItemObj = new PoolListObjType[iCount][];
	}

	private static void DestroyMaterials(GameObject iGo){
		foreach (var rend in iGo.GetComponents<Renderer>())
			foreach(var mat in rend.materials)
			{
				Object.Destroy(mat);
			}
		foreach (var rend in iGo.GetComponentsInChildren<Renderer>())
			foreach(var mat in rend.materials)
			{
				Object.Destroy(mat);
			}
	}
	
	/// <summary>
	/// Destroys every pooled instance in both pools and drops all references; it does nothing when
	/// the block pool is already null.
	/// </summary>
	public static void DeInitPool()
	{
		if (PoolListObj == null) return;

		for (int i = 0; i < PoolListObj.Length; i++)
		{
			if (PoolListObj[i] == null) continue;
			for (int j = 0; j < PoolListObj[i].Length; j++)
			{
				if (PoolListObj[i][j] == null) continue;
				if (PoolListObj[i][j].PrefabList == null) continue;
				for (int n = 0; n < PoolListObj[i][j].PrefabList.Count; n++){
					if (PoolListObj[i][j].PrefabList[n].Prefab != null){
						Object.Destroy(PoolListObj[i][j].PrefabList[n].Prefab);
						PoolListObj[i][j].PrefabList[n].Prefab = null;
					}
				}
				PoolListObj[i][j].PrefabList.Clear();
				PoolListObj[i][j].PrefabOriginal = null;
				PoolListObj[i][j] = null;
			}
			PoolListObj[i] = null;
		}
		
		for (int i = 0; i < PoolListItemObj.Length; i++)
		{
			if (PoolListItemObj[i] == null) continue;
			for (int j = 0; j < PoolListItemObj[i].Length; j++)
			{
				if (PoolListItemObj[i][j] == null) continue;
				if (PoolListItemObj[i][j].PrefabList == null) continue;
				for (int n = 0; n < PoolListItemObj[i][j].PrefabList.Count; n++){
					if (PoolListItemObj[i][j].PrefabList[n].Prefab != null){
						Object.Destroy(PoolListItemObj[i][j].PrefabList[n].Prefab);
						PoolListItemObj[i][j].PrefabList[n].Prefab = null;
					}
				}
				PoolListItemObj[i][j].PrefabList.Clear();
				PoolListItemObj[i][j].PrefabOriginal = null;
				PoolListItemObj[i][j] = null;
			}
			PoolListItemObj[i] = null;
		}

		PoolListObj = null;
		PoolListItemObj = null;
	}
	
	/// <summary>
	/// Gives each BoxCollider object that lacks a Rigidbody a kinematic one plus RigidbodyHelper;
	/// objects that already have a Rigidbody are left as they are.
	/// </summary>
	public static void CheckRigidbody(GameObject iGo){
		BoxCollider[] boxColliders = iGo.GetComponentsInChildren<BoxCollider> ();
		if (boxColliders == null)
			return;
		Rigidbody rigidBody = null;

		for (int i = 0; i < boxColliders.Length; i++) {
			rigidBody = boxColliders[i].gameObject.GetComponent<Rigidbody>();
			
			if (rigidBody == null){
				rigidBody = boxColliders[i].gameObject.AddComponent<Rigidbody>();
				rigidBody.isKinematic = true;
				boxColliders[i].gameObject.AddComponent<RigidbodyHelper>();
			}
		}
	}
	
	/// <summary>
	/// Runs the device check at once, so content marked for weaker devices is removed from a pooled
	/// instance before its first use.
	/// </summary>
	public static void CheckContentHelper(GameObject iGo){
		LevelContcontentHelper[] cHelpers = iGo.GetComponentsInChildren<LevelContcontentHelper>();
		for (int i = 0; i < cHelpers.Length; i++)
		{
			cHelpers[i].CheckForDeviceLevel();
		}
	}
	
	/// <summary>
	/// Creates one instance of the variant's original, or returns null when there is none.
	/// OnPoolInit is broadcast while the instance is still active, since Unity does not send
	/// messages to inactive objects, and it is deactivated right after. LevelResourceUnit links the
	/// instance back to its record for the Hide methods.
	/// </summary>
	static PrefabMetaData AddOnePrefab(PoolListObjType iPoolListObj, int iReturnType = 2, bool isAddHallHelper = false, string PrefabId = ""){
		if (iPoolListObj == null || iPoolListObj.PrefabOriginal == null) return null;
		
		GameObject prefab = Object.Instantiate(iPoolListObj.PrefabOriginal) as GameObject;
		// Keeps the original's name instead of the one with Unity's (Clone) suffix.
		prefab.name = iPoolListObj.PrefabOriginal.name;
		
		CheckContentHelper (prefab);
		CheckRigidbody (prefab);
		if (isAddHallHelper)
			prefab.AddComponent<HallHelper>();
		
		prefab.transform.parent = PoolObject.transform;
		prefab.transform.position = InitPos;
		
		PoolInitMessage(prefab);
		prefab.SetActive(false);
		
		PrefabMetaData pmd = new PrefabMetaData ();
		
		LevelResourceUnit lru = prefab.AddComponent<LevelResourceUnit>();
		lru.PMD = pmd;
		lru.ReturnType = iReturnType;
		
		pmd.Prefab = prefab;
		pmd.isBusy = false;
		
		iPoolListObj.PrefabList.Add(pmd);
		
		// The count only rises and is shared by all variants of the key: if this variant's list
		// reaches 3 while the stored value is 2, it becomes 3.
		if (!PrefabTypeCount.ContainsKey (PrefabId))
			PrefabTypeCount.Add (PrefabId, 0);
		if (PrefabTypeCount [PrefabId] < iPoolListObj.PrefabList.Count)
						PrefabTypeCount [PrefabId] = iPoolListObj.PrefabList.Count;
		
		return pmd;
	}

	public static void PrintPrefabTypeCount(){
		if (PrefabTypeCount == null || PrefabTypeCount.Count == 0)
			return;
	}
	
	/// <summary>
	/// Starts a fresh instance list, stores the return type and hall-helper flag for later growth,
	/// and pre-creates as many instances as PrefabTypeCount remembers for the key, or 1 when the
	/// key is new.
	/// </summary>
	static void DublicatePrefabs(PoolListObjType iPoolListObj, int iCount = 2, int iReturnType = 2, bool isAddHallHelper = false, string PrefabId = "")
	{
		iPoolListObj.PrefabList = new List<PrefabMetaData>();
		
		iPoolListObj.ReturnType = iReturnType;
		iPoolListObj.IsAddHallHelper = isAddHallHelper;

		int cnt = 1;
		if (PrefabTypeCount.ContainsKey (PrefabId))
						cnt = PrefabTypeCount [PrefabId];
		for (int i = 0; i < cnt; i++)
		{
			AddOnePrefab(iPoolListObj, iReturnType, isAddHallHelper, PrefabId);
		}
	}
	
	
	/// <summary>
	/// Adds one variant of a block type. A new key takes the next outer index and an inner array of
	/// iCount slots; a known key takes its first empty slot, and when none is left the call returns
	/// without change. Example: the first Forest call with iCount 2 uses [0][0], the second [0][1],
	/// a third is dropped. The outer array must have room for every distinct key.
	/// </summary>
	public static void AddPrefab(string iPrefabType, GameObject iPrefab, int iCount, int iReturnType = 2, int iCountInPool = 15){
		int prefabTypeIndex = -1;
		int poolListObjTypeIndex = -1;
		if (!PrefabTypeDict.TryGetValue(iPrefabType, out prefabTypeIndex))
		{
			prefabTypeIndex = PrefabTypeDict.Count;
			PrefabTypeDict.Add(iPrefabType, prefabTypeIndex);
			PoolListObj[prefabTypeIndex] = new PoolListObjType[iCount];
			poolListObjTypeIndex = 0;
		}
		else
		{
			for (int i =0; i < PoolListObj[prefabTypeIndex].Length; ++i)
			{
				if (PoolListObj[prefabTypeIndex][i] == null)
				{
					poolListObjTypeIndex = i;
					break;
				}
			}
		}
		if (poolListObjTypeIndex == -1) return;
		
		PoolListObj[prefabTypeIndex][poolListObjTypeIndex] = new PoolListObjType();
		PoolListObj[prefabTypeIndex][poolListObjTypeIndex].PrefabOriginal = iPrefab;
		
		// A missing prefab still occupies its slot with a null original, which AddOnePrefab then
		// refuses to instantiate.
		if (iPrefab == null)
		{
			Debug.LogError("Prefab not found in project: " + iPrefabType);
			return;
		}
		
		DublicatePrefabs(PoolListObj[prefabTypeIndex][poolListObjTypeIndex], iCountInPool, iReturnType, true, iPrefabType);
		
		// The copy keeps only Transform, mesh and skinned renderers, mesh filters and
		// AudioPointer; the match is on exact type, so any other component, including other
		// Renderer subclasses, is destroyed.
		GameObject go = (GameObject)GameObject.Instantiate(iPrefab);
		Component[] components = go.GetComponents<Component>();
		for (int i = 0; i < components.Length; ++i)
		{
			if (components[i].GetType() != typeof (Transform) && 
			    components[i].GetType() != typeof (Renderer) &&
			    components[i].GetType() != typeof (SkinnedMeshRenderer) &&
			    components[i].GetType() != typeof (MeshRenderer) &&
			    components[i].GetType() != typeof (MeshFilter) &&
			    components[i].GetType() != typeof (AudioPointer) )
			{
				Object.Destroy(components[i]);
			}else if (components[i].GetType() == typeof (AudioPointer)){
				((AudioPointer)components[i]).MuteForFakeLoad ();
			}
		}
		
		components = go.GetComponentsInChildren<Component>();
		for (int i = 0; i < components.Length; ++i)
		{
			if (components[i].GetType() != typeof (Transform) && 
			    components[i].GetType() != typeof (Renderer) &&
			    components[i].GetType() != typeof (SkinnedMeshRenderer) &&
			    components[i].GetType() != typeof (MeshRenderer) &&
			    components[i].GetType() != typeof (MeshFilter) &&
			    components[i].GetType() != typeof (AudioPointer) )
			{
				Object.Destroy(components[i]);
			}else if (components[i].GetType() == typeof (AudioPointer)){
				((AudioPointer)components[i]).MuteForFakeLoad ();
			}
		}
		
		// Audio sources are muted now because Destroy removes them only at the end of the frame.
		AudioSource asc = go.GetComponent<AudioSource> ();
		if (asc != null) {
			asc.mute = true;
		}
		AudioSource[] ascs = go.GetComponentsInChildren<AudioSource> ();
		for (var i = 0; i < ascs.Length; i++) {
			ascs[i].mute = true;
		}
		
		// The copy sits 15 units ahead of the camera as its child, turned 180 degrees about Y and
		// Z.
		go.transform.parent = CameraController.Get.transform;
		go.transform.localPosition = new Vector3 (0f, 0f, 15f);
		go.transform.eulerAngles = new Vector3 (0.0f, 180.0f, 180.0f);
		
		FakeObjForTextureLoad.Add (go);
	}
	
	/// <summary>
	/// Item counterpart of AddPrefab with the same slot rules, but without HallHelper on instances
	/// and without muting the copy's audio sources.
	/// </summary>
	public static void AddItemPrefab(string iPrefabType, GameObject iPrefab, int iCount, int iReturnType, int iCountInPool)
	{
		int prefabTypeIndex = -1;
		int poolListObjTypeIndex = -1;
		if (!PrefabItemTypeDict.TryGetValue(iPrefabType, out prefabTypeIndex))
		{
			prefabTypeIndex = PrefabItemTypeDict.Count;
			PrefabItemTypeDict.Add(iPrefabType, prefabTypeIndex);
			PoolListItemObj[prefabTypeIndex] = new PoolListObjType[iCount];
			poolListObjTypeIndex = 0;
		}
		else
		{
			for (int i =0; i < PoolListItemObj[prefabTypeIndex].Length; ++i)
			{
				if (PoolListItemObj[prefabTypeIndex][i] == null)
				{
					poolListObjTypeIndex = i;
					break;
				}
			}
		}
		if (poolListObjTypeIndex == -1) return;
		
		PoolListItemObj[prefabTypeIndex][poolListObjTypeIndex] = new PoolListObjType();
		PoolListItemObj[prefabTypeIndex][poolListObjTypeIndex].PrefabOriginal = iPrefab;
		
		if (iPrefab == null)
		{
			Debug.LogError("Item prefab not found in project: " + iPrefabType);
			return;
		}
		
		DublicatePrefabs(PoolListItemObj[prefabTypeIndex][poolListObjTypeIndex], iCountInPool, iReturnType, false, iPrefabType);
		
		GameObject go = (GameObject)GameObject.Instantiate(iPrefab);
		Component[] components = go.GetComponents<Component>();
		for (int i = 0; i < components.Length; ++i)
		{
			if (components[i].GetType() != typeof (Transform) && 
			    components[i].GetType() != typeof (Renderer) &&
			    components[i].GetType() != typeof (SkinnedMeshRenderer) &&
			    components[i].GetType() != typeof (MeshRenderer) &&
			    components[i].GetType() != typeof (MeshFilter) &&
			    components[i].GetType() != typeof (AudioPointer) )
			{
				Object.Destroy(components[i]);
			}
		}
		
		components = go.GetComponentsInChildren<Component>();
		for (int i = 0; i < components.Length; ++i)
		{
			if (components[i].GetType() != typeof (Transform) && 
			    components[i].GetType() != typeof (Renderer) &&
			    components[i].GetType() != typeof (SkinnedMeshRenderer) &&
			    components[i].GetType() != typeof (MeshRenderer) &&
			    components[i].GetType() != typeof (MeshFilter) &&
			    components[i].GetType() != typeof (AudioPointer) )
			{
				Object.Destroy(components[i]);
			}
		}
		
		go.transform.parent = CameraController.Get.transform;
		go.transform.localPosition = new Vector3 (0f, 0f, 15f);
		go.transform.eulerAngles = new Vector3 (0.0f, 180.0f, 180.0f);
		
		FakeItemObjForTextureLoad.Add (go);
	}
	
	
	/// <summary>
	/// Claims an instance of a block type: a null name picks a random variant, otherwise the
	/// variant whose original name matches ignoring case. The first free instance is marked busy
	/// and returned still inactive; when all are busy the variant grows by one using its stored
	/// return type and hall-helper flag. An unknown type or name gives null.
	/// </summary>
	public static GameObject GetPrefabByType(string iPrefabType, string iPrefabName)
	{
		int prefabTypeIndex = -1;
		if (!PrefabTypeDict.TryGetValue(iPrefabType, out prefabTypeIndex))
		{
			return null;
		}

		int poolObjTypeIndex = -1;
		if (iPrefabName == null)
		{
			poolObjTypeIndex = UnityEngine.Random.Range(0, PoolListObj[prefabTypeIndex].Length);
		}
		else
		{
			for (int i = 0; i < PoolListObj[prefabTypeIndex].Length; ++i)
			{
				if (PoolListObj[prefabTypeIndex][i].PrefabOriginal.name.ToLower () == iPrefabName.ToLower()) {
					poolObjTypeIndex = i;
					break;
				}
			}
		}

		if (poolObjTypeIndex == -1) return null;
		
		PoolListObjType pollObj = PoolListObj[prefabTypeIndex][poolObjTypeIndex];
		if (pollObj.PrefabList == null)
			return null;
		for (int tn = 0; tn < pollObj.PrefabList.Count; tn++)
		{
			PrefabMetaData pmd = pollObj.PrefabList[tn];
			if (!pmd.isBusy)
			{
				pmd.isBusy = true;
				return pmd.Prefab;
			}
		}

		PrefabMetaData pmd2 = AddOnePrefab(PoolListObj[prefabTypeIndex][poolObjTypeIndex], 
		                                   PoolListObj[prefabTypeIndex][poolObjTypeIndex].ReturnType, 
		                                   PoolListObj[prefabTypeIndex][poolObjTypeIndex].IsAddHallHelper, 
		                                   iPrefabType );
		if (pmd2 == null)
			return null;
		pmd2.isBusy = true;
		return pmd2.Prefab;
	}

	/// <summary>
	/// Item lookup always uses variant slot 0 and otherwise claims or grows like GetPrefabByType.
	/// </summary>
	public static GameObject GetItemPrefabByType(string iPrefabType, string iPrefabName = null)
	{
		int prefabTypeIndex = -1;
		if (!PrefabItemTypeDict.TryGetValue(iPrefabType, out prefabTypeIndex))
			return null;
		
		int poolObjTypeIndex = 0;
		PoolListObjType pollObj = PoolListItemObj[prefabTypeIndex][poolObjTypeIndex];
		
		if (pollObj != null && pollObj.PrefabList != null)
		{
			for (int tn = 0; tn < pollObj.PrefabList.Count; tn++)
			{
				PrefabMetaData pmd = pollObj.PrefabList[tn];
				if (!pmd.isBusy)
				{
					pmd.isBusy = true;
					return pmd.Prefab;
				}
			}
		}

		PrefabMetaData pmd2 = AddOnePrefab(PoolListItemObj[prefabTypeIndex][poolObjTypeIndex], 
		                                   PoolListItemObj[prefabTypeIndex][poolObjTypeIndex].ReturnType, 
		                                   PoolListItemObj[prefabTypeIndex][poolObjTypeIndex].IsAddHallHelper, 
		                                   iPrefabType );
		if (pmd2 == null)
			return null;
		pmd2.isBusy = true;
		return pmd2.Prefab;
	}
	
	/// <summary>
	/// DontRequireReceiver lets objects without a handler pass silently; LevelContcontentHelper
	/// rechecks the device level on OnPoolActivate.
	/// </summary>
	public static void ActivateMessage(GameObject gameObject)
	{
		gameObject.BroadcastMessage("OnPoolActivate", SendMessageOptions.DontRequireReceiver);
	}
	
	public static void DeactivateMessage(GameObject gameObject)
	{
		gameObject.BroadcastMessage("OnPoolDeactivate", SendMessageOptions.DontRequireReceiver);
	}
	
	private static void PoolInitMessage(GameObject gameObject)
	{
		gameObject.BroadcastMessage("OnPoolInit", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Returns a block instance to the pool whatever its return type; objects without
	/// LevelResourceUnit are ignored.
	/// </summary>
	public static void HidePrefab(GameObject iPrefab)
	{
		if (iPrefab == null) return;
		LevelResourceUnit lru = iPrefab.GetComponent<LevelResourceUnit>();
		if (lru == null) return;
		
		lru.PMD.Prefab.transform.parent = PoolObject.transform;
		_gameManager.StartCoroutine (UnBusyObject (lru));
	}
	
	/// <summary>
	/// After OnPoolDeactivate, items with return type 2, without LevelResourceUnit, or with type 1
	/// and CanReturnToPool false are destroyed instead of returned, so a spec item whose pool_type
	/// defaulted to 2 is destroyed each time it is hidden.
	/// </summary>
	public static void HideItemPrefab(GameObject iPrefab)
	{
		if (iPrefab == null) return;
		
		DeactivateMessage(iPrefab);
		
		LevelResourceUnit lru = iPrefab.GetComponent<LevelResourceUnit>();
		if (lru == null || 
		    lru.ReturnType == 2 || 
		    (lru.ReturnType == 1 && !lru.CanReturnToPool))
		{
			Object.Destroy(iPrefab);
			return;
		}
		
		lru.PMD.Prefab.transform.parent = PoolObject.transform;
		_gameManager.StartCoroutine (UnBusyObject (lru));
	}

	/// <summary>
	/// The instance stays busy until the next frame, so it cannot be claimed again in the frame it
	/// was hidden; then it is freed and deactivated.
	/// </summary>
	private static IEnumerator UnBusyObject(LevelResourceUnit lru){
		yield return null;
		lru.PMD.isBusy = false;
		if (lru.PMD.Prefab != null)
			lru.PMD.Prefab.SetActive(false);
	}

}
