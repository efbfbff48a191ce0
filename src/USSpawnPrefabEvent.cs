using UnityEngine;

/// <summary>
/// uSequencer Spawn Prefab Event Class. This event will spawn a given prefab in a sequence.
/// </summary>
[USequencerEvent("Spawn/Spawn Prefab")]
[USequencerFriendlyName("Spawn Prefab")]
public class USSpawnPrefabEvent : USEventBase {
	
	/// <summary>
	/// The prefab to spawn
	/// </summary>
	public GameObject spawnPrefab;
	
	/// <summary>
	/// The transform to spawn it.
	/// </summary>
	public Transform spawnTransform;
	
	/// <summary>
	/// The spawned instance is not kept, so this event never moves or destroys it later.
	/// </summary>
	public override void FireEvent() {
		
		//if there's no spawn prefab then don't spawn anything	
		if(!spawnPrefab) {
			Debug.Log("Attempting to spawn a prefab, but you haven't given a prefab to the event from USSpawnPrefabEvent::FireEvent");
			return;
		}
		
		//if there's a spawn transform then spawn it where the transform is
		if(spawnTransform) {
			// Copies the transform's pose at fire time. Later movement of spawnTransform does not
			// affect the instance.
			Object.Instantiate(spawnPrefab, spawnTransform.position, spawnTransform.rotation);
		} else {
		//otherwise spawn it at the origin
			Object.Instantiate(spawnPrefab, Vector3.zero, Quaternion.identity);
		}
	}
	
	public override void ProcessEvent(float deltaTime) {}
}
