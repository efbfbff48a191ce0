/*
 * Damages the player every cooldown seconds while they are on the bar; Enter and Exit only toggle
 * fire, so the timer resumes where it stopped.
 */
using UnityEngine;

public class CrossBarFire : CrossBar 
{
	private bool fire = false;
	private float time = 0f;
	public int damage = 0;
	public float cooldown = 0f;

	void Start()
	{
		fire = false;
		time = cooldown;
	}
	
	protected override void Enter()
	{
		base.Enter();
		fire = true;
	}
	
	protected override void Exit()
	{
		base.Exit();
		fire = false;
	}
	
	void Update()
	{
		if (fire)
		{
			time -= Time.deltaTime;
			if (time <= 0f)
			{
				time = cooldown;
				playerMotor.Damage(damage, PlayerMotor.DamageType.ObstacleUp, gameObject);
			}
		}
	}
}
