/*
 * A CommonCollider zone that switches the player to tiptoe movement and hands control to the
 * CinematicManager on its parent. Entering as an eagle or in kill-all mode starts the cinematic at
 * once. Otherwise input checks are suspended and the player is centred. A tap-button event whose
 * data equals this object's ToString restores input and starts the cinematic, and leaving the zone
 * while on the ground starts it as well.
 */
using System.Collections;

using UnityEngine;

public class CinematicWalkCollider : CommonCollider 
{
	public string ActionButtonText;
	private CinematicManager cinematicManager;
	private bool isExit;
	public ButtonStates buttonStates;	
	public float WalkSpeed;
	public float SpeedChange = 3;
	public PlayerMotor.MovementType Movement;
	// Use this for initialization
	void Start() 
	{
		cinematicManager = transform.parent.gameObject.GetComponent<CinematicManager>();
		evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.MouseUpTapButton, OnMouseUpTapButton);
	}
	
	protected override void Exit()
	{
		// isExit is never reset here, so only the first exit is handled.
		if(isExit) return;
		isExit = true;
		base.Exit();
		if(playerMotor.PlayerController.State == PlayerController.PlayerControllerState.OnGround)
		{
			cinematicManager.StartCinematic(false);
		}
	}
	
	protected override void Enter()
	{
		if(playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle || playerMotor.isKillAllMode)
		{
			cinematicManager.StartCinematic(false);
			return;
		}
		PlayerInput.isCheckInputs = false;
		base.Enter();
		playerMotor.PlayerController.CenterAlign();		
		playerMotor.ChangeMovement(PlayerMotor.MovementType.Tiptoes, SpeedChange);
	}
	
	public void OnDestroy()
	{
		evbenia.EventManager.Get.RemoveListener(evbenia.EngineEvent.MouseUpTapButton, OnMouseUpTapButton);
	}
	
	private void OnMouseUpTapButton(evbenia.EngineEvent eventType, evbenia.EventData eventParams)
	{
		if (eventType != evbenia.EngineEvent.MouseUpTapButton)
		{
			return;
		}
		// Only a tap whose event data names this collider counts.
		if ((string) eventParams.Data == ToString())
		{
			PlayerInput.isCheckInputs = true;
			if(cinematicManager.StartCinematic(false))
			{
				StartCoroutine(IdleReset());
			}
		}
	}
	
	/// <summary>
	/// Waits about one second of frame time, then sets the IdleType animator parameter to 0.
	/// </summary>
	IEnumerator IdleReset()
	{
		float tm = 0;
		while(tm < 1)
		{
			tm += Time.deltaTime;
			yield return null;
		}
		if(playerAnimation != null && playerAnimation.animatorController != null)
		{
			playerAnimation.animatorController.SetFloat("IdleType", 0);
		}
	}
}
