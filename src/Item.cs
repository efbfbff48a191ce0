/*
 * Base pickup for run items: each frame it may face the camera, fly toward the player, or spiral
 * forward before switching to flight. It is collected once it comes inside a box around the
 * player. Movement is applied to the parent container, not to the item itself. Pooled instances
 * reset through OnPoolActivate, which reruns Start to fetch the player, motor and controller
 * again, and OnObjectActivate links the maze record. AffectPlayer plays a sound, fires the
 * configured event with the object name and hides the container; subclasses override it and call
 * it for this shared part.
 */
using evbenia;
using UnityEngine;

public class Item : MonoBehaviour
{
	public bool LookToPlayer;
	public bool AffectedByMagnet;
	
	public GameEvent ReciveEvent;
	
	public string SoundGet;
	public float Height;
	public float Speed;
	public float LerpSpeed;
	public float SpeedAcceleration;
	public float MinXZMagnetRadius;
	
	public bool isCheckPoint;
	
	// внутренние поля
	protected GameObject player;
	protected PlayerMotor _playerMotor;
	protected CharacterController characterController;
	protected Transform containerTransform;

	protected float currentSpeed;
	protected Vector3 moveVector;
	
	protected State _state;
	protected EffectsManager eManager;
	protected GameObject _camera;
	protected MazeObj _mazeObj;
	/// <summary>
	/// Makes base AffectPlayer run only once per activation; it is cleared in OnPoolActivate.
	/// </summary>
	private bool wasCollected = false;

	protected CheckForScoreItems checkForScoreItems;
	
	public float MoveDistance;
	public float MoveSpeed;
	public float MaxRadius;
	public float RadialSpped;
	
	protected Vector3 StartAngles = Vector3.zero;
	
	private float _angle;
	private float _movedDistance;
	private float _radius;
	private float _moveForwardTime;
	private Vector3 _circleCenter;

	private Vector3 direction ;
	private Vector3 destinationMoveVector ;
	private Vector3 moveDelta;
	private Vector3 circlePoint ;

	/// <summary>
	/// Shared by all items and taken from the first player seen, so the audio component is looked
	/// up only once.
	/// </summary>
	private static AudioPointer ap;

	private EventData _eventData = new EventData();

	void Awake()
	{
		eManager = EffectsManager.Get;
		_camera = CameraController.Get.gameObject;
	}

	// Use this for initialization
	void Start ()
	{
		if (StartAngles == Vector3.zero)
		{
			StartAngles = transform.eulerAngles;
		}
		transform.eulerAngles = StartAngles;
		
		// Restarts the turn-rate ramp used by magnet flight each time the item is reused.
		LerpSpeed = 0f;
		if (player == null)
		{
			player = PlayerMotor.Get;
		}
		containerTransform = gameObject.transform.parent.transform;
		
		checkForScoreItems = player.GetComponentInChildren<CheckForScoreItems>();
		_playerMotor = player.GetComponent<PlayerMotor>();
		characterController = player.GetComponent<CharacterController>();
		
		BoxCollider collider = GetComponent<BoxCollider>();
		
		if (collider != null)
		{
			// Collection is decided by the distance checks in UpdateItem, not by collider hits.
			Destroy(collider);
		}
	}
	
	/// <summary>
	/// Старт посыла объекта в сторону игрока с заранее заданной скоростью и направлением
	/// </summary>
	/// <param name="speed"> скорость</param>
	/// <param name="initDirection"> направление </param>
	public void startMagnet(float speed, Vector3 initDirection)
	{
		Speed = speed;
		// This is the starting velocity, which magnet flight then turns toward the player; passing
		// Vector3.zero makes the flight start from rest.
		moveVector = initDirection;
		_state = State.Move;
	}
	
	/// <summary>
	/// Старт посыла объекта головой вперёд по кругу и возврат к игроку
	/// </summary>
	/// <param name="startEngle"> Стартовый угол </param>
	public void StartMoveForward(float startEngle)
	{
		// Forward is the container's local right axis. The spiral's center starts at the container
		// and moves along that axis.
		moveVector = containerTransform.TransformDirection(Vector3.right);
		_circleCenter = containerTransform.position;
		_angle = startEngle;
		_movedDistance = 0f;
		_radius = 0f;
		_moveForwardTime = 0f;	
		_state = State.MoveForward;
	}

	protected virtual void AffectPlayer()
	{
		if (wasCollected)
		{
			return;
		}
			
		wasCollected = true;
			
		if (ap == null)
		{
			ap = player.GetComponent<AudioPointer>();
		}
		
		ap.Play(SoundGet, -1f);

		_eventData.Data = gameObject.name;
		EventManager.Get.FireEvent((EngineEvent)ReciveEvent, _eventData);
		EventManager.Get.CommitSyncEvents();
		
		FreeMazeObject();
		
		// The parent container is what gets hidden, because it holds the item and is what moves.
		LevelResourcePool.HideItemPrefab(gameObject.transform.parent.gameObject);
	}
	
	protected void FreeMazeObject()
	{
		if (_mazeObj != null)
		{
			// Called before hiding, so the maze record no longer points at a pooled object.
			_mazeObj.isReInitOnThisLevel = false;
			_mazeObj.go = null;
		}
	}

	protected virtual void OnPoolActivate()
	{
		_state = State.None;
		wasCollected = false;
		
		// Start is called again because pooled objects stay alive, and Unity runs Start only once.
		Start();
	}
	
	protected virtual void OnObjectActivate()
	{
		MazeObjTracker mazeObjTrack = transform.parent.GetComponent<MazeObjTracker>();
		if (mazeObjTrack != null)
		{
			_mazeObj = mazeObjTrack.MObj;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateItem();
	}

	protected virtual void UpdateItem()
	{
		if (player == null)
		{
			player = PlayerMotor.Get;
		}
		if (player == null)
		{
			return;
		}
		
		if (LookToPlayer)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			transform.LookAt(_camera.transform.position);
		}
		
		if ((_state == State.Move || _state == State.MoveAfterWait) && AffectedByMagnet)
		{
			// Старый режим
			currentSpeed = Mathf.Lerp(currentSpeed, Speed, 3f * Time.deltaTime);
			// Speed ramps toward Speed at a rate of 3 per second, and the target point is Height
			// above the player's origin.
			direction = player.transform.position - containerTransform.position;
			direction = new Vector3(direction.x, direction.y + Height, direction.z);
			destinationMoveVector = direction.normalized * currentSpeed;
			LerpSpeed += SpeedAcceleration * Time.deltaTime;
			// The blend factor is LerpSpeed squared times deltaTime, and LerpSpeed grows by
			// SpeedAcceleration each second. The longer the item flies, the more sharply its path
			// bends toward the player.
			moveVector = Vector3.Slerp(moveVector, destinationMoveVector, LerpSpeed * LerpSpeed * Time.deltaTime);
			containerTransform.position += moveVector * Time.deltaTime;
		}
		
		// Новый режим
		if (_state == State.MoveForward)
		{	
			float playerSpeed = Mathf.Abs(_playerMotor.destinationSpeed);
			// The center advances at the player's speed plus MoveSpeed, keeping pace with the
			// runner, while _movedDistance counts only MoveSpeed.
			moveDelta = moveVector * Time.deltaTime * (playerSpeed + MoveSpeed);
			_movedDistance += MoveSpeed * Time.deltaTime;
			
			// Example: MoveDistance 10 and MoveSpeed 5 give 1 s. The radius grows from 0 to
			// MaxRadius over the first second and shrinks back over the next, when _movedDistance
			// reaches 10.
			float halfMoveTime = MoveDistance / MoveSpeed / 2f;
			_moveForwardTime += Time.deltaTime;
			 
			_angle += RadialSpped * Time.deltaTime;
			
			// вычислем радиус			
			if (_moveForwardTime <= halfMoveTime)
			{
				_radius = Mathf.Lerp (0f, MaxRadius, _moveForwardTime / halfMoveTime);
			} 
			else
			{
				_radius = Mathf.Lerp (MaxRadius, 0f, (_moveForwardTime - halfMoveTime) / halfMoveTime);
			}
			
			// вычисляем центр и перемещаемся по кругу с этим центром
			_circleCenter += moveDelta;
			// The offset lies in the container's local Y-Z plane, so the item circles around the
			// line of travel.
			circlePoint = containerTransform.TransformDirection(new Vector3(0f, _radius * Mathf.Cos(_angle), _radius * Mathf.Sin(_angle)));
			containerTransform.position = _circleCenter + circlePoint ; 
			
			if (_movedDistance >= MoveDistance)
			{
				// GetSpeed is negated and scaled by 1.5, and the magnet speed is never below
				// checkForScoreItems.Speed.
				playerSpeed =  -_playerMotor.GetSpeed() * 1.5f;
				_angle = 0f;
				_movedDistance = 0f;
				_radius = 0f; 
				_moveForwardTime = 0f;
				startMagnet(Mathf.Max(checkForScoreItems.Speed, playerSpeed), Vector3.zero);
			}
		}
		
		float absX = Mathf.Abs(containerTransform.position.x - player.transform.position.x);
		float absZ = Mathf.Abs(containerTransform.position.z - player.transform.position.z);
		// The vertical gap is measured from the middle of the character controller's height.
		float absY = Mathf.Abs(containerTransform.position.y - (player.transform.position.y + characterController.height * 0.5f));
		float minRad = 0.8f;
		// если игрок является орлом, прихватываем на обработку и монетки, вне его досягаемости
		if (_playerMotor.ModelView == PlayerMotor.ModelViewType.Eagle || _playerMotor.isKillAllMode)
		{
			minRad *= 2;
		}
		// Facing is rounded to whole degrees. At 90 or 270 the Z reach is halved, otherwise the X
		// reach, which narrows the box across the player's facing.
		int playerRot = Mathf.RoundToInt(player.transform.eulerAngles.y);
		float groundMinXRad = 1;
		float groundMinZRad = 1;
		if (playerRot == 90 || playerRot == 270)
		{
			groundMinZRad = 0.5f;
		} 
		else
		{
			groundMinXRad = 0.5f;
		}
		// Example: MinXZMagnetRadius 2 while facing 90 collects at absX < 2 and absZ <= 1. Height
		// must be from 0.5 below the player's origin up to max(height, minRad) + 0.3 above it,
		// e.g. 2.3 for height 2.
		if (absX < MinXZMagnetRadius * groundMinXRad && absZ <= MinXZMagnetRadius * groundMinZRad)
		{
			if (containerTransform.position.y >= player.transform.position.y - 0.5f)
			{
				if (containerTransform.position.y <= player.transform.position.y + Mathf.Max(characterController.height, minRad) + 0.3f)
				{
					AffectPlayer();
				}
			}
		}
		
		// Items not yet moving start magnet flight inside a sphere of MagnetRadius, compared as
		// squares. Their speed is the larger of checkForScoreItems.Speed and three times the
		// negated player speed.
		if(_state == State.None && checkForScoreItems != null && (absX * absX  + absZ * absZ + absY * absY) < checkForScoreItems.MagnetRadius * checkForScoreItems.MagnetRadius)
		{
			float playerSpeed =  -_playerMotor.GetSpeed() * 3f;
			startMagnet(Mathf.Max(checkForScoreItems.Speed, playerSpeed), Vector3.zero);
		}
	}
}
