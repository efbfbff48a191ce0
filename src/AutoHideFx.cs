/*
 * Pooled effect. Init parents it under the level and subscribes to the destroy event. A countdown
 * then runs each frame. When it expires, or a destroy event names this object, release reparents
 * the effect to the pool and deactivates it.
 */
using evbenia;
using UnityEngine;

public class AutoHideFx : MonoBehaviour
{
	private float _normalTime = 0;
	
	public bool autoDelete = true;
	
	private float _timer = 5.0f;
	
	public void Init(float iTime)
	{
		transform.parent = GameManager.Get.Level.transform;
		EventManager.Get.AddListener((EngineEvent)EventsConstants.OnDestroyEvent,onDestroyHandler);
		_timer = iTime;
		_normalTime = iTime;
	}
	
	void Update()
	{	
		if( autoDelete )
		{
			_timer -= Time.deltaTime;
		
			if( _timer < 0 )
				release();
		}
	}
	
	void onDestroyHandler(EngineEvent eventType,EventData eventParams)
	{
		if( eventType != (EngineEvent)EventsConstants.OnDestroyEvent)
			return;
		
		if( (string) eventParams.Data == gameObject.name)
		{
			release();
		}
	}
	
	
	// Return object to pool:
	public void release()
	{	
		transform.parent = LevelResourcePool.PoolObject.transform;
		gameObject.SetActive(false);
		// The timer is reset so the next reuse from the pool counts the full Init time again.
		_timer = _normalTime;
		return;
	}
	
	public void OnDestroy()
	{
		evbenia.EventManager.Get.RemoveListener((EngineEvent)EventsConstants.OnDestroyEvent,onDestroyHandler);
	}
}
