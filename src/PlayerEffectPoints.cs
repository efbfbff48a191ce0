/*
 * Drives the visual effects on the player model: per-ability effect objects attached under
 * UpperPoint, the rage-ready and rage-after-use effects, and the shadow-shape look. Start
 * subscribes to EventManager events and OnDestroy removes the same listeners. A RageReady event
 * shows the ready effects. A RageActivation event goes through TryActivateRageEffect to
 * AddRageAfter, which spawns the after-use effect and starts removeRageEnumerator; that coroutine
 * waits, fades, and ends in RemoveRageAfter. _listProcessEffect maps effect ids to spawned
 * objects, so each id is spawned once and can be hidden or shown around the shadow shape.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using evbenia;
using evbeNiaUi;
using player;
using AF;
using player.ShopTypes;

public class PlayerEffectPoints : MonoBehaviour
{	
	public GameObject UpperPoint;
	public GameObject LowerPoint;
	public GameObject BaseGloveFx;
	/// <summary>
	/// Indexed by EffectId - 1, so effect id 1 uses element 0. Id 0 means the ability has no
	/// effect.
	/// </summary>
	public GameObject[] AblityFx;
	
	public GameObject ResurrectFx;
	
	public GameObject RageFxReady;
	public GameObject[] RageFxReadyActivatingItems;
	private GameObject _rageFxReady;
	
	public GameObject RageFxAfterUse;
	public GameObject[] RageFxAfterUseActivatingItems;
	private GameObject _rageFxAfterUse;
	
	/// <summary>
	/// Effect id mapped to the instance spawned for it under UpperPoint; AddEffect adds entries and
	/// RemoveEffect removes them.
	/// </summary>
	private Dictionary<int, GameObject> _listProcessEffect = new Dictionary<int, GameObject>();
	/// <summary>
	/// Length of the after-use rage in seconds; TryActivateRageEffect overwrites it with the
	/// ability's Duration.
	/// </summary>
	private float _rageFxAfterUseTime = 6f;
	/// <summary>
	/// Stops AddRageReady from running twice until RemoveRageReady clears it.
	/// </summary>
	private bool _rageReadyActivated = false;
	/// <summary>
	/// Set once the fade phase begins; only then does UpdateRagePlane write _LerpParam.
	/// </summary>
	private bool _rageIsFading = false;
	public GameObject HeroBody;
	
	/// <summary>
	/// Kept in fields so OnDestroy passes RemoveListener the same delegate instances that Start
	/// added.
	/// </summary>
	private Action<EngineEvent, EventData> _addEffectDelegate;
	private Action<EngineEvent, EventData> _removeEffectDelegate;
	private SampleSprite _ragePlaneSprite;
	private bool _isRagePlaneEnabled = false;
	/// <summary>
	/// Pulse phase, advanced by 4 per second in UpdateRagePlane.
	/// </summary>
	private float _alphaProgress;
	private Material[] _savedListOfMaterialsRage;
	private Action<EngineEvent, EventData> _onEventDelegate;
	private PlayerPuppetMaterials _puppetMaterials;
	private EffectsManager _effectManager;
	private EffectHolder _effectHolder;
	public GameObject[] ShadowFxActivatingItems;
	
	private void Start()
	{
		this._puppetMaterials = base.GetComponent<PlayerPuppetMaterials>();
		this._effectManager = EffectsManager.Get;
		this._effectHolder = EffectsManager.Get.GetComponent<EffectHolder>();
		this._addEffectDelegate = delegate(EngineEvent eventType, EventData parameters)
		{
			this.AddEffect(eventType, parameters);
		};
		this._removeEffectDelegate = delegate(EngineEvent eventType, EventData parameters)
		{
			this.RemoveEffect(eventType, parameters);
		};
		EventManager.Get.AddListener(EngineEvent.AddEffect, this._addEffectDelegate);
		EventManager.Get.AddListener(EngineEvent.RemoveEffect, this._removeEffectDelegate);
		this._ragePlaneSprite = ScreenManager.Get.ragePlane;
		this._onEventDelegate = delegate(EngineEvent eventType, EventData parametrs)
		{
			this.OnEvent(eventType, parametrs);
		};
		EventManager.Get.AddListener(EngineEvent.RageReady, this._onEventDelegate);
		EventManager.Get.AddListener(EngineEvent.RageActivation, this._onEventDelegate);
	}
	
	/// <summary>
	/// Tears down any after-use rage, without turning off modifiers, before unsubscribing.
	/// </summary>
	private void OnDestroy()
	{
		this.RemoveRageAfter(false);
		EventManager.Get.RemoveListener(EngineEvent.AddEffect, this._addEffectDelegate);
		EventManager.Get.RemoveListener(EngineEvent.RemoveEffect, this._removeEffectDelegate);
		EventManager.Get.RemoveListener(EngineEvent.RageReady, this._onEventDelegate);
		EventManager.Get.RemoveListener(EngineEvent.RageActivation, this._onEventDelegate);
	}
	
	private void Update()
	{
		this.UpdateRagePlane();
	}
	
	private void OnEvent(EngineEvent eventType, EventData parameters)
	{
		if (eventType == EngineEvent.RageReady)
		{
			this.AddRageReady();
		}
		else if (eventType == EngineEvent.RageActivation)
		{
			// The RageActivation payload's Data is expected to be an AbilityData.
			this.TryActivateRageEffect((AbilityData)parameters.Data);
		}
	}
	
	private void UpdateRagePlane()
	{
		if (!this._isRagePlaneEnabled)
		{
			return;
		}
		this._alphaProgress += Time.deltaTime * 4f;
		// Equals (1 - cos(pi*p)) / 2, a 0..1 wave with a period of 2 in p, which is half a second
		// of play. For example, p=0 gives 0, p=1 gives 1 after 0.25 s, and p=2 gives 0 again. The
		// value is scaled by 0.65 before it is written.
		float num = (Mathf.Cos(this._alphaProgress * 3.14159274f + 3.14159274f) + 1f) * 0.5f;
		if (this._rageIsFading)
		{
			this.HeroBody.renderer.material.SetFloat("_LerpParam", num * 0.65f);
		}
	}
	
	public void TryActivateRageEffect(AbilityData ability)
	{
		if (ability == null)
		{
			return;
		}
		// Overwritten even when the duration is 0 or negative, in which case no effect starts.
		this._rageFxAfterUseTime = ability.Duration;
		if (this._rageFxAfterUseTime > 0f)
		{
			this.AddRageAfter();
		}
	}
	
	/// <summary>
	/// The parameters must be a UseAbilityEventResult carrying an AbilityData. Effect id 0 and ids
	/// already on screen are ignored, so there is at most one instance per id.
	/// </summary>
	public void AddEffect(EngineEvent eventsType, EventData parametrs)
	{
		UseAbilityEventResult useAbilityEventResult = (UseAbilityEventResult)parametrs;
		AbilityData abilityData = (AbilityData)useAbilityEventResult.Data;
		if (abilityData == null || abilityData.EffectId == 0)
		{
			return;
		}
		if (this._listProcessEffect.ContainsKey(abilityData.EffectId))
		{
			return;
		}
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)this.AblityFx[abilityData.EffectId - 1], this.UpperPoint.transform.position, this.UpperPoint.transform.rotation);
		gameObject.transform.parent = this.UpperPoint.transform;
		this._listProcessEffect[abilityData.EffectId] = gameObject;
	}
	
	public void RemoveEffect(EngineEvent eventsType, EventData parametrs)
	{
		if (parametrs.Data == null)
		{
			return;
		}
		// Here Data is an int ability id, resolved through AbilityStorage to find its EffectId.
		AbilityData ability = AbilityStorage.Get.GetAbility((int)parametrs.Data);
		if (ability == null)
		{
			return;
		}
		if (!this._listProcessEffect.ContainsKey(ability.EffectId))
		{
			return;
		}
		UnityEngine.Object.Destroy(this._listProcessEffect[ability.EffectId]);
		// Removing the key lets AddEffect spawn this id again later.
		this._listProcessEffect.Remove(ability.EffectId);
	}
	
	public void AddRageReady()
	{
		if (this._rageReadyActivated)
		{
			return;
		}
		this._rageReadyActivated = true;
		// In Eagle view the ready objects stay off, but the flag and the RageReady material set
		// are still applied.
		if (PlayerMotor.Get.GetComponent<PlayerMotor>().ModelView != PlayerMotor.ModelViewType.Eagle)
		{
			for (int i = 0; i < this.RageFxReadyActivatingItems.Length; i++)
			{
				this.RageFxReadyActivatingItems[i].SetActive(true);
			}
		}
		this._puppetMaterials.ShowMaterialFromSet(PlayerMatSetType.RageReady);
	}
	
	/// <summary>
	/// Hides the ready objects and clears the flag but leaves the RageReady material set showing.
	/// </summary>
	public void RemoveRageReady()
	{
		for (int i = 0; i < this.RageFxReadyActivatingItems.Length; i++)
		{
			this.RageFxReadyActivatingItems[i].SetActive(false);
		}
		this._rageReadyActivated = false;
	}
	
	public void AddBurning()
	{
		this._puppetMaterials.ShowMaterialFromSet(PlayerMatSetType.RageAfterUse);
		for (int i = 0; i < this.RageFxAfterUseActivatingItems.Length; i++)
		{
			this.RageFxAfterUseActivatingItems[i].SetActive(true);
		}
	}
	
	public void RemoveBurning()
	{
		// Resets the fade parameter that UpdateRagePlane raised during the fade.
		this.HeroBody.renderer.material.SetFloat("_LerpParam", 0f);
		this._puppetMaterials.HideMaterialFromSet(PlayerMatSetType.RageAfterUse);
		for (int i = 0; i < this.RageFxAfterUseActivatingItems.Length; i++)
		{
			this.RageFxAfterUseActivatingItems[i].SetActive(false);
		}
	}
	
	public void RemoveBurningEffects()
	{
		if (this.RageFxAfterUseActivatingItems == null)
		{
			return;
		}
		for (int i = 0; i < this.RageFxAfterUseActivatingItems.Length; i++)
		{
			this.RageFxAfterUseActivatingItems[i].SetActive(false);
		}
	}
	
	public void AddRageAfter()
	{
		this.RemoveRageReady();
		// The ready effect is removed even when this returns early. An existing instance means a
		// rage is already running, so only one after-use effect exists at a time.
		if (this.RageFxAfterUse == null || this._rageFxAfterUse != null)
		{
			return;
		}
		this._rageFxAfterUse = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)this.RageFxAfterUse, this.UpperPoint.transform.position, this.UpperPoint.transform.rotation);
		this._rageFxAfterUse.transform.parent = this.UpperPoint.transform;
		// The pulsing plane runs only on High graphics, although the sprite is activated on every
		// level.
		if (LevelContentManager.Get.DeviceLevel == GraphicSettingsLevel.High)
		{
			this._isRagePlaneEnabled = true;
		}
		this._ragePlaneSprite.gameObject.SetActive(true);
		this._alphaProgress = 0f;
		this.AddBurning();
		base.StartCoroutine(this.removeRageEnumerator(0f));
	}
	
	/// <summary>
	/// With forceFadeTime 0 the coroutine waits the rage duration minus RageSlowDownTime, then
	/// fades for the smaller of the two. For example, duration 6 and slow-down 2 wait 4 s and fade
	/// 2 s; duration 1 skips the wait and fades 1 s. A nonzero forceFadeTime skips the wait, fades
	/// for that time and sets no fading flag.
	/// </summary>
	private IEnumerator removeRageEnumerator(float forceFadeTime = 0f)
	{
	    float fadeTime = player.PlayerSkills.Get.RageSlowDownTime;
	    float time;

	    if (forceFadeTime == 0f)
	    {
	        time = this._rageFxAfterUseTime - fadeTime;
	        while (time > 0f)
	        {
	            time -= Time.deltaTime;
	            yield return null;
	        }
	        this._rageIsFading = true;
	        time = Mathf.Min(this._rageFxAfterUseTime, fadeTime);
	    }
	    else
	    {
	        time = forceFadeTime;
	    }

	    // The second argument is true only on the timed path, not on a forced fade.
	    CameraController.Get.SetFOVPreset(FOVPresetType.Normal, forceFadeTime == 0f);
	    // The rage speed modifier is applied as a slow for the whole fade length.
	    player.PlayerAbilities.Get.AddSpeedSlow(player.PlayerAbilities.Get.GetRageSpeedModifier(), time);
	    while (time > 0f)
	    {
	        this.SlowDownEffects(forceFadeTime == 0f ? Mathf.Min(this._rageFxAfterUseTime, fadeTime) : forceFadeTime, time);
	        time -= Time.deltaTime;
	        yield return null;
	    }
	    // Modifiers are turned off only when the fade was forced through TurnOffRage.
	    this.RemoveRageAfter(forceFadeTime != 0f);
	}
	
	/// <summary>
	/// Does nothing once the after-use instance is gone, so a second call, or the call from
	/// OnDestroy, has no effect. Afterwards the ready objects are set on or off to match
	/// PlayerLevelInfo.IsRageReady.
	/// </summary>
	public void RemoveRageAfter(bool turnOffModifiers)
	{
		if (this._rageFxAfterUse == null)
		{
			return;
		}
		this._rageFxAfterUse.transform.parent = null;
		UnityEngine.Object.Destroy(this._rageFxAfterUse);
		this._rageFxAfterUse = null;
		this._isRagePlaneEnabled = false;
		this._rageIsFading = false;
		if (this._ragePlaneSprite != null && this._ragePlaneSprite.enabled)
		{
			this._ragePlaneSprite.gameObject.SetActive(false);
		}
		this.RemoveBurning();
		if (!player.PlayerLevelInfo.Get.IsRageReady)
		{
			this._puppetMaterials.HideMaterialFromSet(PlayerMatSetType.RageReady);
			for (int i = 0; i < this.RageFxReadyActivatingItems.Length; i++)
			{
				this.RageFxReadyActivatingItems[i].SetActive(false);
			}
		}
		else
		{
			for (int j = 0; j < this.RageFxReadyActivatingItems.Length; j++)
			{
				this.RageFxReadyActivatingItems[j].SetActive(true);
			}
		}
		player.PlayerLevelInfo.Get.TurnOffRage(turnOffModifiers);
	}
	
	public void TurnOffRage(float fadeTime)
	{
		// Stops every coroutine on this behaviour, including a running rage timer, before starting
		// the forced fade. A fadeTime of 0 would take the timed path instead.
		base.StopAllCoroutines();
		base.StartCoroutine(this.removeRageEnumerator(fadeTime));
	}
	
	private void SlowDownEffects(float maxTime, float currentTime)
	{
	}
	
	/// <summary>
	/// Hides the glove and rage objects and disables the renderers of the process effects, which
	/// stay in the map. It then turns on the shadow items and applies the shadow effect at
	/// UpperPoint.
	/// </summary>
	public void ShowShadowShapeEffect()
	{
		this._puppetMaterials.ShowMaterialFromSet(PlayerMatSetType.HeroShadow);
		this.HideAllNonShadowEffects();
		this.HideProcessEffects();
		for (int i = 0; i < this.ShadowFxActivatingItems.Length; i++)
		{
			this.ShadowFxActivatingItems[i].SetActive(true);
		}
		this._effectManager.applyEffect(this._effectHolder.shadowShapeEffect, this.UpperPoint, "Shadow", "Bonuse", false, false, false, true);
	}
	
	/// <summary>
	/// Rage objects are brought back from the current PlayerLevelInfo flags, not from what was
	/// showing before ShowShadowShapeEffect.
	/// </summary>
	public void HideShadowShapeEffect()
	{
		this._puppetMaterials.HideMaterialFromSet(PlayerMatSetType.HeroShadow);
		this.ShowAllNonShadowEffects();
		this.ShowProcessEffects();
		for (int i = 0; i < this.ShadowFxActivatingItems.Length; i++)
		{
			this.ShadowFxActivatingItems[i].SetActive(false);
		}
	}
	
	private void HideAllNonShadowEffects()
	{
		this.BaseGloveFx.SetActive(false);
		for (int i = 0; i < this.RageFxReadyActivatingItems.Length; i++)
		{
			this.RageFxReadyActivatingItems[i].SetActive(false);
		}
		for (int j = 0; j < this.RageFxAfterUseActivatingItems.Length; j++)
		{
			this.RageFxAfterUseActivatingItems[j].SetActive(false);
		}
	}
	
	private void ShowAllNonShadowEffects()
	{
		this.BaseGloveFx.SetActive(true);
		if (player.PlayerLevelInfo.Get.IsRageReady)
		{
			for (int i = 0; i < this.RageFxReadyActivatingItems.Length; i++)
			{
				this.RageFxReadyActivatingItems[i].SetActive(true);
			}
		}
		if (player.PlayerLevelInfo.Get.IsRageActive)
		{
			for (int j = 0; j < this.RageFxAfterUseActivatingItems.Length; j++)
			{
				this.RageFxAfterUseActivatingItems[j].SetActive(true);
			}
		}
	}
	
	private void HideProcessEffects()
	{
		List<int> list = new List<int>(this._listProcessEffect.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			// Only renderers in the instance's children are disabled; the objects stay alive so
			// ShowProcessEffects can re-enable them.
			Renderer[] componentsInChildren = this._listProcessEffect[list[i]].GetComponentsInChildren<Renderer>();
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				componentsInChildren[j].enabled = false;
			}
		}
	}
	
	private void ShowProcessEffects()
	{
		List<int> list = new List<int>(this._listProcessEffect.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			Renderer[] componentsInChildren = this._listProcessEffect[list[i]].GetComponentsInChildren<Renderer>();
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				componentsInChildren[j].enabled = true;
			}
		}
	}
}
