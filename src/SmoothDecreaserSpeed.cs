/*
 * A buff whose speed change grows from 0 toward TargetSpeedModifier as TimeLife falls. Stacking
 * keeps the larger target.
 */
using UnityEngine;
using System.Collections;

public class SmoothDecreaserSpeed : Buff
{

	float _allTime;
	public SmoothDecreaserSpeed(float cooldownTime = 0, float addSpeed = 0, BuffType type = BuffType.Cooldown) : base(cooldownTime, type) {
		_allTime = cooldownTime;
		TargetSpeedModifier = addSpeed;
		speedChangeValue = 0;
	}
	
	public float TargetSpeedModifier {
		get;
		private set;
	}
	
	public override void PlayerSound() {
		SoundController.Play("InvulnerabilityLoop", -1);
	}

	public override void UpdateTimeLife (float deltaTime)
	{
		if(TimeLife > _allTime) TimeLife = _allTime;
		// Example: a duration of 4, TimeLife 1 and target 2 give (1 - 0.25) × 2 = 1.5. The clamp
		// above keeps the factor from going negative.
		speedChangeValue = (1f - TimeLife / _allTime) * TargetSpeedModifier; 
		base.UpdateTimeLife(deltaTime);
	}

	public override void Stack (Buff stackBuff)
	{
		base.Stack(stackBuff);
		SmoothDecreaserSpeed b = stackBuff as SmoothDecreaserSpeed;
		if(b == null) return;
		TargetSpeedModifier = Mathf.Max(b.TargetSpeedModifier,TargetSpeedModifier);
	}
};
