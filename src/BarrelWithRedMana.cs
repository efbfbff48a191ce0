/// <summary>
/// Trigger collider that keeps the shared CommonCollider enter and exit handling unchanged.
/// </summary>
public class BarrelWithRedMana : CommonCollider
{
	protected override void Enter()
	{
		base.Enter();
	}
	
	protected override void Exit()
	{
		base.Exit();	
	}
}
