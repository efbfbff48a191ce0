/*
 * Fades in the phantom or weapon renderers of an object once the player comes within Distance of
 * it, by driving the shader's _Visible value from 0 to 1 over ShowTime. Init resets the state.
 * StartMoon then waits two frames and collects the renderers. Update either advances a running
 * fade or watches for the player entering range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoonShaderControl : MonoBehaviour 
{
	public const float SHOW_DISTANCE = 20.0f;
	public const float SHOW_TIME = 1.5f;
	
	List<Renderer> _renderers = null;
	
	public Material MaterialForWeapon = null;
	
	public float Distance = SHOW_DISTANCE;
	public float ShowTime = 1.0f;
	
	public GameObject PrefabFX = null;

	private float _currentTime = 0.0f;
	private GameObject _player = null;
	private float _sqrDistance;
	private float _dist;
	private float _lastDist;
	private bool _showEnabled = false;
	private bool _wasShowed = false;
	private PlayerMotor _playerMotor = null;
	private GameObject _shadowGameObject = null;
	
	void OnPoolActivate()
	{
		this.Init();
	}

	public void Init()
	{
		// The constants replace any values set in the inspector on each Init.
		Distance = SHOW_DISTANCE;
		ShowTime = SHOW_TIME;
		
		_sqrDistance = Distance * Distance;
		// Starting beyond the squared threshold makes the first approach count as entering range.
		_lastDist = _sqrDistance + 1.0f;
		_dist = _lastDist;
		_wasShowed = false;
		
		Transform shadowTransform = transform.Find("shadow1");
		_shadowGameObject = shadowTransform != null ? shadowTransform.gameObject : null;
		
		if(_shadowGameObject != null)
		{
			_shadowGameObject.SetActive(false);
		}
		
		StartCoroutine(this.StartMoon());
	}
	
	public IEnumerator StartMoon()
	{
		// ждем пока создадутся все компоненты
		yield return null;
		yield return null;

		_renderers = new List<Renderer>();

		_renderers.AddRange(GetComponentsInChildren<Renderer>());

		for(int i = 0; i < _renderers.Count; i++)
		{
			// A renderer is kept only if it uses the phantom shader or has a BaseWeapon on itself
			// or its parent. Others are removed, and i is stepped back so the next entry is not
			// skipped.
			if(_renderers[i].material.shader.name != "Mobile/Phantom Enemy" && 
			   _renderers[i].transform.parent.GetComponent<BaseWeapon>() == null &&
			   _renderers[i].GetComponent<BaseWeapon>() == null
			  )
			{
				_renderers.RemoveAt(i);
				i--;
			} 
			
			else 
			{
				if(_renderers[i].material.shader.name != "Mobile/Phantom Enemy")
				{
					Texture oldTex = _renderers[i].material.mainTexture;
					
					// Weapon renderers get the fade material but keep their own texture.
					_renderers[i].material = this.MaterialForWeapon;
					_renderers[i].material.mainTexture = oldTex;
				}
				
				_renderers[i].material.SetFloat("_Visible", 0.0f);
				_renderers[i].material.SetFloat("_MinHeight", transform.position.y);
				_renderers[i].material.SetFloat("_Height", 2.0f);
			}
		}
	}
	
	void Update()
	{
		if(_renderers == null || _renderers.Count == 0)
		{
			return;
		}

		if(_player == null)
		{
			_player = PlayerMotor.Get;

			if(_player == null)
			{
				return;
			}
			
			_playerMotor = _player.GetComponent<PlayerMotor>();
		}
		
		if(_showEnabled)
		{
			// The fade runs faster or slower with the player's speed factor.
			_currentTime += Time.deltaTime * _playerMotor.getCurrentSpeedPercentageIncrement();
			
			if(_currentTime > ShowTime)
			{
				_showEnabled = false;
				_currentTime = ShowTime;
				
				if(_shadowGameObject != null)
				{
					_shadowGameObject.SetActive(true);
				}
			}
			
			// For example, with ShowTime 1.5 and _currentTime 0.75, _Visible is 0.5. Time is
			// clamped at ShowTime, so the value ends at exactly 1.
			float val = _currentTime / ShowTime;
			
			for(int i = 0; i < _renderers.Count; i++)
			{
				// может все отвалится, если кто-то пришелом и убьет ему ненужную нам визуализацию (например, если аномалия обычная - пофиг, если моб погибает - пофиг, а вот если вещь в пещере, которую надо собирать, такое нежелательно)
				// но без _renderers всё вообще летит - так что в любом случае выходим
				if(_renderers[i] == null || _renderers[i].material == null)
				{
					_renderers.RemoveAt(i);
					i--;
					continue;
				}
				
				_renderers[i].material.SetFloat("_Visible", val);
				_renderers[i].material.SetFloat("_MinHeight", transform.position.y);
			}
		}
		
		else
		{
			_lastDist = _dist;
			_dist = Vector3.SqrMagnitude(_player.transform.position - gameObject.transform.position);
			
			if(_dist <= _sqrDistance) 
			{
				// A fade restarts on each new entry into range, or on the first check after Init.
				if((_lastDist > _sqrDistance) || !_wasShowed) 
				{
					_currentTime = 0.0f;
					_showEnabled = true;
					_wasShowed = true;
					MOBEffects mobEffectsComponent = GetComponent<MOBEffects>();
					
					if(mobEffectsComponent != null)
					{
						GameObject effect = Instantiate(PrefabFX, mobEffectsComponent.eliteFxParent.position, mobEffectsComponent.eliteFxParent.rotation) as GameObject;
						
						if(effect != null)
						{
							effect.transform.parent = mobEffectsComponent.eliteFxParent;
						}
					}
				}
			}
		}
	}
}
