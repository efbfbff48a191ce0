/*
 * Death player state that adds nothing to the base processor's behaviour.
 */
using UnityEngine;

public class DeadPlayerStateProcessor : PlayerStateProcessor
{
	public DeadPlayerStateProcessor(PlayerController controller) : base(controller)
	{
	}
}
