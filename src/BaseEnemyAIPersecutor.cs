using Assets.FreeRun.Scripts.Player.States;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// класс описания событий (событием может быть сгенерированный например выстрел или бег в направлении) 
public class PersecutorEvent
{
	public PersecutorEventType Persecuter;  // тип событий
	public float	TimeEvent;	// время события
	public Vector3	Position;	// позиция (точка назначения ... карта проходима )
	public Vector3	Direction;  // направление взгляда
	public float	Strafe = 0.5f;  // боковой шаг влево вправо
};

public class BaseEnemyAIPersecutor : MonoBehaviour 
{
#region  Статические переменные для параметров преследователя
	public static string StandartName = "Guard3";
	public static float	StandartPersecutionTime 	= 30.0f;
	public static float	StandartTimeToNormal 		= 10.0f;
	public static float	StandartMaxDistance 		= 5.0f;
	public static int	StandartDamage 				= 20;
	public static float StandartAttackDistance 		= 2.0f;
	public static float StandartDeltaDistance 		= 2.9f;
#endregion
	
	// флаг что что преследователь включен
	public bool isEnabled = false;

	// Дистанции :
	public float PersecutorDistance;
	public float TargetPersecutorDistance;
	public float PersecutorDistanceSpeed;
	public float PersecutorDistanceAttack;
	public float PersecutorRollBackDistance;


	private float 	TimeToNormal;

	// Список событий у преследователя (драка, побег, в стену прицелился и.т.п)
	public List<PersecutorEvent> PersecutorEventList = new List<PersecutorEvent>();

	// позиция и направление развернутости где сейчас находится преследователь
	public Vector3 	CurrentTargetPosition;
    public Vector3 	CurrentTargetDirection;

    // локальные кешированные переменные (игрок, его мотор, АИ преследоваеля, анимация и моут)  преследоваетля
    private GameObject player;
	private PlayerMotor playerMotor;
	private BaseEnemyAI enemyAI;
	private BaseEnemyAnimation enemyAnimation;
	private BaseEnemyMotor enemyMotor;
	
	// задержка до след атаки
	private float attackDelayTime;

	// время жизни преследователя [-1 - бесконечно]	
	public float PersecutionTime = 30.0f;

	// Параметры видимости ...
	private bool	isCanIncreaseDistance;      // признак можно ли дистанцию от игрока увеличивать
	private MazeObjTracker			MObjTracker;    // отслеживатель видимости объекта (если контроллер камеры, то он изменится)
	private MeshRenderer[]			meshRendererList;   // список объектов по дельному
	private SkinnedMeshRenderer[]	skinnedMeshRendererList; // список объектов в suit или по частям

	private bool 	isMeshVisible;  // признак видимый ли мэш перса?
	
    // сматриваем оружие преследователя (как в левой так и правой руке)
	public static string MeleeRight = null;
	public static string MeleeLeft = null;
    private MeleeWeaponControl mwc;
	
	private bool	_hideForCinematic = false;	// флаг спрятать преследователя перед показом кинца (СG)
	private bool	_showAfterCinematic = false; //	флаг показать его после того как кинец проиграется (СG)

    // отслеживатель состояния камеры (положение относительно игрока)
    private CameraController cameraController;

    private float firstStart = 0;

    void Start()
	{
		// фактическиум инициализируем !! :
		MObjTracker = GetComponent< MazeObjTracker >();
		meshRendererList = GetComponentsInChildren<MeshRenderer>();
		skinnedMeshRendererList = GetComponentsInChildren<SkinnedMeshRenderer>();
		isMeshVisible = true;
		
		cameraController = CameraController.Get;
		
		// Starts allowed to show, but firstStart holds the mesh hidden for the first 0.1 s.
		_showAfterCinematic = true;

        firstStart = 0.1f;
	}

    //  подготовка оружия 
	private void PrepareWeapon()
    {
		// Weapon names come from the static fields, so each chaser started afterwards picks up the
		// same override. Slot 0 is the right hand and slot 1 the left hand.
		if (MeleeRight != null || MeleeLeft != null)
        {
			
			mwc = GetComponent<MeleeWeaponControl>();
            if (mwc != null && mwc.weaponStruct != null)
            {
				mwc.DontHideWeapon = true;
				// The chaser's weapons are shown only for display. Damage is dealt directly
				// through playerMotor.Damage.
				mwc.ZeroWeaponDamage = true;
				if (MeleeRight != null)
				{
					// правую меняем если есть инфо
					if (mwc.weaponStruct.Length > 0)
					{	
						if (mwc.weaponStruct[0] != null)
						{
							mwc.weaponStruct[0].WeaponName = MeleeRight;
						}	
					}
				}
				if (MeleeLeft != null)
				{
					// левую только если есть инфо
					if (mwc.weaponStruct.Length > 1)
					{
						if (mwc.weaponStruct[1] != null)
						{	
							mwc.weaponStruct[1].WeaponName = MeleeLeft;
						}
					}	
				}
				
                mwc.LoadWeapon();
            }
        }
    }
	
	// Остановка действий преследователя
	public void StopPersecution()
	{
		isEnabled = false;
		if (playerMotor != null)
		{
			// если он был у игрока, то его нужно удалить !
			playerMotor.Persecutor = null;
				
			// и обнулить АИ 
			playerMotor.PersecutorAI = null;
		}
		if (enemyAI != null)
		{
			// время жизни
			enemyAI.LifeTime = 0.001f;
			enemyAI.isIgnoreLifeTime = false;
		}
		if (enemyMotor != null)
		{
			// уничтожиться присудно 
			enemyMotor.State = 3;
		}	

        if (MObjTracker != null)
        {   // отслеживатель кеширования мэйза
            MObjTracker.MObj.isNeedInitAndDeinit = true;
		}
		
		// показать мэш
		SetMeshVisible(true);
	}
	
	// старт действий преследователя
	public void StartPersecution()
	{
		// получаем координаты игрока
		this.player = PlayerMotor.Get;
		if (this.player == null)
		{	// нечего тогда спроваждать ...
			Destroy(gameObject);
			return;
		}
		
        PrepareWeapon();

        GameObject levelGameObject = GameManager.Get.Level;
        transform.parent = levelGameObject.transform;
		
		// кешируем всякие ...
		playerMotor = player.GetComponent< PlayerMotor >();
		enemyAI = GetComponent< BaseEnemyAI >();
		enemyAnimation = GetComponent< BaseEnemyAnimation >();
		enemyMotor = GetComponent< BaseEnemyMotor >();
		
		// все отслеживатели видимости нужно выключить
		if (MObjTracker != null)
        {
            // Maze init and deinit are disabled while chasing, because the chaser moves with the
            // player. StopPersecution turns it back on.
            MObjTracker.MObj.isNeedInitAndDeinit = false;
        }
		
		// Параметры видимости ...
		// дистанция по умолчанию ...
		PersecutorRollBackDistance  = StandartMaxDistance;       // дистанция нормальная ...
		
		TargetPersecutorDistance 	= PersecutorRollBackDistance;               
		PersecutorDistance 			= PersecutorRollBackDistance;               
		
		PersecutorDistanceSpeed 	= StandartMaxDistance;
		PersecutorDistanceAttack	= StandartAttackDistance;   // дистанция атаки ...
		
		// время жизни ...
		PersecutionTime = StandartPersecutionTime;
		
		// находится преследователь всегда в атаке
		enemyAI.isCanAttack = false;
		enemyAI.isStopOnActivate = false;
		enemyAI.isIgnoreLifeTime = true;
		
		
		enemyAnimation.Run();
		
		// убираем damager ... подчищаем преследователя ... 
		Damage damager =  GetComponentInChildren<Damage>();
		if (damager != null)
		{
			Destroy(damager.gameObject);
		}
		
		// анимация бега
        CurrentTargetPosition = this.player.transform.position + this.player.transform.TransformDirection(new Vector3(PersecutorDistance, 0, 0));
        CurrentTargetDirection = this.player.transform.eulerAngles;
        // устанавливаем позицию и полоэение (начало бежать) ..
        transform.position = CurrentTargetPosition;
		transform.eulerAngles = CurrentTargetDirection;
		
		isEnabled = true;

        isCanIncreaseDistance = false;
    }
	
	// установка отображения (рэндэринга видимости ) тела преследователя 
	public void SetMeshVisible(bool iValue)
    {
        // Repeated calls with the same value do nothing, so the start sound plays only on a
        // hidden-to-shown change.
        if (iValue == isMeshVisible) {
            return;
        }

        isMeshVisible = iValue;
		
		if (meshRendererList != null)
        {	// это обычный мэш
			for (int i = 0; i < meshRendererList.Length; i++)
            {
				if (meshRendererList[i] == null)
                {
					continue;
				}
				meshRendererList[i].enabled = iValue;
			}
		}
		
		if (skinnedMeshRendererList != null)
        {	// это скин меш 
			for (int i = 0; i < skinnedMeshRendererList.Length; i++)
            {
				if (skinnedMeshRendererList[i] == null)
                {
					continue;
				}
				skinnedMeshRendererList[i].enabled = iValue;
			}
		}
		
		if (isMeshVisible)
		{
			// Звуковое сопровождение преследователя .. 
			StartCoroutine(playerMotor.PlayPersecutorStartSound());

			if (mwc != null)
            {
                mwc.ShowWeapon();
			}

		} else
        {
            if (mwc != null)
            {
                for (int i = 0; i < mwc.weaponStruct.Length; i++)
                {
                    // While hidden, each weapon is forced back to its holstered object so that no
                    // drawn weapon remains in view.
                    if (mwc.weaponStruct[i].HiddenWeapon != null)
                        mwc.weaponStruct[i].HiddenWeapon.SetActive(true);
                    if (mwc.weaponStruct[i].PreparedWeapon != null)
                        mwc.weaponStruct[i].PreparedWeapon.SetActive(false);
                }
            }
        }
    }

    // контроллер проверки подходящей дистанции до преследователя ...
    private void CheckDistance()
	{
		// The countdown runs only while the chaser is not pulling away. Once it expires, the
		// target resets to the standard distance and retreat is allowed again.
		if (TimeToNormal > 0 && TargetPersecutorDistance <= PersecutorDistance)
		{
			// преследователь стоит на месте [ убежал но встал вдруг ...] ...
			TimeToNormal-= Time.deltaTime;   // ждем по времени
			if (TimeToNormal <= 0)
			{
				TimeToNormal = 0;   // уже
				// можно увеличивать дистанцию
				isCanIncreaseDistance = true;
				// восстанавливаем дистанцию ...
				TargetPersecutorDistance = StandartMaxDistance;
			}
		}

		if (TargetPersecutorDistance != PersecutorDistance)
        {	// если цель не совпадает с текущим положением ... 
			
			// целевое положение больше нынешней дистанции ...
			if (TargetPersecutorDistance > PersecutorDistance) 
			{	// отдаляем преследователя от игрока 
				if (isCanIncreaseDistance)
				{	// можно отдалять
					PersecutorDistance+= Time.deltaTime * PersecutorDistanceSpeed;
					if (TargetPersecutorDistance < PersecutorDistance)
					{	// еще отдаляем пресл ???
						PersecutorDistance = TargetPersecutorDistance;
					}	
				}
			} else if (TargetPersecutorDistance < PersecutorDistance)
            {   // приближаем преследователя к игроку
				
				isCanIncreaseDistance = false;
				
				// от той позиции - сколько может сидеть в укрытии пресл баба ...
				TimeToNormal = StandartTimeToNormal;
				
				PersecutorDistance-= (Time.deltaTime * PersecutorDistanceSpeed);
				if (TargetPersecutorDistance > PersecutorDistance)
				{	// еще приближать пресл ???
					PersecutorDistance = TargetPersecutorDistance;
				}	
				
				
			}
			
			// Both the target and the current distance must be within attack range. The strike is
			// queued as an event so that it is replayed with the same delay as the moves.
			if (TargetPersecutorDistance <= PersecutorDistanceAttack && PersecutorDistance <= PersecutorDistanceAttack)
			{	// монстр в ране игрока !.. 
				// атакуем его !
				AddPersecutorEvent(PersecutorEventType.AttackWide, playerMotor.FloorPoint[0], transform.eulerAngles);

				// After striking, the target rolls back to full distance. The tiny TimeToNormal
				// lets the countdown expire on the next eligible frame.
				TargetPersecutorDistance = PersecutorRollBackDistance;
                TimeToNormal = 0.0001f;
                StartCoroutine(playerMotor.PlayPersecutorStartSound());
            }
        }

        if (_showAfterCinematic)
        {   // можно его как то отображать если кинца нет ...

            bool b = true;
            if (firstStart > 0)
            {
                firstStart -= Time.deltaTime;
                b = (firstStart <= 0);
            }

            // && binds tighter than ||, so the chaser hides either when it sits at full distance,
            // is visible, the camera is not side-on and the standard distance exceeds 3, or on its
            // own when the start delay is still running, the player is inactive or the tutorial
            // reinit is in progress.
            if (PersecutorDistance == StandartMaxDistance
                && isMeshVisible
				&& cameraController.CameraViewState != ViewState.Side
				&& StandartMaxDistance > 3f
                || (!b || !playerMotor.gameObject.activeSelf || playerMotor.isDuringReinitTutorial)
                )
            {   // убираем пресл ...
				SetMeshVisible(false);
				
				if (playerMotor.isDuringReinitTutorial)
				{	// во время тутоорильной реинкарнации 
					// это как реинкарнация ..
					visibleTimeot = 1.0f;
				}
							
            }
			else
				if (PersecutorDistance < StandartMaxDistance
					&& !isMeshVisible
					|| cameraController.CameraViewState == ViewState.Side
					|| StandartMaxDistance <= 3f
					)
				{	// показываем пресл ...
					if (visibleTimeot <= 0f)
					{
						SetMeshVisible(true);
					}
					else
					{
						visibleTimeot-= Time.deltaTime;
					}
				}

		} else
        {   // состояние ошибочное нужно принудительно поставить дистанцию ...
			// While shown after a cutscene is not allowed, the distance is pinned to the standard
			// value, so the chaser comes back from full range.
			PersecutorDistance = StandartMaxDistance;
		}
	}

    private IEnumerator ShowPersecutorAfterCinematicHide()
    {
        yield return new WaitForSeconds(2.0f);
        if (!_hideForCinematic)
        {
            _showAfterCinematic = true;
        }
    }

	void Update()
	{
		// не активный выходим
		if (!isEnabled)
		{
			return;
		}
		
		if (playerMotor == null)
		{	// под завязку ...
			StartPersecution();	
		}

		// A PersecutionTime of -1 or less never runs out. The timer does not count down while a
		// cutscene is playing.
		if (PersecutionTime > -1)
		{	// можно останавливать ???, если не весит ... -1
            if ((CutScenesPlayer.Get != null && !CutScenesPlayer.Get.IsPlay) || CutScenesPlayer.Get == null)
            {
                PersecutionTime -= Time.deltaTime;
                if (PersecutionTime <= 0)
                {
                    StopPersecution();
                    return;
                }
            }
		}
			
		if (enemyAI.Life <= 0)
		{	// мордуется мобик 
			StopPersecution();
			return;
		}
		
		// если идет кинца или игрока валят .. 
		if (PlayerMotor.isCinematic || playerMotor.PlayerController.StateProcessor is DamageWithFallPlayerStateProcessor || playerMotor.PlayerController.StateProcessor is PitfallStateProcessor2 || global::player.PlayerLevelInfo.Get.HitPoints == 0)
		{	// отключаем видимость преслуедователя
			SetMeshVisible(false);
			_hideForCinematic = true;  // заново будем прятать .. (после кинца)
			_showAfterCinematic = false;
			
			// и стоим без действий ..
			attackDelayTime = 2.0f;
			TimeToNormal = 0;
			isCanIncreaseDistance = true;
			TargetPersecutorDistance = StandartMaxDistance;

            return;
		} else
		{
			if (_hideForCinematic)
			{	// заново прыгать в кадр ....
				_hideForCinematic = false;
				// After the hiding condition ends, the chaser becomes visible and may attack again
				// only after 2 seconds, and only if it has not been hidden again by then.
				StartCoroutine(ShowPersecutorAfterCinematicHide());
			}
		}
		
		if (enemyAI.DamageTypeModificator.Length > 0)
        {   // ущерб ???
            enemyAI.DamageTypeModificator[0] = 0;
		}

		// Вычисляем задержку (сколько событие должно стоять "в очереди" на выполнение)
		float timeEvent = Mathf.Abs(PersecutorDistance / playerMotor.currentSpeed);

        bool _changeMind = false;	// был ли изменен контроль за монстром !!! 

		// обработка событий ...
		while (PersecutorEventList.Count > 0 && playerMotor.gameObject.activeSelf)
        {   // события есть ...
			PersecutorEvent e = PersecutorEventList[0];

			// An event fires only once it has aged by timeEvent, so the chaser replays the
			// player's moves late by the time it takes to cover PersecutorDistance at the player's
			// speed.
			if (e.TimeEvent + timeEvent <= Time.time)
            {	// пришло время выполнить событие !.. 
				// убираем событие из списка ...
				PersecutorEventList.RemoveAt(0);

				// выполняем событие ...
				switch (e.Persecuter) 
				{
				case PersecutorEventType.Run:
					// Only the first Run event drained in a frame sets the target position, while
					// every later one still updates the facing direction.
					if (!_changeMind)
					{
						// смотри в сторону
						_changeMind = true;
						CurrentTargetPosition = e.Position;
					}
					CurrentTargetDirection = e.Direction;
					break;
				case PersecutorEventType.Jump:
					break;
				case PersecutorEventType.SubRoll:
					enemyAnimation.SubRoll();
					break;
				case PersecutorEventType.Strafe:
					enemyAnimation.RunStrafe(e.Strafe);
					break;
				case PersecutorEventType.AttackWide:
                    enemyAnimation.AttackTop();
					break;
				}
			} else
            {
				// дальнешие события ...
				break;
			}
		}

		CheckDistance();

		// монстр должен находиться на той дистанции которую определил игрок ..
		transform.position = Vector3.Slerp(transform.position, CurrentTargetPosition, Time.deltaTime * 5.0f);
		// The height is snapped to the target, and only x and z are smoothed.
		transform.position = new Vector3(transform.position.x, CurrentTargetPosition.y, transform.position.z);

		transform.eulerAngles = CurrentTargetDirection;

		if (_showAfterCinematic)
        {	// только тогда разрешено атаковать выводить всякие звуки ...
            // Damage is applied when the animator's AttackEnabled curve reaches 1 and the 2-second
            // cooldown has elapsed.
            if (attackDelayTime <= 0 && enemyAnimation.animatorController.GetFloat("AttackEnabled") >= 1.0f)
            {	// если можно атаковать ...
				playerMotor.Damage(StandartDamage, PlayerMotor.DamageType.MOBTop, gameObject);
				
				attackDelayTime = 2.0f;
				isCanIncreaseDistance = true;
			
			} else
            {
				attackDelayTime-= Time.deltaTime;
			}
		}
	}



    private float visibleTimeot;
    private bool lastDuringReinitTutorial;

    private IEnumerator VisibleAfterTutorialResurrection()
    {
        yield return new WaitForSeconds(1.0f);
        
		SetMeshVisible(true);
		attackDelayTime = 3.0f;

    }

    public void AddPersecutorEvent(PersecutorEventType iPersecutorEventType, Vector3 iPosition, Vector3 iDirection, float iStrafe = 0.5f, float iTime = 0)
    {
        // No events are recorded while the game is paused, so that the replay delay is not skewed.
        if (Time.timeScale <= 0)
        {
            return;
        }

		PersecutorEvent e = new PersecutorEvent();
		e.Persecuter = iPersecutorEventType;
		// An iTime of 0 means "now", so an explicit time of exactly 0 cannot be passed.
		e.TimeEvent = iTime == 0? Time.time : iTime;
		e.Position = iPosition;
		e.Direction = iDirection;
		e.Strafe = iStrafe;
		
		PersecutorEventList.Add(e);
	}
	
}
