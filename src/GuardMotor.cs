/*
 * Guard enemy motor that uses the base motor unchanged.
 */
using UnityEngine;

public class GuardMotor : BaseEnemyMotor 
{
	protected override void Start()
	{
		base.Start();
	}
}
