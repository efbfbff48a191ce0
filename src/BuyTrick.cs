/*
 * Trigger zone whose HaveNoTrick hook slows game time to 0.05 and logs a message.
 */
using UnityEngine;

public class BuyTrick : CommonCollider {

	protected PlayerTrickManager playerTrickManager;
	
	protected override void Enter()
	{
		base.Enter();
	}

	protected virtual void HaveNoTrick()
	{
		Time.timeScale = 0.05f;
		Debug.Log("NEED TRICK BUY WINDOW");
	}
}
