using UnityEngine;

/// <summary>
/// Component with empty Start and Update hooks; it adds no behaviour to its GameObject.
/// </summary>
public class CollectionSlot : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
