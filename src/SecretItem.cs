/*
 * Tap-to-trigger marker. Entering its trigger makes it the current secret item and finds the
 * sibling "Cube". The static tap handler raises the cube, turns it red and starts a 3 s timer.
 * Leaving the trigger after a tap lowers the cube, turns it black and stores the player's motor;
 * once the timer runs out, the player is switched back to Run.
 */
using UnityEngine;

public class SecretItem : MonoBehaviour
{
	private bool isTriggered ;		// флаг, который множество объектов в данный момент зацепило триггером
	public bool isTapped ;			// флаг, который тапается только один объект
	public float ProgressTime;		// текущее время
	public float MaxProgressTime ;	// максимальное время
		
	// объект для перемещения.
	private static GameObject parentGameObject ;
	/// <summary>
	/// Static, so only the most recently entered item answers a tap.
	/// </summary>
	private static SecretItem currentSecretItem ;
	
	private PlayerMotor playerMotor;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		if (isTapped && playerMotor != null)
		{
			if (ProgressTime > 0f)
			{
				ProgressTime -= Time.deltaTime;
				
				if (ProgressTime < 0f)
				{
					ProgressTime = 0f;
				}
			}
			else
			{
				
				// Runs once the countdown has reached zero, then clears isTapped.
				playerMotor.ChangeMovement(PlayerMotor.MovementType.Run, 3f);
				isTapped = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player" && !isTriggered)
		{
			isTriggered = true;
			currentSecretItem = this;
			parentGameObject = gameObject.transform.parent.gameObject.transform.Find("Cube").gameObject;
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			if (isTapped)
			{
				// The motor is set only here, so the countdown in Update starts only after the
				// player leaves the trigger.
				playerMotor = collider.gameObject.GetComponent<PlayerMotor>();
				if (parentGameObject != null)
				{
					parentGameObject.transform.position -= new Vector3(0f, 0.5f, 0f);
					parentGameObject.GetComponent<MeshRenderer>().sharedMaterial.color = Color.black;
				}
			}
			
			isTriggered = false;
		}
	}
	
	static void OnMouseUpTapButton()
	{
		if (parentGameObject != null)
		{
			parentGameObject.transform.position += new Vector3(0f, 0.5f, 0f);
			parentGameObject.GetComponent<MeshRenderer>().sharedMaterial.color = Color.red;
		}
		
		currentSecretItem.isTapped = true;
		currentSecretItem.MaxProgressTime = 3f;
		currentSecretItem.ProgressTime = 3f;
	}
}
