/*
 * Runs the final gate sequence of a level once the player first enters this trigger. Entry
 * rescales the finish delay by the player's speed, cancels buffs, switches the camera to its
 * finish view, plays sounds and, if set, queues a landing cinematic. Update then counts down three
 * independent timers, opening the gate, enabling the effect and finishing the level, each once.
 * Finishing shows the level-load window on the player's own house, or else fires the run event and
 * shows the exit HUD, then halts the player and stops the portal sounds. Leaving the trigger
 * afterwards hides the player's floor renderers.
 */
using System.Collections;
using UnityEngine;

public class HallFinalGateOpen : MonoBehaviour
{
	public GameObject	Gate;						// the gate to open

	public GameObject	FX;							// fx on gate
	public float		OpenGateDelay;				// time before opening the gate
	public float		FXDelay;					// time before activating fx

	public float		FinishDelay;				// delay to finish level

	public CameraAnimations		CameraAnimation;

	/// <summary>
	/// One-shot flags, so each timed step in Update fires once; isTriggered also blocks repeat
	/// entries and gates Update and OnTriggerExit.
	/// </summary>
	private bool		isOpenGate	= false;
	private bool		isFX		= false;
	private bool		isFinish	= false;
	private bool		isTriggered	= false;

	private AudioPointer		_audioPointer;
	private CameraController 	_cameraController;
	private GameObject			_player;
	private PlayerMotor			_playerMotor;
	private PlayerEffectPoints	_playerEffectPoints;

	private AudioPointer		_audioGatePortalPointer;	
	
	public AudioPointer[] 		AudioGatePortalElectroPointer;	
	public bool 				NeedJumpOnExit = false;
	
	void Start()
	{
		_player		= PlayerMotor.Get;
		_playerMotor = _player.GetComponent<PlayerMotor>();
		_playerEffectPoints	= _player.GetComponent<PlayerEffectPoints>();

		_cameraController	= CameraController.Get;
		_audioPointer		= GetComponent<AudioPointer>();
		
		// The sibling is optional; if it is absent, the pointer stays null and the finish step
		// skips it.
		Transform _audioObj = transform.parent.FindChild("AudioGatePortal");
		if(_audioObj != null)
		{
			_audioGatePortalPointer = _audioObj.GetComponent<AudioPointer>();
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag != "Player" || isTriggered)
			return;

		isTriggered				= true;
		// Faster runs finish sooner: a delay of 3 at increment 2 becomes 1.5, and the clamp keeps
		// it between 1 and 2.5 seconds; a zero increment gives infinity, which clamps to 2.5.
		FinishDelay				/= Mathf.Abs(_playerMotor.getCurrentSpeedPercentageIncrement());
		FinishDelay				= Mathf.Clamp(FinishDelay,1f, 2.5f);
		
		PlayerBuffsContainer.get.CanceAllBuffs();

		CameraDummy.cameraDummyMode	= CameraDummyMode.Stop;
		_cameraController.playAnimation(CameraAnimation, 0.0f);
		_cameraController.CameraViewState	= ViewState.Finish;

		MissionsManager.instance.CheckMissionFindExit();
		
		// sound
		_audioPointer.Play("Open", -1);
		// The Close sound's configured delay is divided by the same increment.
		_audioPointer.Play("Close", _audioPointer.getDelayByName("Close")/_playerMotor.getCurrentSpeedPercentageIncrement());
		StartCoroutine(StopGameMusic());
		
		CheckNeedPlayerJump();
		
		if(PlayerMotor.GetMotor.PersecutorAI != null)
			PlayerMotor.GetMotor.PersecutorAI.StopPersecution();

	}
	
	void CheckNeedPlayerJump()
	{
		if(_player == null)
			return;
		
		if(!NeedJumpOnExit)
			return;
		
		StartCoroutine(PlayerCinematic());
	}
	
	private IEnumerator PlayerCinematic()
	{
		// first - wait when player's inAir = false
		CharacterController _characterController = _playerMotor.GetComponent<CharacterController>();
		// Polls every frame until the motor is not in the air and the controller is grounded.
		while(_playerMotor.inAir || !_characterController.isGrounded)
		{
			yield return null;
		}
		
		CinematicManager _cinematicManager = gameObject.GetComponent<CinematicManager>();
		
		_cinematicManager.StartCinematic(false);
	}
	
	void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.tag != "Player")
			return;
		
		if(!isTriggered)
			return;
		
		// hide floor
		PlayerFloor[] _playerFloors = collider.gameObject.GetComponentsInChildren<PlayerFloor>();
		// Disables every PlayerFloor renderer under the player, skipping those without a renderer.
		foreach(PlayerFloor _pf in _playerFloors)
		{
			if(_pf.renderer != null)
			{
				_pf.renderer.enabled = false;
			}
		}		
	}
	
	IEnumerator StopGameMusic()
	{
		yield return new WaitForSeconds(1f);
		AudioManager.CurrentSettingId = -1;
	}
	
	void Update ()
	{
		if(!isTriggered)
			return;
		
		if (!isOpenGate)
		{
			// Timers only run after entry, so each delay counts from that moment; the gate
			// animation plays at twice the speed increment.
			OpenGateDelay -= Time.deltaTime;
			if (OpenGateDelay <= 0.0f)
			{
				isOpenGate = true;
				if(Gate != null)
				{
					Animation _an = Gate.GetComponent<Animation>();
					foreach(AnimationState state in _an)
						state.speed = 2*_playerMotor.getCurrentSpeedPercentageIncrement();
					
					_an.Play();
				}
			}
		}	
		
		if (!isFX)
		{
			FXDelay -= Time.deltaTime;
			if (FXDelay <= 0.0f)
			{
				isFX = true;
				if(FX != null)
				{
					FX.SetActive(true);
				}
			}
		}		

		if (!isFinish)
		{
			FinishDelay -= Time.deltaTime;
			if (FinishDelay <= 0.0f)
			{
				if(player.PlayerLevelInfo.Get.IsRageActive)
				{
					_playerEffectPoints.RemoveRageAfter(false);
				}
				

				isFinish = true;

				int _questId	= MissionsManager.instance.GetCurrentQuestId();
				
				if(player.PlayerHouse.IsRunningOnSelfHouse())
				{
					LoadLevelWindow.ShowWindow(new LoadLevelWindowInfo{ questId = _questId });
				}
				else
				{
					long _timeRun	= (long)player.LevelState.Get.RunTime;
					int _locationId	= player.PlayerLevelInfo.Get.CurrentLocationId;
					int _FindExit	= MazeGenerator.MazeGen.GetLastLevelId;
					evbenia.EventManager.Get.FireEvent(evbenia.EngineEvent.RUN_STATE, new evbenia.EventData(_locationId));
					evbenia.EventManager.Get.CommitSyncEvents();
					ExitLocationHUD.Show(_questId, _locationId, _FindExit, _timeRun, false);	
				}
				
				// Halts the player by zeroing its target speed; each electro pointer in the array
				// must be non-null.
				_playerMotor.destinationSpeed = 0;
				
				if(_audioGatePortalPointer != null)
				{
					_audioGatePortalPointer.Stop();
				}

				if(AudioGatePortalElectroPointer != null && AudioGatePortalElectroPointer.Length>0)
				{
					for(int i = 0; i<AudioGatePortalElectroPointer.Length;i++)
					{
						AudioPointer _portal = AudioGatePortalElectroPointer[i];
						_portal.Stop();
					}
				}
			}
		}
	}
}
