/*
 * MonoBehaviour holding a prefab metadata reference, integer return type and pool-return flag.
 */
using UnityEngine;

public class LevelResourceUnit : MonoBehaviour {
	
	public PrefabMetaData PMD;
	public int ReturnType = 0;
	public bool CanReturnToPool = true;
}
