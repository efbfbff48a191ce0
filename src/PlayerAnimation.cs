/*
 * Drives a character Animator and turns its curve parameters into sounds, trails, weapon visuals,
 * material and effect changes. Start caches sibling components and switches the trail objects off.
 * Update then reads animator floats such as PlayStep, Trail, SwordTrail, AbilityFX, Invisible and
 * Shadow every frame, and mostly reacts only when a value changes, keeping the last value in
 * private fields. Public methods write animator parameters (ActionType, CrossBar, DeathType,
 * isNiche) to start actions. UpdateAnimation, which Update does not call, clears ActionType once
 * its state plays, runs the crossbar slide loop and steps the strafe angle. OnAnimatorIK pins the
 * hands while on the crossbar or when the FixLeftHand/FixRightHand curves are positive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerAnimation : MonoBehaviour {

	/// <summary>
	/// Sign of the strafe sweep: 0 when idle, +1 moving toward a higher TurnAngle, -1 toward a
	/// lower one; set by Strafe and advanced in UpdateAnimation.
	/// </summary>
	private float turnDirection;
	/// <summary>
	/// TurnAngle value sent to the animator; 0.5 is the centred pose and the point where a strafe
	/// sweep ends.
	/// </summary>
	private float currentAngle = 0.5f;
	/// <summary>
	/// Angle the current sweep is heading for; after the outer target is reached it is reset to 0.5
	/// so the sweep returns to centre.
	/// </summary>
	private float targetAngle = 0.5f;
	public Animator animatorController;
	private PlayerMotor playerController;
	private CameraController cameraController;
	public Action ActionType;
	private Trail swordTrail;
	public Transform RightHand;
	public Transform LeftHand;
	public Vector3 Hands;
	public Vector3 RightHandPosition;
	public Vector3 LeftHandPosition;
	public Quaternion RightHandRotation;
	public Quaternion LeftHandRotation;
	/// <summary>
	/// Crossbar slide target for the CrossBarBlend parameter; initSlide seeds it and each half
	/// swing without wasBoopedLastSwipe lowers it by 0.1, never below 0.
	/// </summary>
	public float targetBlend;

	public bool firedUp;
	public bool firedDown;

	/// <summary>
	/// When set, the next crossbar half swing does not lower targetBlend; the flag is cleared after
	/// every half swing.
	/// </summary>
	public bool wasBoopedLastSwipe;

	public  float          DustDuration   = 0f;
	private float          currentDustDuration = 0;
	public AudioPointer 	audioPointer;
    /// <summary>
    /// Latch for the PlayStep curve so that one crossing above 0.9 plays exactly one step.
    /// </summary>
    private bool StepSound;
    private DistanceWeaponControl distanceWeaponControl;
    private MeleeWeaponControl meleeWeaponControl;
    private PlayerPuppetMaterials _puppetMaterials;
    private PlayerEffectPoints _effectPoints;
    
	/// <summary>
	/// Shared by every instance because it is static; UpdateRunType eases the static CurrentRunType
	/// toward it.
	/// </summary>
	public static float TargetRunType = 0;
	private static float CurrentRunType = 0;

	public enum FootPlaceType
	{
		None,
		Water,
		Wood,
		Stone,
		Iron
	}

	public static class FootPlaceEnum
	{
		public const FootPlaceType None = FootPlaceType.None;
	}

	public static class FootType
	{
		public const FootPlaceType Iron = FootPlaceType.Iron;
	}

    /// <summary>
    /// Indexed by (int)FootPlace, so Water maps to "StepWater", Wood to "StepWood" and Stone to
    /// "StepStone"; index 0 is never played because None is skipped.
    /// </summary>
    public static string[] FootPlayStepAudio = new [] { string.Empty,  "StepWater", "StepWood", "StepStone"};
	/// <summary>
	/// Alternates each step between the "Step" and "Step2" clip sets.
	/// </summary>
	private bool PlayStepLeftOrRight = false;
	public GameObject[] Trails;
	private List<TrailRenderer> trailRenderers;
	private int _currentJumpType = 0;
	/// <summary>
	/// JumpType values cycled by Jump; the index is advanced before use, so the values come out as
	/// 0, 1, 0, 0, 1, 0, ...
	/// </summary>
	private readonly float[] _jumpTypesSequence = { 0, 0, 1 };
	public Texture2D[] TrailTextures;
	public static FootPlaceType FootPlace;
	public float FootUp = 0.2f;
	/// <summary>
	/// Trail value from the previous frame, so UpdateTrail can tell when the value moves between
	/// zero and non-zero.
	/// </summary>
	private float _lastTrailValue = 0;

	public GameObject ClaveEffect;
	public int AbilityFxId = 0;
	public int AbilityFxSlots = 0;
	private bool _lastActiveAbilityFx = false;
	private int _lastAbilityFxId = 0;
	
	private bool _lastInvisible = false;
	private bool _lastShadow = false;

	/// <summary>
	/// Counts calls to UpdateAnimation while the requested action state is playing; ActionType is
	/// cleared on the second such call.
	/// </summary>
	private int _delayFrame;
	
	/// <summary>
	/// Indexed by the integer ActionType parameter, so the order must match the values that
	/// PlayAction and the SetAnimation methods write (for example 27 is JumpPortal and 30 is
	/// LandAfterJump).
	/// </summary>
	public static string[] ActionAnimations = {
		"Base Layer.Male_Run",
		"Base Layer.Male_JumpSmall_Full",
		"Base Layer.JumpMiddle",
		"Base Layer.Male_JumpBig_Full",
		"Base Layer.Male_SubRoll",			// 4
		"Base Layer.Male_JumpObstacle",		// 5
		"Base Layer.Male_JumpObstacleDop",
		"Base Layer.StrafeLeft",
		"Base Layer.StrafeRight",
		"Base Layer.TurnLeftTo",			// 9
		"Base Layer.TurnRightTo",
		"Base Layer.SwordAttackTop1",
		"Base Layer.SwordAttackDown1",
		"TopBodyLayer.SwordAttackRight1",
		"TopBodyLayer.SwordAttackLeft1",
		"TopBodyLayer.SwordAttackSimple1",
		"ClimpUp.JumpFromFireHall",
		"TopBodyLayer.CrossbowShoot",
		"Fail.RunFaleUp",
		"Base Layer.StrafeRight_Roof",
		"Base Layer.StrafeLeft_Roof",
		"TopBodyLayer.KnieThrow",
		"TopBodyLayer.BombThrow",
		"ClimpUp.PitFall",
		"HouseFall.RunFaleHouseDown",
		"HouseFall.RunFaleHouseUp",
		"Fail.RunFaleDown",
		"Base Layer.JumpPortal",
		"TopBodyLayer.RunFaleWall_Left",
		"TopBodyLayer.RunFaleWall_Right",
		"Base Layer.LandAfterJump",
	};

	/// <summary>
	/// Full "Layer.State" paths, because isPlayingAnimation passes them to
	/// AnimatorStateInfo.IsName.
	/// </summary>
	public static string walk			= "Base Layer.Male_Walk";
	public static string run 			= "Base Layer.Male_Run";
	public static string fastRun 		= "Base Layer.Male_FastRun";
	public static string runToWalk		= "Base Layer.Male_RunToWalk";
	public static string walkToNiche 	= "Base Layer.Male_WalkToNiche";
	public static string nicheIdle 		= "Base Layer.Male_NicheIdle";
	public static string nicheToWalk 	= "Base Layer.Male_NicheToWalk";
	public static string deathIn 		= "Base Layer.Male_DeathIn";
	public static string deathOut		= "Base Layer.Male_DeathOut";
	public static string fallIdle	 	= "Base Layer.Male_FallIdle";
	public static string rebird	 		= "Base Layer.Rope";
	public static string startJumpCrossBar = "Base Layer.JumpCrossbarStart";

	void  Start() {
		// Reset so that the first Trail value above zero counts as a change and switches the
		// trails on.
		_lastTrailValue = 0;
		
		trailRenderers = new List<TrailRenderer>();
		// Every trail GameObject starts inactive; UpdateTrail switches them on once the Trail
		// curve turns non-zero.
		for (int i = 0; i < Trails.Length; i++) {
			var trailObj = Trails[i];
			// Renderers are cached once in Trails order so UpdateTrail can set widths without
			// calling GetComponent each frame.
			trailRenderers.Add(trailObj.GetComponent<TrailRenderer>());
			if (trailObj.activeInHierarchy) {
				trailObj.SetActive(false);
			}
		}
		
		animatorController = GetComponent<Animator>();
		playerController = GetComponent("PlayerMotor") as PlayerMotor;
		
		distanceWeaponControl = GetComponent<DistanceWeaponControl>();
		meleeWeaponControl    = GetComponent<MeleeWeaponControl>   ();
		
		_puppetMaterials      = GetComponent<PlayerPuppetMaterials>();
		_effectPoints         = GetComponent<PlayerEffectPoints>();

		// Start the strafe blend at the centred 0.5, matching currentAngle.
		animatorController.SetFloat("TurnAngle", 0.5f);
		// Layers 1 and 2 are given full weight only when they exist, so a controller with fewer
		// layers does not get an out-of-range index.
		if (animatorController.layerCount > 1)
			animatorController.SetLayerWeight(1, 1);
		if (animatorController.layerCount > 2)
			animatorController.SetLayerWeight(2, 1);

		cameraController = CameraController.Get;
		audioPointer = GetComponent<AudioPointer>();
	}

	void UpdateRunType()
	{
		// Lerp with t = deltaTime closes only a small share of the remaining gap each frame, about
		// 1.7% at 60 fps, so RunType eases toward its target rather than jumping.
		if (CurrentRunType != TargetRunType)
		{
			CurrentRunType = Mathf.Lerp(CurrentRunType, TargetRunType, Time.deltaTime);
			if (animatorController != null)
				animatorController.SetFloat("RunType", CurrentRunType);
		}
	}

	void  Update() {

		// Animator speed is set before the curve-driven updates read their parameters this frame.
		CheckAnimationSpeed();

		UpdateRunType();

		UpdateSwordTrail();
		
		UpdateSteps();
		
        UpdateDistanceWeapon();
        
        UpdateTrail();
        
        UpdateClaveEffect();
        
        UpdateAbilityFx();
        
        UpdateInvisible();
		
		UpdateShadow();
	}
	
	void UpdateInvisible()
	{
		// The flag is true only for positive values; a value of zero or below shows the hero
		// again.
		var invisibleValue = (animatorController.GetFloat("Invisible") > 0.0f);
		
		// Materials are changed only when the flag flips, not every frame.
		if (_lastInvisible == invisibleValue)
			return;
		
		_lastInvisible = invisibleValue;
		_puppetMaterials.SetHeroVisible(!invisibleValue);
	}
	
	void UpdateShadow()
	{
		var shadowValue = (animatorController.GetFloat("Shadow") > 0.0f);
		
		// Shows or hides the shadow effect once per change, not every frame.
		if (_lastShadow == shadowValue)
			return;
		
		_lastShadow = shadowValue;
        
		if (shadowValue)
		{
			_effectPoints.ShowShadowShapeEffect();
		}
		else
		{
			_effectPoints.HideShadowShapeEffect();
		}
	}
	
	void UpdateAbilityFx()
	{
		if (animatorController == null)
		{
			return;
		}
		
		var currentValue = animatorController.GetFloat("AbilityFX") > 0.0f;
		
        // The effect is shown when the AbilityFX curve rises, and again when AbilityFxId changes
        // even though the curve stays high.
        if ((currentValue && !_lastActiveAbilityFx) || (AbilityFxId != _lastAbilityFxId))
        {
        	ActivateAbilityFx();
        }
        else if (!currentValue && _lastActiveAbilityFx)
        {
        	DeactivateAbilityFx();
        }
        
        _lastActiveAbilityFx = currentValue;
        _lastAbilityFxId = AbilityFxId;
	}
	
	void ActivateAbilityFx()
	{
		// An id of 0 means there is no effect, and a mask of 0 enables nothing.
		if (AbilityFxId == 0 || AbilityFxSlots == 0)
			return;
	
		// Showing needs bit 8 of AbilityFxSlots; hiding checks bit 16 on its own, so each
		// direction is enabled separately.
		int weaponSlot = 8;
		bool isEnabled = (AbilityFxSlots & weaponSlot) > 0;
		
        if (isEnabled)
        {
            (meleeWeaponControl.weaponStruct[0].baseWeapon as BaseMeleeWeapon).ShowAbilityFx(AbilityFxId-1);
        }
	}
	
	void DeactivateAbilityFx()
	{
		int weaponSlot = 16;
		bool isEnabled = (AbilityFxSlots & weaponSlot) > 0;
		
        if (isEnabled)
        {
            (meleeWeaponControl.weaponStruct[0].baseWeapon as BaseMeleeWeapon).HideAbilityFx();
        }
	}
	
	void UpdateClaveEffect()
	{
		if (ClaveEffect == null || animatorController == null)
			return;

		// SetActive is called only when the object's own active state differs from the curve, so
		// nothing is toggled on frames that need no change.
		if (animatorController.GetFloat("ClaveEffectEnable") > 0)
		{
			if (!ClaveEffect.activeSelf)
				ClaveEffect.SetActive(true);
		}
		else
			if (ClaveEffect.activeSelf)
				ClaveEffect.SetActive(false);
	}

	void UpdateSwordTrail()
	{
		// Runs every frame on every non-null melee weapon: Show when the curve is at least 1, Hide
		// otherwise, with no check for a change.
		if (animatorController.GetFloat("SwordTrail") >= 1.0f)
		{
			for (int i = 0; i < meleeWeaponControl.weaponStruct.Length; ++i)
			{
				if (meleeWeaponControl.weaponStruct[i].baseWeapon != null)
					(meleeWeaponControl.weaponStruct[i].baseWeapon as BaseMeleeWeapon).ShowPathEffect();
			}
		}
		else
		{
			for (int i = 0; i < meleeWeaponControl.weaponStruct.Length; ++i)
			{
				if (meleeWeaponControl.weaponStruct[i].baseWeapon != null)
					(meleeWeaponControl.weaponStruct[i].baseWeapon as BaseMeleeWeapon).HidePathEffect();
			}
		}
	}

	void UpdateSteps() {
		// No step sounds in the Eagle model view or without an animator.
		if (playerController.ModelView == PlayerMotor.ModelViewType.Eagle || animatorController == null)
            return;

		// The step fires on the frame the curve first reaches 0.9; StepSound blocks repeats until
		// the curve drops back below 0.9.
		if (animatorController.GetFloat("PlayStep") >= 0.9f)
		{
			if (!StepSound)
			{
			    if (PlayStepLeftOrRight)
			    {
                    audioPointer.Play("Step");
                    if (FootPlace != FootPlaceType.None)
                    {
					    // The surface sound plays on top of the generic step; a left/right pair
					    // gets a "2" suffix to match Step2, for example "StepWood2".
					    audioPointer.Play(FootPlayStepAudio[(int) FootPlace]);
                    }
			    }
			    else
			    {
				    audioPointer.Play("Step2");
					if (FootPlace != FootPlaceType.None)
					{
						audioPointer.Play(FootPlayStepAudio[(int) FootPlace] + "2");
					}
			    }

				// Flip the foot only after a sound has played, so clips alternate from one step to
				// the next.
				PlayStepLeftOrRight = !PlayStepLeftOrRight;
				StepSound = true;

			} else return;
		}
		else
			StepSound = false;
	}

	void UpdateDistanceWeapon()
    {
		if (distanceWeaponControl != null && animatorController != null) {
			float val = animatorController.GetFloat("DistanceWeapon");
			// Called every frame: any positive value shows the ranged weapon and zero or below
			// hides it.
			if (val > 0)
				distanceWeaponControl.ShowWeapon();
			else
				distanceWeaponControl.HideWeapon();
		}
    }
    
	/// <summary>
	/// iTextureId indexes TrailTextures, and the same texture is set on every non-null trail.
	/// </summary>
	public void SwitchTrailTexture(int iTextureId)
	{
        for (int i = 0; i < Trails.Length; ++i)
        {
        	var trail = Trails[i];

        	if (trail != null) {
            	trail.renderer.material.mainTexture = TrailTextures[iTextureId];
        	}
        }
    }
    
    private void UpdateTrail()
    {
        if (animatorController == null)
		{
			return;
		}
    	
		var trailValue = animatorController.GetFloat("Trail");
		
		// Trail objects are switched only as the value moves from zero to non-zero or back; while
		// it stays non-zero they are left as they are.
		if (_lastTrailValue == 0 && trailValue != 0) {
			for (int i = 0; i < Trails.Length; ++i) {
				var trail = Trails[i];
				if (trail != null && !trail.activeInHierarchy) {
					trail.SetActive(true);
				}
			}
		} else
		if (_lastTrailValue != 0 && trailValue == 0) {
			for (int i = 0; i < Trails.Length; ++i) {
				var trail = Trails[i];
				if (trail != null && trail.activeInHierarchy) {
					trail.SetActive(false);
				}
			}
		}
		
		// While the value is positive it doubles as the trail start width, so the curve animates
		// the width too.
		if (trailValue > 0) {
			for (int i = 0; i < trailRenderers.Count; i++) {
				var trail = trailRenderers[i];
				if (trail != null) {
					trail.startWidth = trailValue;
				}
			}
		}
		
		// Saved after all checks so the next frame compares against this frame's value.
		_lastTrailValue = trailValue;
    }

	public void UpdateAnimation()
	{
		if(animatorController == null || animatorController.layerCount == 0)
            return;

	    // ActionType is treated as a one-shot request: once its state, or its "Repeat" variant, is
	    // current on layer 0 or 1, it is cleared so it cannot fire again.
	    if (animatorController.GetInteger("ActionType") != 0)
		{
			if (animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(ActionAnimations[animatorController.GetInteger("ActionType")]) ||
			    animatorController.GetCurrentAnimatorStateInfo(1).nameHash == Animator.StringToHash(ActionAnimations[animatorController.GetInteger("ActionType")]) ||
			    animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(ActionAnimations[animatorController.GetInteger("ActionType")]+"Repeat" ) ||
			    animatorController.GetCurrentAnimatorStateInfo(1).nameHash == Animator.StringToHash(ActionAnimations[animatorController.GetInteger("ActionType")]+"Repeat" )
				)
			{	
				// Any pending StopJump request is cleared once the action state is reached.
				if(animatorController.GetBool("StopJump"))
					animatorController.SetBool("StopJump", false);
			
				// The first matching call only raises _delayFrame to 1 and the second clears
				// ActionType, so the parameter stays set for one more call after the state begins.
				if(_delayFrame == 1 )
				{
					animatorController.SetInteger("ActionType", 0);
                    _delayFrame = 0;
				}
				else
					_delayFrame++;
			}
		}

		if(animatorController.IsInTransition(0))
		{
			// Entering either crossbar jump state puts the motor in CrossBar state and hides the
			// attack button.
			if(animatorController.GetNextAnimatorStateInfo(0).nameHash == Animator.StringToHash("CrossBar.CrossbarJumpCrossbar") || animatorController.GetNextAnimatorStateInfo(0).nameHash == Animator.StringToHash("CrossBar.CrossbarFloorJump"))
			{
				playerController.State = PlayerMotor.StateType.CrossBar;
		        ScreenManager.Get.runModeScreen.setActionButtonVisible(false, ButtonStates.Attack, "empty");

				playerController.showCrossBarJumpLabel = false;

				playerController.currentTexture = null;
			}
		}
		
		// Heading for the crossbar idle state switches the motor texture to upTexture.
		if(animatorController.GetNextAnimatorStateInfo(0).nameHash == Animator.StringToHash("CrossBar.CrossbarIdle")) 
		{
			playerController.currentTexture = playerController.upTexture;
		}
		
		if(!animatorController.IsInTransition(0))
		{
			if(animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("CrossBar.CrossBarSlide"))
			{
				// A slide blend below 0.1 ends the slide: CrossBar is set to 3 and the player
				// controller changes to the CrossBar processor state.
				if(animatorController.GetFloat("CrossBarBlend") < 0.1f)
				{
					animatorController.SetInteger("CrossBar",3);
					playerController.PlayerController.ChangeState((int)CrossBarPlayerStateProcessor.StateType.CrossBar);
				}

				// Above 0.8 the crossbar action button is shown, below it the button is hidden;
				// showCrossBarJumpLabel makes sure each change is sent only once.
				if(animatorController.GetFloat("CrossBarBlend") > 0.8f)
				{
					if(!playerController.showCrossBarJumpLabel)
						ScreenManager.Get.runModeScreen.setActionButtonVisible(true, ButtonStates.Crossbar, "empty");

					playerController.showCrossBarJumpLabel = true;
				}
				else
				{
					if(playerController.showCrossBarJumpLabel)
						ScreenManager.Get.runModeScreen.setActionButtonVisible(false, ButtonStates.Attack, "empty");

					playerController.showCrossBarJumpLabel = false;
				}
				
				// Keeps only the fractional part of normalizedTime, the position within the
				// current loop; for example 2.73 becomes 0.73.
				float curBlend = animatorController.GetCurrentAnimatorStateInfo(0).normalizedTime;
				curBlend -= (int)curBlend;

				// firedUp and firedDown take turns, so each half of the swing loop is handled
				// once: the first half plays the up camera animation and the second half plays the
				// down one.
				if(firedUp && curBlend < 0.5f)
				{
					firedUp = false;
					firedDown = true;

					if(!wasBoopedLastSwipe)
					{
						// Every half swing without wasBoopedLastSwipe costs 0.1; from initSlide's
						// default of 0.3, three such half swings bring the target to 0.
						targetBlend -= 0.1f;

						if(targetBlend < 0f)
						{
							targetBlend = 0f;
						}
					}

					cameraController.playAnimation(CameraAnimations.CrossBarSlideUp);
					wasBoopedLastSwipe = false;

					playerController.currentTexture = playerController.upTexture;
				}
				
				if(firedDown && curBlend >= 0.5f)
				{
                    firedUp = true;
					firedDown = false;

					cameraController.playAnimation(CameraAnimations.CrossBarSlideDown);

					if(!wasBoopedLastSwipe)
					{
						targetBlend -= 0.1f;
						
						if(targetBlend < 0f)
						{
							targetBlend = 0f;
						}
					}
					
					wasBoopedLastSwipe = false;

					playerController.currentTexture = playerController.downTexture;
				}
				
				// CrossBarBlend eases toward targetBlend at 2 * deltaTime per call, so it drops
				// below the 0.1 exit threshold some frames after targetBlend does.
				float blend = Mathf.Lerp(animatorController.GetFloat("CrossBarBlend"),targetBlend, 2 * Time.deltaTime);

				animatorController.SetFloat("CrossBarBlend",blend);
			}
		}

		// Moves 7 TurnAngle units per second; at 60 fps a step is about 0.117, so a sweep from 0.5
		// to 1 takes about five calls.
		currentAngle += turnDirection * Time.deltaTime * 7;
		if (turnDirection != 0)
		{
			// On passing the target the angle snaps to it; an outer target reverses the sweep back
			// toward 0.5, and reaching 0.5 ends the turn.
			if (turnDirection < 0 && currentAngle < targetAngle || turnDirection > 0 && currentAngle > targetAngle)
			{
				currentAngle = targetAngle;
				if (currentAngle == 0.5f)
				{
					turnDirection = 0;
					// Returning here means TurnAngle and the Strafe persecutor event are not sent
					// on the call where the sweep finishes.
					return;
				}

				turnDirection = -turnDirection;
				targetAngle = 0.5f;
			}
		}

	    animatorController.SetFloat("TurnAngle", currentAngle);
		// Reports the strafe angle with the first floor point and the current rotation on every
		// call that reaches this line.
		playerController.AddPersecutorEvent(PersecutorEventType.Strafe, playerController.FloorPoint[0], transform.eulerAngles, currentAngle);
    }

	public bool canSubRoll()
	{
        if (animatorController == null)
	    {
	        return false;
	    }

		// && binds tighter than ||, so the result is true while moving into JumpMiddle on layer 0,
		// or while JumpMiddle is already current there.
		if (animatorController.IsInTransition(0) 
		    && animatorController.GetNextAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.JumpMiddle") 
		    || animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash("Base Layer.JumpMiddle"))
			return true;
		
		return false;
	}
	
	public bool IsFallUp()
	{
		if (animatorController == null)
		{
			return false;
		}
		
		// Same test as canSubRoll, against ActionAnimations[25], "HouseFall.RunFaleHouseUp".
		if (animatorController.IsInTransition(0) 
		    && animatorController.GetNextAnimatorStateInfo(0).nameHash == Animator.StringToHash(ActionAnimations[25]) 
		    || animatorController.GetCurrentAnimatorStateInfo(0).nameHash == Animator.StringToHash(ActionAnimations[25]))
		    return true;
		
		return false;
	}

	public void initSlide(float iInitBlend = 0.3f)
	{
        if (animatorController == null)
        {
            return;
        }

		// The slide starts on the firedDown half, so the first half swing handled is the one at
		// curBlend >= 0.5.
		firedUp = false;
		firedDown = true;
		
        animatorController.SetInteger("CrossBar", (int) CrossBarState.Slide);
		targetBlend = iInitBlend;
		// The blend is set straight away rather than eased, so the slide begins at iInitBlend.
		animatorController.SetFloat("CrossBarBlend",targetBlend);
	}

	public void Strafe(float _targetAngle)
	{
		// A strafe request during a sweep is turned into a return to centre instead of a new outer
		// target.
		if (turnDirection != 0)
			_targetAngle = 0.5f;

		targetAngle = _targetAngle;
		// Direction comes from comparing with the current angle; a target equal to currentAngle
		// gives -1.
		turnDirection = targetAngle > currentAngle ? 1 : -1;
		audioPointer.Play("Strafe");
	}

	public bool isPlayingAnimation(string name, int iLayer = 0)
	{
			// A layer index past layerCount returns false rather than querying a layer that does
			// not exist.
			if(animatorController == null || iLayer >= animatorController.layerCount)
			    return false;

			if(animatorController.GetCurrentAnimatorStateInfo(iLayer).IsName(name))
		        return true;


	    return false;
	}
	
	public bool canPlayingAction()
	{
		if(animatorController == null)
		    return false;

		// The isPlayingAnimation checks here use layer 0 only; any match, a non-zero DeathType or
		// isNiche makes the result true.
		if(turnDirection == 0.5f ||
		    isPlayingAnimation(fastRun) ||
			isPlayingAnimation(runToWalk) ||
			isPlayingAnimation(walkToNiche) ||
			isPlayingAnimation(nicheIdle) ||
			isPlayingAnimation(nicheToWalk) ||
			isPlayingAnimation(ActionAnimations[3]) ||
			isPlayingAnimation(ActionAnimations[5]) ||
			isPlayingAnimation(ActionAnimations[6]) ||
			isPlayingAnimation(ActionAnimations[8]) ||
			isPlayingAnimation(ActionAnimations[7]) ||
			isPlayingAnimation(ActionAnimations[9]) ||
			isPlayingAnimation(ActionAnimations[10]) ||
			isPlayingAnimation(deathIn) ||
			isPlayingAnimation(deathOut) ||
			isPlayingAnimation(fallIdle) ||
			isPlayingAnimation(rebird) ||
			animatorController.GetInteger("DeathType") != 0 ||
			animatorController.GetBool("isNiche"))
	        return true;

		return false;
	}
	
    private void SetAnimationJumpSmall()
	{
	    if (animatorController == null)
	    {
	        return;
	    }

		// When ActionAnimations[12] is playing, ActionType is left unchanged, but the motor still
		// performs the jump.
		if (!isPlayingAnimation(ActionAnimations[12]))
		{
		    animatorController.SetInteger("ActionType", 1);
		}
		
		playerController.JumpSmall();
	}

	private void SetAnimationJumpMiddle()
	{
	    if (animatorController == null)
	    {
	        return;
	    }

		audioPointer.Play("JumpMiddle");
		if (!isPlayingAnimation(ActionAnimations[12]))
		{
		    animatorController.SetInteger("ActionType", 2);
		}
		playerController.JumpMedium();
		cameraController.playAnimation(CameraAnimations.Jump);
	}

	private void SetAnimationJumpBig()
	{
	    if (animatorController == null)
	    {
	        return;
	    }

	    audioPointer.Play("JumpBig");
		cameraController.playAnimation(CameraAnimations.BigHole);
		
		if (!isPlayingAnimation(ActionAnimations[12]))
		{
		    animatorController.SetInteger("ActionType", 3);
		}
		
		// Gravity is switched off and the motor's onGravity coroutine is given 2.1 to turn it back
		// on.
		playerController.offGravity();
		playerController.StartCoroutine(playerController.onGravity(2.1f));
	}

	public void SetAnimationDamageFromWall(bool isLeft)
	{
		if (animatorController == null)
		{
			return;
		}
		
		if (isLeft)
		{
			// 28 and 29 index RunFaleWall_Left and RunFaleWall_Right in ActionAnimations.
			animatorController.SetInteger("ActionType", 28);
		}
		else
		{
			animatorController.SetInteger("ActionType", 29);
		}

	}
	
	public bool JumpLand(bool iSimpleLand)
	{
		if (animatorController == null)
		{
			return false;
		}

		// The landing is started only from JumpMiddle, Male_Run, LandAfterJump or CornerJumpoff;
		// the method returns true whenever an animator exists, whether or not the landing ran.
		if (isPlayingAnimation(ActionAnimations[2]) || 
		    isPlayingAnimation(ActionAnimations[0]) ||
		    isPlayingAnimation(ActionAnimations[30]) ||
            isPlayingAnimation("Base Layer.CornerJumpoff"))
		{
			// JumpLandType is 0 for a simple land and 1 otherwise; Play switches to the landing
			// state at once instead of waiting for a transition.
			animatorController.SetFloat("JumpLandType", iSimpleLand ? 0 : 1);
            animatorController.SetInteger("ActionType", 30);
			animatorController.Play(ActionAnimations[30]);
		}		
		
		return true;
	}


	public void Jump()
	{
	    if (animatorController == null)
	    {
	        return;
	    }

		// The index is advanced before use and wraps at the array length, so the first jump uses
		// index 1.
		_currentJumpType++;
		if (_currentJumpType >= _jumpTypesSequence.Length)
		{
			_currentJumpType = 0;
		}
		animatorController.SetFloat("JumpType", _jumpTypesSequence[_currentJumpType]);

		// Jump colliders are checked from small to big and the first one present wins; with none
		// present the middle jump is used.
		if (playerController.existColliderByType(ColliderType.Jump_small))
		{
			SetAnimationJumpSmall();
		}
		else if (playerController.existColliderByType(ColliderType.Jump_middle))
		{
			SetAnimationJumpMiddle();
		}
		else if (playerController.existColliderByType(ColliderType.Jump_big))
		{
			SetAnimationJumpBig();
		}
		else
		{
			SetAnimationJumpMiddle();
		}
	}

    private void PlaySound(Action action)
	{
		switch (action)
		{
	
		case Action.SwordAttackTop1            :
		case Action.SwordAttackDown1           :
		case Action.SwordAttackRight1          :
		case Action.SwordAttackLeft1           :
        case Action.SwordAttackSimple1         :
            audioPointer.Play("SwordAttack");
			break;
		}
	}

	public void PlayAction(Action action, string iForceAnimationName = "", int iLayer = 0)
	{
		if (animatorController == null)
		{
			return;
		}

        // Ignored while a roof strafe (19 or 20) plays; a JumpMiddle request is also ignored while
        // ActionAnimations[12] plays. The sound below still plays in either case.
        if ((!isPlayingAnimation(ActionAnimations[20]) &&
            !isPlayingAnimation(ActionAnimations[19])) &&
		    (!isPlayingAnimation(ActionAnimations[12]) || action != Action.JumpMiddle)
            )		
		{
			animatorController.SetInteger("ActionType", (int)action);
            // A forced state name is cross-faded over 0.1 on the given layer in addition to
            // setting ActionType.
            if (iForceAnimationName != string.Empty)
            {
				animatorController.CrossFade(iForceAnimationName, 0.1f, iLayer);
            }
		}

        PlaySound(action);
	}

	public void RandomizeCornerJumpOff()
	{
        if (animatorController == null)
        {
            return;
        }

		// The integer overload of Random.Range excludes its upper bound, so this picks 0 or 1.
		animatorController.SetFloat("CornerJumpOffType", (float)UnityEngine.Random.Range(0, 2));
	}

	public void ForceJumpToRun()
	{
        if (animatorController == null)
        {
            return;
        }

		// UpdateAnimation clears this flag once the requested action state is reached.
		animatorController.SetBool("StopJump", true);
	}

	public void Niche(bool flag)
	{
        if (animatorController == null)
        {
            return;
        }

		animatorController.SetBool("isNiche", flag);
	}

	public bool isNiche()
	{
        if (animatorController == null)
        {
            return false;
        }

		if(animatorController.GetBool("isNiche"))
			return true;

		return false;
	}
	
	public void DeathType(int deathType)
    {
        if (animatorController == null)
        {
            return;
        }

		animatorController.SetInteger("DeathType", deathType);
		
		// Death types 1 and 2 also jump straight to a state; any other value only sets the
		// parameter.
		switch (deathType)
		{
		case 1:
			animatorController.Play("Male_DeathIn");
			break;
		case 2:
			animatorController.Play("Fall");
			break;
		}
	}

    public void Reborn(bool flag)
    {
        if (animatorController == null)
        {
            return;
        }
        animatorController.SetBool("Reborn", flag);
    }
	
	public void stopTurn(bool flag)
	{
        if (animatorController == null)
        {
            return;
        }
		
        animatorController.SetBool("StopTurn", flag);
	}

	public void Run()
	{
        if (animatorController == null)
        {
            return;
        }

		// Clearing both parameters returns the animator to its default run.
		animatorController.SetInteger("ActionType", 0);
		animatorController.SetInteger("DeathType", 0);
	}

	public void AnimJumpPortal()
	{
        if (animatorController == null)
        {
            return;
        }

        animatorController.SetInteger("ActionType", 27);
	}

	public void changeCrossBarState(CrossBarState val)
	{
        if (animatorController == null)
        {
            return;
        }

		animatorController.SetInteger("CrossBar", (int)val);
	}

	public int getCrossBarState()
	{
        if (animatorController == null)
        {
            return 0;
        }

		return animatorController.GetInteger("CrossBar");
	}

	void OnAnimatorIK(int layerIndex)
	{
		// On the crossbar both hand targets keep their own x but take Hands' y and z, so the hands
		// line up along the bar, and IK then pulls the hands to them at full position weight.
		if (isPlayingAnimation("CrossBar.JumpCrossbarEnd") || isPlayingAnimation("CrossBar.CrossBarSlide") || isPlayingAnimation("CrossBar.CrossbarIdle"))
		{
		RightHand.position = new Vector3(RightHand.position.x, Hands.y, Hands.z);
		LeftHand.position = new Vector3(LeftHand.position.x, Hands.y, Hands.z);

		AvatarIKGoal rightFoot = AvatarIKGoal.RightHand;
		AvatarIKGoal leftFoot = AvatarIKGoal.LeftHand;
		
		animatorController.SetIKPositionWeight(rightFoot, 1f);
		
	    animatorController.SetIKPosition(rightFoot, RightHand.position);
		animatorController.SetIKRotation(rightFoot, RightHand.rotation);

		animatorController.SetIKPositionWeight(leftFoot, 1f);
		
		animatorController.SetIKPosition(leftFoot, LeftHand.position);
		animatorController.SetIKRotation(leftFoot, LeftHand.rotation);

		}
		else
	    {
	        if (animatorController == null)
	            return;

			AvatarIKGoal leftHand  = AvatarIKGoal.LeftHand ;
			AvatarIKGoal rightHand = AvatarIKGoal.RightHand;

	        // Away from the crossbar, each hand is pinned to its stored position and rotation only
	        // while its Fix curve is positive; otherwise the position weight is 0.
	        if (animatorController.GetFloat("FixLeftHand") > 0)
			{
				animatorController.SetIKPositionWeight(leftHand, 1f);
				animatorController.SetIKPosition(leftHand, LeftHandPosition);
				animatorController.SetIKRotation(leftHand, LeftHandRotation);
			}
			else
			{
				animatorController.SetIKPositionWeight(leftHand, 0);
			}

	        if (animatorController.GetFloat("FixRightHand") > 0)
	        {
	            animatorController.SetIKPositionWeight(rightHand, 1f);
	            animatorController.SetIKPosition(rightHand, RightHandPosition);
	            animatorController.SetIKRotation(rightHand, RightHandRotation);
	        }
	        else
	        {
	            animatorController.SetIKPositionWeight(rightHand, 0);
	        }

		}
	}

	void CheckAnimationSpeed()
	{
		if (animatorController == null)
		{
			return;
		}

		// With no AnimationManager, or during a cinematic, playback stays at normal speed.
		if (AnimationManager.instance == null || PlayerMotor.isCinematic)
		{
			animatorController.speed = 1f;
			return;
		}
		
		// The first listed animation found playing on its layer sets the speed, and the loop stops
		// there.
		foreach (AnimationDescription description in AnimationManager.instance.DependFromSpeedList)
		{
			if (isPlayingAnimation(description.AnimationName, description.LayerIndex))
			{
				// Speed scales with the sign-inverted motor speed over six times the x scale; for
				// example currentSpeed -12 at scale 1 gives 12 / 6 = 2.
				animatorController.speed = -playerController.currentSpeed / (gameObject.transform.localScale.x * 6);
				return;
			}
		}

		// Any state not in the list plays at normal speed.
		animatorController.speed = 1f;
	}
}
