/*
 * Drives the visuals of a melee weapon. It toggles a trail object and spawns hit effects through
 * EffectManager. It also keeps at most one ability effect attached to the weapon at a time.
 */
using UnityEngine;

public class BaseMeleeWeapon : BaseWeapon
{
	public GameObject TracePathEffect;
	public GameObject HitEffect;
	
	private   Trail trail;
	
	public    GameObject[] AbilityFxObjects;
	private   GameObject _currentAbilityFxObject;
	private   int _currentIdxAbilityFxObject;
	
	public virtual void ShowPathEffect()
	{
		if(TracePathEffect != null)
		{
			TracePathEffect.SetActive(true);
		}
	}
	
	public virtual void HidePathEffect()
	{
		if(TracePathEffect != null)
		{
			TracePathEffect.SetActive(false);
		}
	}
	
	public virtual void ShowHitEffect(Vector3 iPosition)
	{
		if(HitEffect != null)
		{
			GameObject effect = EffectManager.GetEffect(HitEffect);
			EffectManager.ActivateEffect(effect,iPosition,Quaternion.identity,0.8f,true);
		}
	}	
	
	public virtual void ShowAbilityFx(int iIndex)
	{
		// An out-of-range index, a missing array or an empty slot leaves any current ability
		// effect untouched.
		if(AbilityFxObjects != null && iIndex >= 0 && iIndex < AbilityFxObjects.Length)
		{
			if(AbilityFxObjects[iIndex] == null)
				return;
			
			// Hides the previous effect first so only one stays attached.
			HideAbilityFx();
			_currentIdxAbilityFxObject = iIndex;
			GameObject effect = EffectManager.GetEffect(AbilityFxObjects[_currentIdxAbilityFxObject]);
			_currentAbilityFxObject = effect;
			// Parents the effect to the weapon so it follows it, with unit local scale.
			effect.transform.parent = transform;
			effect.transform.localScale = Vector3.one;
			EffectManager.ActivateEffect(effect,transform.position,transform.rotation,20f,true);

		}
	}
	
	public virtual void HideAbilityFx()
	{
		if(_currentAbilityFxObject == null)
			return;

		EffectManager.DeactivateEffect(_currentAbilityFxObject);
		_currentAbilityFxObject = null;
		// Resets to slot 0 so the stored index stays valid.
		_currentIdxAbilityFxObject = 0;
	}
}
