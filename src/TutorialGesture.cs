/*
 * Runs one tutorial step that the player enters as a trigger. On entry it saves the hit points,
 * strafe position, speed, direction and persecutor time, marks the motor as in tutorial, shows the
 * prompt and arrow, and eases time into slow motion. In Swipe mode, Update checks the player's
 * swipes against a sequence chosen in ReadParams. In Recognize mode, set when FindTrick finds
 * gesture activators at the same spot, completion comes only through SetCompleteForRecognize.
 * FindGuardAI can attach the step to a guard, whose death then counts as success. CancelGesture
 * ends the step, and TutorialGestureEnd later reads LastTutorialGesture to accept the result or
 * roll back.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using player;

public class TutorialGesture : MonoBehaviour
{
	public TutorialGestureType tutorialGestureType;
	public SwipeGesture SwipeDirection;
	/// <summary>
	/// The swipes the player must make in order; ReadParams fills the list, and CurrentSwipeIndex
	/// points at the expected step, which is mirrored in SwipeDirection.
	/// </summary>
	public SwipeGesture[] SwipeDirectionList;
	public int CurrentSwipeIndex;
	public int AbilityId;
	public string Caption;
	public bool needSlowMotion;
	/// <summary>
	/// Target Time.timeScale while the step is pending; FindTrick and FindGuardAI lower it to 0.05.
	/// </summary>
	public float SlowMotionValue = 0.1f;
	/// <summary>
	/// True from activation until CancelGesture; Update does nothing while it is false.
	/// </summary>
	public bool isReady;
	/// <summary>
	/// TutorialGestureEnd reads this to choose between success and rollback.
	/// </summary>
	public bool isComplete;
	/// <summary>
	/// Captured on activation; TutorialGestureEnd compares the current hit points against it and
	/// restores them on success.
	/// </summary>
	public int PlayerHitPoints;

	/// <summary>
	/// Indexed by (int)SwipeDirection; OnTriggerEnter rejects swipe values at or above the array
	/// length, which keeps this lookup in range.
	/// </summary>
	private static string[] _gestureText = new string[]
	{
		string.Empty,
		"Tutorial.SwipeUp",
		"Tutorial.SwipeLeft",
		"Tutorial.SwipeDown",
		"Tutorial.SwipeRight"
	};

    public PlayerMotor playerMotor;
    private bool wasActivated;

	/// <summary>
	/// Most recently activated or updated step, read by TutorialGestureEnd.
	/// </summary>
	public static TutorialGesture LastTutorialGesture;
	
	//for rollback
	public PlayerMotor.StrafePosition StrafePosition;
	/// <summary>
	/// Captured in OnTriggerEnter; CurrentSpeed is stored 0.1 below the motor's speed at that
	/// moment.
	/// </summary>
	public float CurrentSpeed;
	public float DestinationSpeed;
	public float PlayerDirection;
	public float PersecutorTime;
	
	private RunModeScreen _runModeScreen;

	private void Start()
	{
		_runModeScreen = ScreenManager.Get.runModeScreen;
		FindPlayer();
	}

	private void FindPlayer()
	{
		if (playerMotor != null)
			return;

		GameObject playerObject = PlayerMotor.Get;
		if (playerObject != null)
			playerMotor = playerObject.GetComponent<PlayerMotor>();
	}

	/// <summary>
	/// isMOB is set while attached to a guard; wasMOB keeps that value after CancelGesture clears
	/// isMOB and is passed to RollbackTutorial.
	/// </summary>
	private bool isMOB;
	public bool wasMOB;
	/// <summary>
	/// World position saved before any reparenting; it is restored on cancel and on pool
	/// deactivation.
	/// </summary>
	private Vector3 _savedPosition;
	private GuardAI _guardAi;
	private List<CinematicScoreGestureActivator> _gestureList;
	private MazeObj recognizeMazeObj;
	
	/// <summary>
	/// Three things count as an attempt: any recognized swipe; movement along z that matches a Left
	/// swipe (negative z) or a Right swipe (positive z); or a roll-down in the run state when Down
	/// is expected. With a guard attached, attempts are ignored, and only the guard's death, or the
	/// guard being the forward enemy marked to kill, completes the step.
	/// </summary>
	private void UpdateSwipe()
	{
		bool gestureRecognized = playerMotor.PlayerController.LastSwipeGesture != SwipeGesture.None;
		bool ro6Control = (SwipeDirection == SwipeGesture.Left && playerMotor.MoveVector.z < 0f) ||
		                  (SwipeDirection == SwipeGesture.Right && playerMotor.MoveVector.z > 0f);

		bool rollControl = playerMotor.PlayerController.StateProcessor is RunPlayerStateProcessor && 
							(playerMotor.PlayerController.StateProcessor as RunPlayerStateProcessor).isRollDown &&
							SwipeDirection == SwipeGesture.Down;

		// check guard cancellation
		bool isGuardDead = _guardAi != null && _guardAi.Life <= 0;
		bool isPlayerKilledGuard = _guardAi != null && playerMotor.damageForwardEnemy.NeedKill != null &&
		                           playerMotor.damageForwardEnemy.NeedKill.GetComponent<GuardAI>() == _guardAi;

		if (_guardAi != null)
		{
			if (isGuardDead || isPlayerKilledGuard)
			{
				LastTutorialGesture = this;
				isComplete = true;
				CancelGesture();
			}
		}
		else if (gestureRecognized || ro6Control || rollControl)
		{
			// A wrong swipe leaves isComplete false and cancels. A correct one advances the
			// sequence or, at the last index, cancels with isComplete still true.
			isComplete = playerMotor.PlayerController.LastSwipeGesture == SwipeDirection || ro6Control || rollControl;

			LastTutorialGesture = this;

			// Example: for value 5 the list is Up then Left, so a correct Up at index 0 moves on
			// to Left and shows its text and arrow, and any attempt at index 1 ends the step.
			if (CurrentSwipeIndex == SwipeDirectionList.Length - 1)
			{
				CancelGesture();
			}
			else if (isComplete)
			{
				isComplete = false;
				CurrentSwipeIndex++;
				SwipeDirection = SwipeDirectionList[CurrentSwipeIndex];
				// Clears the consumed swipe so it is not counted against the next step.
				playerMotor.PlayerController.LastSwipeGesture = SwipeGesture.None;

				_runModeScreen.ShowTrickText(LocalizationStorage.text(_gestureText[(int) SwipeDirection]), 2, 1, 0.3f);

				CheckShowArrow(SwipeGestureToAngle());
			}
			else
			{
				CancelGesture();
			}
		}
	}

	private void UpdateRecognize()
	{
	}

	private void Update()
	{
		// The attached guard's LifeTime is held at 10 every frame, even before the step is ready.
		if (_guardAi != null)
			_guardAi.LifeTime = 10f;
			
		if (!isReady)
			return;

		// Slow motion applies only without a recognize object, while the step is pending, and
		// never at timeScale 0. Dividing by timeScale ties the easing to real time as deltaTime
		// shrinks, and once within 0.1 of the target the value snaps to it.
		if (recognizeMazeObj == null && !isComplete && needSlowMotion && Time.timeScale > 0f && Time.timeScale != SlowMotionValue)
		{
			Time.timeScale = Mathf.Lerp(Time.timeScale, SlowMotionValue, 5f * Time.deltaTime / Time.timeScale);
			
			if (Time.timeScale < SlowMotionValue + 0.1f)
				Time.timeScale = SlowMotionValue;
		}
		
		if (tutorialGestureType == TutorialGestureType.Swipe)
			UpdateSwipe();
		else
			UpdateRecognize();
	}

	/// <summary>
	/// Angle passed to ShowArrow; any value outside the four directions gives 0, the same as Down.
	/// </summary>
	private int SwipeGestureToAngle()
	{
		switch (SwipeDirection)
		{
			case SwipeGesture.Up:
				return 180;
			case SwipeGesture.Left:
				return 270;
			case SwipeGesture.Down:
				return 0;
			case SwipeGesture.Right:
				return 90;
		}
		return 0;
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		// check near tutorials counter
		if (collider.gameObject.name == "ColliderForFarEnemy")
		{
			// Raised here for each such collider and lowered in OnTriggerExit, where it is clamped
			// at 0.
			playerMotor.nearTutorialCount++;
			return;
		}
		
		if (!collider.gameObject.CompareTag("Player"))
			return;

		// wasActivated blocks re-entry until OnPoolActivate clears it.
		if (wasActivated)
			return;
			
		if (tutorialGestureType == TutorialGestureType.Swipe && (int)SwipeDirection >=_gestureText.Length)
		  return;

		// The motor comes from the entering player and replaces any motor found by FindPlayer.
		playerMotor = collider.gameObject.GetComponent<PlayerMotor>();
		LastTutorialGesture = this;
		wasActivated = true;

		PlayerHitPoints = PlayerLevelInfo.Get.HitPoints;
		playerMotor.isTutorial = true;
		
		StrafePosition = playerMotor.CurrentStrafePosition;
		CurrentSpeed = playerMotor.GetSpeed() - 0.1f;
		DestinationSpeed = playerMotor.destinationSpeed;
		PlayerDirection = playerMotor.transform.eulerAngles.y;
		// Stored as 0 when there is no persecutor.
		PersecutorTime = playerMotor.PersecutorAI != null ? playerMotor.PersecutorAI.PersecutionTime : 0f;
		
		if (tutorialGestureType == TutorialGestureType.Swipe)
		{
			playerMotor.PlayerController.LastSwipeGesture = SwipeGesture.None;
			
			_runModeScreen.ShowTrickText(LocalizationStorage.text(_gestureText[(int) SwipeDirection]), 2, 1, 0.3f);

			CheckShowArrow(SwipeGestureToAngle());
		}
		
		// Set last, so Update starts only after the snapshot and the prompt are in place.
		isReady = true;
	}

	private void OnTriggerExit(Collider collider)
	{
		// check near tutorials counter
		if (collider.gameObject.name == "ColliderForFarEnemy")
		{
			playerMotor.nearTutorialCount--;
			if (playerMotor.nearTutorialCount < 0)
				playerMotor.nearTutorialCount = 0;
			return;
		}
		
		if (!collider.gameObject.CompareTag("Player"))
			return;
			
		// Cancels if the step is complete, or if no guard is attached and the parent is not named
		// DummyObj; otherwise the step stays ready.
		if ((_guardAi == null && transform.parent.name != "DummyObj") || isComplete)
			CancelGesture();
	}

	/// <summary>
	/// The tracker is read before waiting. The coroutine waits until the motor has left both the
	/// tutorial and reinit phases, then one more frame, flags the guard's maze object for reinit,
	/// deinitializes it, and initializes it a frame later.
	/// </summary>
	IEnumerator ReinitMOB()
	{
		MazeObjTracker guardMazeObjTracker = _guardAi.GetComponent<MazeObjTracker>();
		
		while (playerMotor.isDuringReinitTutorial || playerMotor.isTutorial)
			yield return null;

		yield return null;
			
		guardMazeObjTracker.MObj.isReInitOnThisLevel = true;
		
		guardMazeObjTracker.MObj.DeInitObj(false);
		
		yield return null;

		guardMazeObjTracker.MObj.InitObj();
	}

	/// <summary>
	/// Runs the same wait and reinit sequence as ReinitMOB on the object found by FindTrick.
	/// </summary>
	IEnumerator ReinitRecognize()
	{
		while (playerMotor.isDuringReinitTutorial || playerMotor.isTutorial)
			yield return null;

		yield return null;

		recognizeMazeObj.isReInitOnThisLevel = true;
		
		recognizeMazeObj.DeInitObj(false);
		
		yield return null;
		
		recognizeMazeObj.InitObj();
	}
	
	/// <summary>
	/// Only the first call after activation acts, because isReady is cleared at once. A reparented
	/// step moves back up one level and returns to the saved position. A failed step then schedules
	/// reinit of the attached object, while a completed one drops the recognize link and clears the
	/// forced ability id on its activators.
	/// </summary>
	public void CancelGesture()
	{
		if (!isReady)
		{
			return;
		}
		
		isReady = false;
		// This must be captured before isMOB is cleared below.
		wasMOB = isMOB;

		if (isMOB || recognizeMazeObj != null)
		{
			isMOB = false;

			// set position
			transform.localPosition = new Vector3(0, 0, 0);
			transform.parent = transform.parent.parent;
			transform.position = _savedPosition;
			
			if (!isComplete)
			{
				// reinit MOB
				if (wasMOB)
					StartCoroutine(ReinitMOB());
				
				if (recognizeMazeObj != null)
					StartCoroutine(ReinitRecognize());
			}
			else
			{
				recognizeMazeObj = null;
				
				if (tutorialGestureType == TutorialGestureType.Recognize && _gestureList != null)
				{
					for (int i = 0; i < _gestureList.Count; i++)
					{
						CinematicScoreGestureActivator activator = _gestureList[i];
						if (activator != null)
							activator.TutorialForceAbilityId = 0;
					}
				}
			}
		}

		if (_gestureList != null)
			_gestureList.Clear();

		if (needSlowMotion)
			StartCoroutine(TimeScaleBack());

		if (tutorialGestureType == TutorialGestureType.Swipe)
			CheckHideArrow();
		
		if (isComplete)
		{
			_runModeScreen.ShowTrickText(LocalizationStorage.text("Tutorial.Good"), 2, 1, 0.5f);
		}
		else
		{
			_runModeScreen.ShowTrickText(LocalizationStorage.text("Tutorial.Bad"), 3, 1, 0.5f);
		}
	}

	/// <summary>
	/// Eases timeScale back to 1 with the same real-time easing as Update, snapping to 1 above 0.9
	/// and waiting unchanged while paused at 0. After a completed step on a pooled maze object, it
	/// waits for the tutorial and reinit phases to end, then clears the reinit flag and returns the
	/// object to the pool.
	/// </summary>
	private IEnumerator TimeScaleBack()
	{
		while (Time.timeScale < 1f)
		{
			if (Time.timeScale > 0f)
			{
				Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, 5f * Time.deltaTime / Time.timeScale);
				if (Time.timeScale > 0.9f)
					Time.timeScale = 1f;
			}

			yield return null;
		}

		if (isComplete)
		{
			MazeObjTracker mazeObjTracker = GetComponent<MazeObjTracker>();
			if (mazeObjTracker != null)
			{
				while (playerMotor.isTutorial || playerMotor.isDuringReinitTutorial)
				{
					yield return null;
				}

				mazeObjTracker.MObj.isReInitOnThisLevel = false;
				LevelResourcePool.HideItemPrefab(gameObject);
			}
		}
	}

	/// <summary>
	/// The second argument to ShowArrow is false only when the last initialized maze element's
	/// SettingId is 7.
	/// </summary>
	private void CheckShowArrow(float arrowDirection)
	{
		RunModeScreen runModeScreen = ScreenManager.Get.runModeScreen;
		if (runModeScreen == null)
			return;
		
		// check if maze id == 7
		runModeScreen.ShowArrow(arrowDirection, InitMaze.LastInitMaze.mazeElement.SettingId != 7);
	}

	private void CheckHideArrow()
	{
		RunModeScreen runModeScreen = ScreenManager.Get.runModeScreen;
		if (runModeScreen == null)
			return;
		
		runModeScreen.HideArrow();
	}
	
	/// <summary>
	/// ReadParams waits 1 frame, FindGuardAI 4 and FindTrick 5, so the swipe list is set first. A
	/// guard's Up or Down then overrides SwipeDirection, and the recognize search runs last.
	/// </summary>
	public void OnPoolActivate()
	{
		isReady = false;
		wasActivated = false;
		wasMOB = false;

		if (playerMotor == null)
			FindPlayer();

		if (!isMOB)
			StartCoroutine(FindGuardAI());

		StartCoroutine(ReadParams());
		StartCoroutine(FindTrick());
	}

	/// <summary>
	/// Detaches from a guard, or from the recognize object if still its child, and clears the
	/// forced ability id so those activators stop filtering abilities in CheckForFarEnemies.
	/// </summary>
	public void OnPoolDeactivate()
	{
		if (isMOB || (recognizeMazeObj != null && recognizeMazeObj.go != null && transform.parent == recognizeMazeObj.go.transform))
		{
			isMOB = false;
			recognizeMazeObj = null;
				
			transform.parent = transform.parent.parent;
			transform.position = _savedPosition;
		}
		
		if (tutorialGestureType == TutorialGestureType.Recognize && _gestureList != null)
		{
			for (int i = 0; i < _gestureList.Count; i++)
			{
				CinematicScoreGestureActivator activator = _gestureList[i];
				if (activator != null)
					activator.TutorialForceAbilityId = 0;
			}
		}
		
		if (_gestureList != null)
			_gestureList.Clear();
	}

	/// <summary>
	/// MObj.Value sets both AbilityId and the sequence: 5 gives Up then Left, 6 gives Up then
	/// Right, and any other value is cast to a single SwipeGesture.
	/// </summary>
	private IEnumerator ReadParams()
	{
		yield return null;

		MazeObjTracker mot = GetComponent<MazeObjTracker>();
		if (mot == null)
			yield break;

		AbilityId = (int)mot.MObj.Value;
		
		switch ((int)mot.MObj.Value)
		{
			case 5:
				SwipeDirectionList = new SwipeGesture[2];
				SwipeDirectionList[0] = SwipeGesture.Up;
				SwipeDirectionList[1] = SwipeGesture.Left;
				break;
			case 6:
				SwipeDirectionList = new SwipeGesture[2];
				SwipeDirectionList[0] = SwipeGesture.Up;
				SwipeDirectionList[1] = SwipeGesture.Right;
				break;
			default:
				SwipeDirectionList = new SwipeGesture[1];
				SwipeDirectionList[0] = (SwipeGesture)(int)mot.MObj.Value;
				break;
		}

		CurrentSwipeIndex = 0;
		SwipeDirection = SwipeDirectionList[0];
	}

	/// <summary>
	/// Recognize mode gets its result only through this setter, because UpdateRecognize is empty.
	/// </summary>
	public void SetCompleteForRecognize(bool iComplete)
	{
		isComplete = iComplete;
	}
	
	/// <summary>
	/// Resets to Swipe mode, then after five frames scans other objects in the same maze element
	/// that stand at exactly this x and z. For each one with CinematicScoreGestureActivator
	/// children, inactive ones included and retried up to 10 times, it switches to Recognize,
	/// forces AbilityId on the activators, links them back here, and reparents onto that object.
	/// </summary>
	private IEnumerator FindTrick()
	{
		tutorialGestureType = TutorialGestureType.Swipe;
		
		if (_gestureList != null)
			_gestureList.Clear();
		else
			_gestureList = new List<CinematicScoreGestureActivator>();
		
		yield return null;
		
		MazeObjTracker mot = GetComponent<MazeObjTracker>();
		if (mot == null)
			yield break;
		
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		
		_savedPosition = transform.position;

		List<MazeObj> mazeObjList = mot.MObj.ParentMazeElement.ObjList;
		for (int i = 0; i < mazeObjList.Count; i++)
		{
			MazeObj mazeObj = mazeObjList[i];
			if (mazeObj == mot.MObj)
				continue;
			
			if (mazeObj.go == null)
				continue;
			
			// Exact float equality on x and z; y is ignored.
			if (mazeObj.go.transform.position.x != transform.position.x || 
			    mazeObj.go.transform.position.z != transform.position.z)
				continue;

			CinematicScoreGestureActivator[] cinematicGestureActivator = mazeObj.go.GetComponentsInChildren<CinematicScoreGestureActivator>(true);
			int cnt = 0;
			
			while ((cinematicGestureActivator == null || cinematicGestureActivator.Length == 0) && cnt < 10)
			{
				cnt++;
				cinematicGestureActivator = mazeObj.go.GetComponentsInChildren<CinematicScoreGestureActivator>(true);
			}
			
			if (cinematicGestureActivator == null || cinematicGestureActivator.Length == 0)
				continue;

			tutorialGestureType = TutorialGestureType.Recognize;
			
			_gestureList.AddRange(cinematicGestureActivator);
			recognizeMazeObj = mazeObj;
			for (int j = 0; j < _gestureList.Count; j++)
			{
				CinematicScoreGestureActivator gestureActivator = _gestureList[j];
				gestureActivator.TutorialForceAbilityId = AbilityId;
				gestureActivator.tutorialGesture = this;
			}
			
			transform.parent = mazeObj.go.transform;
			if (mazeObj.go.GetComponent<GuardAI>() != null)
			{
				// Under a guard, this object is turned 180 degrees about y.
				transform.localEulerAngles = new Vector3(0, 180, 0);
			}

			// set dummy object
			if (transform.parent.name == "DummyObj")
			{
				transform.localPosition = new Vector3(-3.2f, 0, 0);
			}

			// set slow motion
			SlowMotionValue = 0.05f;
		}
	}
	
	/// <summary>
	/// After four frames, looks at the same spot for a living guard with enemyType 0, attaches to
	/// it facing 180 degrees, and expects Up when its attack type is 1, otherwise Down.
	/// </summary>
	private IEnumerator FindGuardAI()
	{
		_guardAi = null;
		
		yield return null;
		
		MazeObjTracker mot = GetComponent<MazeObjTracker>();
		if (mot == null)
			yield break;
		
		yield return null;
		yield return null;
		yield return null;
		
		_savedPosition = transform.position;

		List<MazeObj> mazeObjList = mot.MObj.ParentMazeElement.ObjList;
		for (int i = 0; i < mazeObjList.Count; i++)
		{
			MazeObj mazeObj = mazeObjList[i];
			if (mazeObj == mot.MObj)
				continue;
			
			if (mazeObj.go == null)
				continue;
			
			if (mazeObj.go.transform.position.x != transform.position.x || 
				mazeObj.go.transform.position.z != transform.position.z)
				continue;

			GuardAI guardAi = mazeObj.go.GetComponent<GuardAI>();
			if (guardAi == null)
				continue;

			if (guardAi.Life <= 0 || guardAi.enemyType != 0)
				continue;

			_guardAi = guardAi;

			transform.parent = _guardAi.transform;
			transform.localEulerAngles = new Vector3(0, 180, 0);
			
			if (_guardAi.GetAttackType() == 1)
				SwipeDirection = SwipeGesture.Up;
			else
				SwipeDirection = SwipeGesture.Down;
			
			isMOB = true;

			// set slow motion
			SlowMotionValue = 0.05f;
			
			yield return true;
		}
	}
}
