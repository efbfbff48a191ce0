/*
 * Base trigger for zones the player runs through. Far-enemy probe objects go to virtual hooks. The
 * player counts only when its yaw matches an entry of ColliderDirections offset by this object's
 * yaw. Enter registers a ColliderStruct with the player's motor and marks linked MultiColliders
 * triggered. Exit removes the registration if the motor still holds it, and pool activation resets
 * the flags.
 */
using System.Collections.Generic;

using UnityEngine;

public class CommonCollider : MonoBehaviour
{
	public ColliderType type;
	/// <summary>
	/// Yaw offsets in degrees added to this object's rounded yaw, normalized, then compared with
	/// the player's rounded yaw mod 360.
	/// </summary>
	public List<int> ColliderDirections;

	public Texture texture;
	public Texture TextureBuy;

	/// <summary>
	/// Set on a valid entry and kept afterwards; OnPoolActivate uses it to hide the notification.
	/// </summary>
	public PlayerMotor playerMotor;
	protected PlayerAnimation playerAnimation;
	protected PlayerInput playerInput;

	/// <summary>
	/// Blocks re-entry until the player exits; MultiColliders share the flag, so one entry claims
	/// the whole group.
	/// </summary>
	public bool isTriggered;
	public CommonCollider[] MultiColliders;

	public string[] SoundList;
	private AudioPointer audioPointer;
	private bool wasActiveSound;

	public bool isStopPersecution = false;
	public bool isStrafeEnabled = true;

	private void Awake()
	{
		audioPointer = GetComponent<AudioPointer>();
	}

	void OnTriggerEnter(Collider collider)
	{

		if (collider.gameObject.name == "ColliderForFarEnemy")
		{
			CheckForFarEnemies iCheckForFarEnemies = collider.gameObject.GetComponent<CheckForFarEnemies>();
			if (iCheckForFarEnemies != null)
			{
				FarColliderEnter(iCheckForFarEnemies);
			}
			return;
		}

		bool isRightCollider = false;
		for (int i = 0; i < ColliderDirections.Count; i++)
		{
			int dangerousDirection = ColliderDirections[i];
			int colliderDirection = dangerousDirection + Mathf.RoundToInt(this.gameObject.transform.eulerAngles.y);
			MathHelper.normalizeAngle(ref colliderDirection);
			int finishDirection = Mathf.RoundToInt(collider.gameObject.transform.rotation.eulerAngles.y) % 360;
			if (colliderDirection == finishDirection)
			{
				isRightCollider = true;
			}
		}

		if (isRightCollider && (collider.gameObject.tag == "Player") && !isTriggered)
		{
			playerMotor = collider.gameObject.GetComponent<PlayerMotor>();
			playerAnimation = collider.gameObject.GetComponent<PlayerAnimation>();
			playerInput = collider.gameObject.GetComponent<PlayerInput>();

			playerMotor.isStrafeColliderEnable = this.isStrafeEnabled;
			Enter();
		}
	}

	protected virtual void FarColliderEnter(CheckForFarEnemies iCheckForFarEnemies)
	{

	}

	protected virtual void FarColliderExit(CheckForFarEnemies iCheckForFarEnemies)
	{

	}

	/// <summary>
	/// Plays each non-empty sound name at most once per pool activation. The flag is set before the
	/// checks, so a missing AudioPointer still uses up the chance.
	/// </summary>
	protected void PlaySound()
	{
		if (wasActiveSound)
		{
			return;
		}
		wasActiveSound = true;
		if (audioPointer != null && SoundList != null && SoundList.Length > 0)
		{
			for (int i = 0; i < SoundList.Length; i++)
			{
				if (SoundList[i].Length > 0)
				{
					audioPointer.Play(SoundList[i]);
				}
			}
		}
	}

	protected virtual void Enter()
	{
		isTriggered = true;
		if (MultiColliders != null && MultiColliders.Length > 0)
		{
			for (int i = 0; i < MultiColliders.Length; i++)
			{
				MultiColliders[i].isTriggered = true;
			}
		}
		playerMotor.addCollider(new ColliderStruct(this.gameObject, this, type));
		// The notification is skipped while the player is invulnerable.
		if ((texture != null) && !playerMotor.invulnerability)
		{
			playerMotor.showNotify(texture);
		}
	}

	public virtual void OnPoolActivate()
	{
		wasActiveSound = false;
		isTriggered = false;

		if(playerMotor != null)
			playerMotor.hideNotify();
	}

	public virtual void OnPoolDeactivate()
	{
		
	}

	void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.name == "ColliderForFarEnemy")
		{
			CheckForFarEnemies iCheckForFarEnemies = collider.gameObject.GetComponent<CheckForFarEnemies>();
			if (iCheckForFarEnemies != null)
			{
				FarColliderExit(iCheckForFarEnemies);
			}
			return;
		}

		if (collider.gameObject.tag == "Player")
		{
			// Exit runs only if the motor still holds this collider, but the triggered flags below
			// are cleared on any player exit.
			if (isTriggered && (playerMotor.existCollider(new ColliderStruct(this.gameObject, this, type)) != null)) 
			{
				playerMotor.hideNotify();
				playerMotor.isStrafeColliderEnable = true;
				Exit();
			}
			isTriggered = false;
			if (MultiColliders != null && MultiColliders.Length > 0)
			{
				for (int i = 0; i < MultiColliders.Length; i++)
				{
					MultiColliders[i].isTriggered = false;
				}
			}
		}
	}

	protected virtual void Exit()
	{
		playerMotor.removeCollider(new ColliderStruct(this.gameObject, this, type));
	}
}
