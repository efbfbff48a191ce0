/*
 * Spawns one prefab picked at random from anchorObjectsStack, where the upper bound is exclusive
 * so every index is possible, and places it as a child at the local origin.
 */
using UnityEngine;

public class RandomMapObject : MonoBehaviour 
{
	public GameObject[] anchorObjectsStack;
	
	void Start () 
	{
		int objectIndex = Random.Range(0, anchorObjectsStack.Length);
		GameObject loadObject = Instantiate(anchorObjectsStack[objectIndex]) as GameObject;
		
		loadObject.transform.parent = transform;
		loadObject.transform.localPosition = Vector3.zero;
		loadObject.transform.localRotation = Quaternion.identity;
	}
}
