using UnityEngine;

public class SwordFire : MonoBehaviour 
{
	public float ShowSpeed;
	public float SlashSpeed;
	
	private Transform sword;
	private Vector3 MoveVector;
	private Vector3 StartPosition;
	private StateType State;
	
	private enum StateType
	{
		None, Show, Slash, Hide
	}
	
	/// <summary>
	/// Mirrored slashes start at the right edge, reverse speed and flip the sword's X scale. The
	/// speed sign and X scale sign are set from the reflection flag on every call, so they do not
	/// carry over between calls.
	/// </summary>
	public void Slash(bool reflection)
	{
		// Requires a child named "WallSword"; Update dereferences sword once the state leaves
		// None.
		sword = transform.Find("WallSword");
		if(!reflection)
		{
			sword.localPosition = new Vector3(-0.1f, sword.localPosition.y, sword.localPosition.z);
			SlashSpeed = Mathf.Abs(SlashSpeed);
			sword.localScale = new Vector3(Mathf.Abs(sword.localScale.x), sword.localScale.y, sword.localScale.z);
		}
		else
		{
			sword.localPosition = new Vector3(0.68f, sword.localPosition.y, sword.localPosition.z);
			SlashSpeed = -Mathf.Abs(SlashSpeed);
			sword.localScale = new Vector3(-Mathf.Abs(sword.localScale.x), sword.localScale.y, sword.localScale.z);
		}
		// Hide returns the sword to this position, so it is captured after the X edge is set.
		StartPosition = sword.localPosition;
		State = StateType.Show;
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		switch(State)
		{
			case StateType.Show:
				// Moves the sword along local -Z until it reaches z = 0.6, then snaps there so
				// overshoot from a large frame time is removed.
				sword.localPosition += new Vector3(0.0f, 0.0f, -ShowSpeed * Time.deltaTime);
				if(sword.localPosition.z <= 0.6f)
				{
					sword.localPosition = new Vector3(sword.localPosition.x, sword.localPosition.y, 0.6f);
					State = StateType.Slash;
				}
				break;
			case StateType.Slash:
				sword.localPosition += new Vector3(SlashSpeed * Time.deltaTime, 0.0f, 0.0f);
				// Either edge ends the slash, but the position is always snapped to x = 0.68
				// whichever direction it moved.
				if(sword.localPosition.x >= 0.68f || sword.localPosition.x <= -0.1f)
				{
					sword.localPosition = new Vector3(0.68f, sword.localPosition.y, sword.localPosition.z);
					State = StateType.Hide;
				}
				break;
			case StateType.Hide:
				sword.localPosition += new Vector3(0.0f, 0.0f, ShowSpeed * Time.deltaTime);
				if(sword.localPosition.z >= StartPosition.z)
				{
					sword.localPosition = StartPosition;
					State = StateType.None;
				}
				break;
		}
	}
}
