/*
 * Attaches a cached effect to a parent object and restarts its particles; other scripts reach it
 * through Get.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour {

	
	public void applyEffect(GameObject effect, GameObject effectParent, string objKey, string soundKey,
							bool needSound = false, bool needSoundLood = false, bool attachSound = false, bool autoDelete = true)
	{
		
		GameObject cachedEffectGO = null;
		// Both the prefab and the parent are required, otherwise only log messages are written.
		// The shared instance is renamed to objKey and reparented after ActivateEffect places it
		// at the parent's pose for 2 seconds.
		if (effectParent != null && effect != null){
			cachedEffectGO = EffectManager.GetEffect(effect);
			cachedEffectGO.name = objKey;
			
			EffectManager.ActivateEffect(cachedEffectGO, effectParent.transform.position, effectParent.transform.rotation, 2.0f, autoDelete);
			cachedEffectGO.transform.parent = effectParent.transform;
			
			foreach (ParticleSystem particle in cachedEffectGO.GetComponents<ParticleSystem>()){
				particle.Stop(true);
				particle.Play(true);
			}
			foreach (ParticleSystem particle in cachedEffectGO.GetComponentsInChildren<ParticleSystem>()){
				particle.Stop(true);
				particle.Play(true);
			}
		}else{
			if(effectParent == null)
			{
				Debug.Log("ERROR. Missing Parent Object for " + objKey + " effect. Please add it in EffectsManager");
			}
			
			if (effect == null)
			{
				Debug.Log("ERROR. Missing Effect Prefab for " + objKey + " effect. Please add it in EffectsManager");
			}
		}
	}


	private float counterTime = 0f;
	
	private static EffectsManager _instance;
	
	public static EffectsManager Get {
		get {
			return _instance;
		}
	}

	private void Start()
	{
		_instance = this;
	}

	/// <summary>
	/// Get is set on start and enable and cleared on disable or destroy, so it is null while the
	/// component is inactive.
	/// </summary>
	private void OnEnable()
	{
		_instance = this;
	}
	
	private void OnDisable()
	{
		_instance = null;
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	private void Update()
	{
		if(counterTime > 0f)
		{
			counterTime -= Time.deltaTime;
			if(counterTime <= 0f)
				counterTime = 0;
		}
	}
	
}
