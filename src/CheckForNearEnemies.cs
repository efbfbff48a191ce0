/*
 * Runs on a trigger collider parented to the player and reacts to enemies entering or leaving it.
 * Each frame Update moves the sword between hand and back according to the animator's attack
 * states. In Eagle view, Update also kills queued enemies and destroys queued objects once their
 * sideways offset from the player falls under the GameManager thresholds. Outside Eagle view,
 * OnTriggerEnter targets the enemy and may show a hint arrow, and OnTriggerExit undoes that;
 * objects reach their queue through AddEagleDestroyObject and RemoveEagleDestroyObject.
 */
using System;
using System.Collections.Generic;

using UnityEngine;



public class CheckForNearEnemies : MonoBehaviour
{

    public PlayerMotor playerMotor;

    private PlayerInput playerController;

	//create animation controller variable
	private Animator animatorController;

	private GameManager gameManager;

	private List<RageDestroyable> _eagleDestroyObjects;

	private List<BaseEnemyAI> _eagleDestroyEnemyAI;


	// Use this for initialization
	void Start ()
	{
		// Motor, animator and input all come from the parent, so this component must sit on a
		// direct child of the player object.
		playerMotor = this.transform.parent.gameObject.GetComponent<PlayerMotor>();

        animatorController = this.transform.parent.gameObject.GetComponent<Animator>();

		playerController = this.transform.parent.gameObject.GetComponent<PlayerInput>();

		gameManager = GameManager.Get;

		_eagleDestroyObjects = new List<RageDestroyable>();

		_eagleDestroyEnemyAI = new List<BaseEnemyAI>();
	}

	void Update()
	{
		if (PlayerMotor.isCinematic)
			return;

		if (animatorController.layerCount == 0)
			return;
		
		// Entries 11 and 12 of ActionAnimations are checked on layer 0, and entries 13 to 15, plus
		// entry 15 with "Repeat" appended, on layer 1.
		if (animatorController.GetCurrentAnimatorStateInfo(0).nameHash  == Animator.StringToHash(PlayerAnimation.ActionAnimations[11]) ||
		    animatorController.GetCurrentAnimatorStateInfo(0).nameHash  == Animator.StringToHash(PlayerAnimation.ActionAnimations[12]) ||
		    animatorController.GetCurrentAnimatorStateInfo(1).nameHash  == Animator.StringToHash(PlayerAnimation.ActionAnimations[13]) ||
		    animatorController.GetCurrentAnimatorStateInfo(1).nameHash  == Animator.StringToHash(PlayerAnimation.ActionAnimations[14]) ||
		    animatorController.GetCurrentAnimatorStateInfo(1).nameHash  == Animator.StringToHash(PlayerAnimation.ActionAnimations[15]) ||
				animatorController.GetCurrentAnimatorStateInfo(1).nameHash  == Animator.StringToHash(PlayerAnimation.ActionAnimations[15]+"Repeat"))
		{
			// While an attack state plays, slots 1 and 5 of MultipleDamageType become 0 and the
			// sword goes to the hand; any other frame sets them to 1 and the sword to the back.
			playerMotor.MultipleDamageType[1] = 0;
			playerMotor.MultipleDamageType[5] = 0;
			playerMotor.SetSwordToHand();
		} 
		else
		{
			playerMotor.MultipleDamageType[1] = 1;
			playerMotor.MultipleDamageType[5] = 1;
			playerMotor.SetSwordToBack();

		}



		if(playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
		{

			// InverseTransformDirection rotates without translating, so subtracting the x parts of
			// two rotated positions gives their offset along the player's right axis; only that
			// sideways offset is tested, so distance ahead or behind does not matter.
			Vector3 inverseTransformPoint = playerMotor.transform.InverseTransformDirection(playerMotor.transform.position);

			//MOBS
			if(_eagleDestroyEnemyAI.Count > 0)
			{
				for(int i = 0; i < _eagleDestroyEnemyAI.Count; i++)
				{
					// Destroyed entries are dropped, and the i-- keeps the loop from skipping the
					// element that slides into slot i; the object loop below does the same.
					if(_eagleDestroyEnemyAI[i] == null)
					{
						_eagleDestroyEnemyAI.RemoveAt(i);
						i--;
						continue;
					}
					
					Vector3 tempinverseTransformPoint = playerMotor.transform.InverseTransformDirection(_eagleDestroyEnemyAI[i].transform.position);

					float delta = Mathf.Abs(inverseTransformPoint.x - tempinverseTransformPoint.x);

					if(delta < gameManager.EagleDestroyEnemyDistance)
					{
							// The enemy is killed as by a sword, then its kill callback runs with
							// a single "false" parameter before it leaves the queue.
							_eagleDestroyEnemyAI[i].Kill(PlayerDamageType.Sword);

							CinematicCallbackParams callbackParams = new CinematicCallbackParams();
							callbackParams.Params = new string[1];
							callbackParams.Params[0] = "false";
							
							_eagleDestroyEnemyAI[i].OnMOBKill(callbackParams);
						
						_eagleDestroyEnemyAI.RemoveAt(i);
						i--;
					}

				}
			}
			
			//Object
			if(_eagleDestroyObjects.Count > 0)
			{
				for(int i = 0; i < _eagleDestroyObjects.Count; i++)
				{


					if(_eagleDestroyObjects[i] == null)
					{
						_eagleDestroyObjects.RemoveAt(i);
						i--;

						continue;
					}

					Vector3 tempinverseTransformPoint = playerMotor.transform.InverseTransformDirection(_eagleDestroyObjects[i].transform.position);


					
					float delta = Mathf.Abs(inverseTransformPoint.x - tempinverseTransformPoint.x);
					
					if(delta < gameManager.EagleDestroyObjectDistance)
					{
                        Reaction reaction = _eagleDestroyObjects[i].GetComponent<Reaction>();
                        if (reaction != null)
                        {
                            reaction.ForcePositiveEffect();
                        }

						_eagleDestroyObjects[i].RageDestroy();
						
						_eagleDestroyObjects.RemoveAt(i);
						i--;
					}
					
				}
			}
		}

	}

    private void HideAbilities()
    {
        var screen = ScreenManager.Get.runModeScreen;

        if (screen != null)
            screen.HideAbilities();
    }

	void  OnTriggerEnter(Collider collider)
	{
		
		if(playerMotor == null)
		{return;}
		
		if(collider.gameObject.tag == "EnemyMOB")
		{
			if(playerMotor.Persecutor == collider.gameObject)
			{
				return;
			}
			
			CinematicOnTrap trap = collider.gameObject.GetComponentInChildren<CinematicOnTrap>();
			// An enemy whose trap carries a non-empty trick name is skipped unless the player is
			// in Eagle view.
			if(trap != null && trap.trickHolder != null && trap.trickHolder.TrickName != null && trap.trickHolder.TrickName.Length > 0 && playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle)
			{
				return;
			}
			

			
			BaseEnemyAI lEnemyAI = collider.gameObject.GetComponent<BaseEnemyAI>();
			if(lEnemyAI == null)
			{
				return;
			}

			if(lEnemyAI.Life <= 0)
			{
				return;
			}

			MazeObjTracker mazeObjTracker = lEnemyAI.GetComponent<MazeObjTracker>();

			if(playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
			{
				// In Eagle view a live non-boss enemy, including one with no MazeObjTracker, is
				// queued for Update and abilities are hidden; a boss falls through to normal
				// targeting.
				if(mazeObjTracker == null || mazeObjTracker.MObj.isBoss == false)
				{
					_eagleDestroyEnemyAI.Add(lEnemyAI);

                    HideAbilities();

					return;
				}
			}

			// Outside Eagle view and rage, input is switched to ApplyMode 2 and IsAttackPerformed
			// is cleared.
			if (playerMotor.ModelView != PlayerMotor.ModelViewType.Eagle && !player.PlayerLevelInfo.Get.IsRageActive)
			{
				PlayerInput.ApplyMode = 2; //ATTACK APPLY MODE
				PlayerInput.IsAttackPerformed = false;
			}

			if (playerMotor.TargetForAttack == null)
			{
				playerMotor.Enemies.Remove(lEnemyAI);
				playerMotor.TargetForAttack = collider.gameObject;
				playerController.EKillType = lEnemyAI.EKillType;
			}

			if (lEnemyAI.CheckForTrickPresent() == false)
			{
				if(player.PlayerSettings.IsDisableEnemyHints ==false || player.PlayerLevelInfo.Get.IsShowHelpArrowForEnemy)
				{
					// The arrow points at 0 degrees, or 180 for a GuardAI whose attack type is 1,
					// and is shown only with no trick present, hints enabled or forced, and no
					// nearby tutorial counted.
					float angles = 0;

					if (lEnemyAI is GuardAI)
					{
                        if ((lEnemyAI as GuardAI).GetAttackType() == 1)
						{
							angles = 180;
						}
					}

					if (playerMotor.nearTutorialCount <= 0)CheckShowArrow(angles);
				}
			}
		}
	}


    public void AddEagleDestroyObject(RageDestroyable iRageDestroyable)
    {
        _eagleDestroyObjects.Add(iRageDestroyable);
    }

    public void RemoveEagleDestroyObject(RageDestroyable iRageDestroyable)
    {
        _eagleDestroyObjects.Remove(iRageDestroyable);
    }



	void CheckShowArrow(float arrowDirection)
	{

        var runModeScreen = ScreenManager.Get.runModeScreen;
        if (runModeScreen == null)
            return;

		// No arrow appears during rage or in Eagle view; its second argument is false only when
		// the current maze element's SettingId is 7.
		if(player.PlayerLevelInfo.Get.IsRageActive || playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)return;
		runModeScreen.ShowArrow(arrowDirection, !(InitMaze.LastInitMaze.mazeElement.SettingId == 7));
	}

	void CheckHideArrow()
	{

        var runModeScreen = ScreenManager.Get.runModeScreen;
        if (runModeScreen == null)
            return;

        runModeScreen.HideArrow();
	}

	
	void  OnTriggerExit(Collider collider)
	{
		if(playerMotor == null)
		{return;}
		
		if(collider.gameObject.tag == "EnemyMOB")
		{
			if(playerMotor.Persecutor == collider.gameObject)
			{
				return;
			}
			
			// In Eagle view the leaving enemy is dropped from the queue before the trap check, so
			// trap enemies are removed too.
			if(playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle)
			{
				BaseEnemyAI lEnemyAI = collider.gameObject.GetComponent<BaseEnemyAI>();
				if(lEnemyAI == null)
				{
					return;
				}
				
                _eagleDestroyEnemyAI.Remove(lEnemyAI);
			}

            CinematicOnTrap trap = collider.gameObject.GetComponentInChildren<CinematicOnTrap>();
            if (trap != null && trap.trickHolder != null && trap.trickHolder.TrickName != null && trap.trickHolder.TrickName.Length > 0)
            {
                return;
            }


            // Only the current target resets input: back to ApplyMode 1 and swipe kills, with the
            // arrow hidden under the same tutorial and hint conditions that showed it.
            if (playerMotor.TargetForAttack == collider.gameObject)
            {
                PlayerInput.ApplyMode = 1; //RUN APPLY MODE

                playerMotor.TargetForAttack = null;
                playerController.EKillType = EnemyKillType.Swipe;

                if (playerMotor.nearTutorialCount <= 0)
                {
                    if (player.PlayerSettings.IsDisableEnemyHints == false || player.PlayerLevelInfo.Get.IsShowHelpArrowForEnemy)
                    {
                        CheckHideArrow();
                    }
                }
            }
		}
	}
}
