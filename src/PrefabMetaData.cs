/*
 * Pool records: one instance with its busy flag, and one prefab variant with its instances and
 * settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabMetaData
{
	public bool isBusy;
	public GameObject Prefab;
}

public class PoolListObjType
{
	public GameObject PrefabOriginal;
	public List<PrefabMetaData> PrefabList;
	public int ReturnType;

	public bool IsAddHallHelper;
}
