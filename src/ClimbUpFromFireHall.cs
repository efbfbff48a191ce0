/*
 * When the player enters facing a set direction, registers this trigger as a climb-up collider on
 * the player, sets the Pitfall state and deals fixed damage; isTriggered blocks repeats until a
 * matching exit or OnPoolActivate.
 */
using UnityEngine;

public class ClimbUpFromFireHall : MonoBehaviour 
{
	public int DamageValue = 20;
	public int Direction = 0;
	public GameObject ClimbFloor;
	private PlayerMotor pMotor;
	private bool isTriggered;

	void Start()
	{
		// Start replaces any inspector-assigned ClimbFloor with the child named ClimbFloor.
		ClimbFloor = transform.FindChild("ClimbFloor").gameObject;
		isTriggered = false;
	}

	void OnTriggerEnter(Collider collider)
	{
		if (!isTriggered && applyColliderAction(collider))
		{
			isTriggered = true;
			pMotor = collider.gameObject.GetComponent<PlayerMotor>();
			pMotor.addCollider(new ColliderStruct(gameObject, this, ColliderType.ClipUpFromFireHall));
			pMotor.PlayerController.State = PlayerState.Pitfall;
			pMotor.Damage(DamageValue, PlayerMotor.DamageType.Common, null);
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if (applyColliderAction(collider))
		{
			isTriggered = false;
		}
	}
	
	private bool applyColliderAction(Collider collider)
	{
		if (collider.gameObject.tag != "Player")
			return false;
		// Direction offsets the parent's yaw, and one subtraction wraps the sum, e.g. 90 + 270 =
		// 360 becomes 0.
		int direction = Direction + Mathf.RoundToInt(transform.parent.eulerAngles.y);
		if (direction >= 360)
			direction -= 360;
		if (Mathf.RoundToInt(collider.gameObject.transform.eulerAngles.y) % 360 != direction)
			return false;
		
		return true;
	}
	
	public virtual void OnPoolActivate()
	{
		isTriggered = false;
	}
}
