/*
 * While the player is on the bar, lowers both the bar and the player by speed per second until the
 * bar has dropped height units, and allows jumping to the next bar only during the first half of
 * the drop.
 */
using UnityEngine;

public class CrossBarMove : CrossBar 
{
	public float speed;
	public float height;
	private bool fire = false;
	private Transform CrossBarMesh;
	private float startY;

	void Start()
	{
		fire = false;
		startY = transform.position.y;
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
			if (startY - transform.position.y >= (height / 2))
			{
				if (playerMotor.jumpToNextCrossBar)
					playerMotor.jumpToNextCrossBar = false;
			}
			else if (!playerMotor.jumpToNextCrossBar)
				playerMotor.jumpToNextCrossBar = true;

			
			// Using the same step for bar and player keeps them together; the last frame may
			// overshoot height by up to one step.
			if (startY - transform.position.y < height)
			{
				transform.position = new Vector3(transform.position.x,
				                                 transform.position.y - speed * Time.deltaTime,
				                                 transform.position.z);
				
				playerMotor.transform.position = new Vector3(playerMotor.transform.position.x, 
				                                             playerMotor.transform.position.y - speed * Time.deltaTime, 
				                                             playerMotor.transform.position.z);
			}
		}
	}
}
