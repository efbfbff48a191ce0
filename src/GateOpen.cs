/*
 * On entry, opens the gate when its Value is zero or the player holds a Key with that ID, provided
 * the gate is enabled; otherwise only the base entry runs. Exit turns the player back.
 */
using System.Collections.Generic;
using UnityEngine;

public class GateOpen: CommonCollider 
{
	private MazeObj gate;
	private Animation _animation;

	private void Start()
	{
		gate = transform.parent.GetComponent<MazeObjTracker>().MObj;
		_animation = transform.parent.GetComponentInChildren<Animation>();
	}
	
	protected override void Enter()
	{
		var playerBuffs = PlayerMotor.Get.GetComponent<PlayerBuffsContainer>();
		var isOpeningAllowed = false;
		if (gate.Value == 0)
		{
			isOpeningAllowed = true;
		}
		else
		{
			List<Buff> buffs = playerBuffs.buffs;
			for (int i = 0; i < buffs.Count; i++)
			{
				Buff pb = buffs[i];
				if (pb.GetType() == typeof(Key) && ((Key) pb).ID == gate.Value)
				{
					isOpeningAllowed = true;
					break;
				}
			}
		}
		
		if (isOpeningAllowed && gate.GateEnabled)
		{
			foreach (AnimationState state in _animation)
			{
				// Animation speed scales with the player's speed increment, e.g. an increment of
				// 1.5 plays at 3x.
				state.speed = 2*playerMotor.getCurrentSpeedPercentageIncrement();
			}
			_animation.Play("Opening");
			CameraController.Get.arrow.OffArrow((int)gate.Value);

			PlaySound();
		}
		else
		{
			base.Enter();
		}
	}

	protected override void Exit()
	{
		base.Exit();
		playerMotor.turnBack();
	}

}
