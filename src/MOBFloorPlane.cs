/*
 * Holds this plane's yaw at GlobalYDirection. Once the player exists, it places the plane at the
 * right edge of the player's ColliderForEnemy child, slightly raised.
 */
using UnityEngine;

public class MOBFloorPlane : MonoBehaviour 
{
	public float GlobalYDirection;
	
	private GameObject colliderForEnemy;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (gameObject.transform.eulerAngles.y!=GlobalYDirection)
		{
			gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x, GlobalYDirection, gameObject.transform.eulerAngles.z);
		}	
		
		if (colliderForEnemy == null)
		{
			GameObject player = PlayerMotor.Get;
			// Until a player exists, positioning is skipped; once found, the child is looked up
			// once and cached.
			if(player==null)
			{
				return;
			}
			
			colliderForEnemy=player.transform.FindChild("ColliderForEnemy").gameObject;
			
		}
		
		// X is the child's local x plus half its local x scale, e.g. 2 + 3 * 0.5 = 3.5.
		transform.localPosition=new Vector3(colliderForEnemy.transform.localPosition.x+colliderForEnemy.transform.localScale.x*0.5f, 
		                                    0.07f,
		                                    0);
	}
}
