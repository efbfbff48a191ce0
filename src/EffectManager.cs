/*
 * Keeps one reusable instance per effect prefab and plays it at a given pose. GetEffect lazily
 * creates the map and instantiates the prefab with an AutoHideFx on first use, ActivateEffect
 * places, enables and times it, and DeactivateEffect releases it early.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectManager{
	
	static Dictionary<GameObject,GameObject> _hitEffectDictionary;
	
	public static GameObject GetEffect(GameObject iPrefab){
		if (_hitEffectDictionary == null){
			_hitEffectDictionary = new Dictionary<GameObject, GameObject>();
		}
		
		// Destroyed instances compare equal to null in Unity, so they are recreated. Every caller
		// gets the same instance, so replaying an effect moves it from where it last played.
		if (!_hitEffectDictionary.ContainsKey(iPrefab) || _hitEffectDictionary[iPrefab] == null){
			GameObject obj = GameObject.Instantiate(iPrefab) as GameObject;
			obj.name = iPrefab.name;
			obj.AddComponent<AutoHideFx>();
			if (!_hitEffectDictionary.ContainsKey(iPrefab)){
				_hitEffectDictionary.Add(iPrefab, obj);
			}else{
				_hitEffectDictionary[iPrefab] = obj;
			}
		}
		
		return _hitEffectDictionary[iPrefab];
	}
	
	public static void ActivateEffect(GameObject go, Vector3 iPosition, Quaternion iRotation, float iDuration, bool isAutoDelete = true){
		go.transform.position = iPosition;
		go.transform.rotation = iRotation;
		go.SetActive(true);
		
		AutoHideFx hideFx = go.GetComponent<AutoHideFx>();
		hideFx.autoDelete = isAutoDelete;
		hideFx.Init(iDuration);
		
		ParticleSystem[] particles = go.GetComponentsInChildren<ParticleSystem>();
		// Stop then Play restarts each particle system from the beginning even if it was already
		// playing.
		for (int i=0; i<particles.Length; i++) {
			particles[i].Stop();
			particles[i].Play();
		}
	}
	
	public static void DeactivateEffect(GameObject go){
		AutoHideFx hideFx = go.GetComponent<AutoHideFx>();
		if (hideFx != null){
			hideFx.release();
		}
	}
}
