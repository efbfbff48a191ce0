/*
 * On player entry, works out whether the player faces the bar's Forward or Back side, hands the
 * bar and Hand-child positions to InitCrossBar, then calls virtual Enter; the matching exit calls
 * Exit, which subclasses extend.
 */
using UnityEngine;

public class CrossBar : MonoBehaviour 
{
	/// <summary>
	/// Compared with the Direction enum values 2, 3 and 4; the default 0 matches none, so isForward
	/// stays false.
	/// </summary>
	public int direction = 0; 
	public bool RunAfterCrossBar = false;
	
	protected PlayerMotor playerMotor;
	private bool isTriggered;
	
	void OnTriggerEnter(Collider collider) 
	{
		if ((collider.gameObject.tag == "Player") && (!isTriggered))
		{
			isTriggered = true;
			playerMotor = collider.gameObject.GetComponent<PlayerMotor>();
			bool isForward = false;
			// Forward needs matching rounded yaws and Back needs the player's yaw to equal this
			// yaw plus 180 wrapped to the 0-359 range. Both is always
			// forward.
			if (((direction == (int)Direction.Forward) && 
			     (Mathf.RoundToInt(transform.eulerAngles.y) % 360 == Mathf.RoundToInt(playerMotor.transform.eulerAngles.y) % 360)) ||
			    ((direction == (int)Direction.Back) && 
			     ((Mathf.RoundToInt(transform.eulerAngles.y) + 180) % 360 == Mathf.RoundToInt(playerMotor.transform.eulerAngles.y) % 360))
			     || (direction == (int)Direction.Both))
			{
				isForward = true;
			}
			
			// FindChild returns null when there is no Hand child, so the bar's hierarchy must
			// contain one or this line throws.
			Vector3 position = transform.FindChild("Hand").position;
			playerMotor.InitCrossBar(transform.position, position, isForward, RunAfterCrossBar);
			Enter();
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if ((collider.gameObject.tag == "Player") && (isTriggered))
		{
			isTriggered = false;
			Exit();
		}
	}
	
	protected virtual void Enter()
	{
		
	}
	
	protected virtual void Exit()
	{
		
	}
	
	enum Direction
	{
		Forward = 2,
		Back = 3,
		Both = 4
	}
}
