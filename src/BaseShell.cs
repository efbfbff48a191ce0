/*
 * Base data and helpers for a projectile. Init records a target, either a GameObject whose
 * position is sampled once or a fixed point, plus an offset, and sets the fire flag. Movement is
 * left to subclasses that override Update.
 */
using UnityEngine;

public class BaseShell: MonoBehaviour
{
	public int Damage;
	public float Acceleration;
	public float LifeTime;
	public float LerpSpeed = 5f;
	
	protected GameObject target;
	protected Vector3    dummyTarget;

	protected Vector3 shift;
	protected bool fire;
	
	public GameObject HitEffect;

	public virtual void Init (GameObject iTarget, Vector3 iShift)
	{
		target = iTarget;
		dummyTarget = target.transform.position;
		
		shift = iShift;
		fire  = true;
	}
	
	public virtual void Init (Vector3 iTarget, Vector3 iShift)
	{
		dummyTarget = iTarget;
		
		shift = iShift;
		fire  = true;
	}
		
	protected virtual void Update()
	{
	
	}
	
	public virtual void ShowHitEffect (Vector3 iPosition)
	{
		if (HitEffect != null)
			Instantiate (HitEffect, iPosition, transform.rotation);
	}
	
	/// <summary>
	/// Uses target, which only the GameObject overload of Init assigns; the trick text appears when
	/// BaseEnemyAI.Damage returns true.
	/// </summary>
	protected virtual void DealDamageToMOB ()
	{
		BaseEnemyAI  baseAi = target.GetComponent<BaseEnemyAI>();
				
		if(baseAi != null)
		{
			if (baseAi.Damage (Damage, PlayerDamageType.Arrow))
				ScreenManager.Get.runModeScreen.ShowTrickText("Exellent shot",0,1f,1f);
		}
	}
		
	protected void DealDamageToPlayer ()
	{
		PlayerMotor playerScript = target.GetComponent<PlayerMotor>();
		
		if (playerScript != null) {
			playerScript.Damage (Damage, PlayerMotor.DamageType.MOBTop, gameObject, true, 0, true, false);
		}
	}
}
