using player;
using UnityEngine;

/** Класс - Слушатель тачей и отправляем информацию PlayerMotor */
public class PlayerInput : MonoBehaviour
{
    // Применение свортов
    // Запрещено ко всем применениям, по сути просто очищает буфер
    public const int APPLY_NONE = 0;      
    // Влияет на PlayerController/PlayerMotor. Движение, прыжки, подкаты, удары в воздух (свободные), и т.п.
    public const int APPLY_MOVE = 1;       
    // Влияет на оружие уже более серьезно, можно удерживать в атаке 
    // и перерабатывать на мгновенный каст - этот режим будет работать в квестах
    public const int APPLY_ATTACK = 2;   
    // Режим работы с кинематшиными (КАТ сцены)
    public const int APPLY_CINEMATIC = 3;
    // Режим работы в квесте на лесную обезьянку из лука 
    // (квест когда Гард на пеньке). в этом режиме разрешенны действия для подката (ПерменныйРули = true), 
    // однако атака сперва из свайпа, проверить и обрабатывать тачи для этого типа применения
    public const int APPLY_DISTANCE_ATTACK = 4;
    public const int APPLY_CINEMATIC_GESTURE = 5;

    public static class ApplyState
    {
        public const int GamePlay = APPLY_MOVE;
        public const int Cinematic = APPLY_CINEMATIC;
    }

    public static class ModeType
    {
        public const int Default = APPLY_MOVE;
    }
    //максимальное время тапа - если клик дольше, то это свайп
    private const float MAX_TAP_TIME = 0.3f;
    //время прорисовок анимаций
    private const float ACCEPT_TAP_TIME = 0.15f;
    //время между кликами
    private const float TIME_BETWEEN_TOUCHES = 0.05f;
    //максимум тача - клавиша нажата
    private const float DEAD_ZONE = 0.75f;

    private PlayerMotor playerMotor;
    private PlayerAnimation playerAnimation;
    private float lastInterval; // Last interval end time
    private float frames; // Frames over current interval
    private float updateInterval = 0.5f; // How often should the number be updated
    private float fps;
    private float minFPS = -1;
    private float maxFPS = -1;
    private float acceleration;
    private float kFilteringFactor = 0.1f;
    private Vector2 startPos;
    public bool accelerometerSwitch;
    public static bool isCheckInputs; //управление свайпами и тачами
    private static bool isContinuesSwipe; //свайп
    public static bool isForcedContinuesSwipe;
    public static int ApplyMode;
    public static bool IsAttackPerformed;
    public float maxSwipeTime = 0.5f;
    
    public static float minSwipeDist;
    private float tapTime, tapAcceptTime;
    public static float updateTime;
    public static bool isNeedToApply;
    public static bool isOneFrameInputDisable;

	// временное хранение входных данных от игрока
	private float bufferSwipeX;
    private float bufferSwipeY;
    private int bufferTapCount;

    public EnemyKillType EKillType;
    public CinematicGestureActivator cinematicGestureActivator;
    private int tapCount;
    private bool wasTap;
    private Touch touch;
    private GuardAI guardAi;

    private static PlayerInput _instance;
    private float InputZoneRatio;

    private bool leftBtnPressed;
    private bool rightBtnPressed;
    private bool downBtnPressed;
    private bool upBtnPressed;
    private float horizontalValue;
    private float verticalValue;

    public static PlayerInput Get
    {
        get { return _instance; }
    }

    // Use this for initialization
    void Start()
    {
        _instance = this;
        playerMotor = GetComponent("PlayerMotor") as PlayerMotor;
        playerAnimation = GetComponent("PlayerAnimation") as PlayerAnimation;
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
        isCheckInputs = true;
        ApplyMode = APPLY_MOVE;

        // The minimum swipe distance scales with screen width: 6 px on a 1024 px wide screen, 12
        // px on 2048. A value already set on the static field is kept.
        if (minSwipeDist == 0)
            minSwipeDist = 6.0f*Screen.width/1024.0f;

        // выставляем зону
        InputZoneRatio = player.PlayerSettings.GetFloatParamByName(SETTING.DEFAULT_TOUCH_RATIO);
    }

    
    // Update is called once per frame
    void Update()
    {
        if (!isOneFrameInputDisable)
            checkInputs();
        else
        {
            // Skipping input for one frame also drops any tap still waiting to be accepted, so a
            // touch in progress cannot be counted once input returns.
            tapAcceptTime = 0f;
            isOneFrameInputDisable = false;
        }

        if (isNeedToApply)
            ApplyTouch(bufferSwipeX, bufferSwipeY, bufferTapCount);

        playerMotor.UpdateMotor();

        playerAnimation.UpdateAnimation();

        updateFPS();
    }

    private void ApplyMove(float swipeX, float swipeY, int iTapCount = 0)
    {
        if(iTapCount == 0)
        {
            if (Mathf.Abs(swipeX) > minSwipeDist || Mathf.Abs(swipeY) > minSwipeDist)
            {
                if (Mathf.Abs(swipeX) > Mathf.Abs(swipeY))
                {
                    if (swipeX > 0) //swipe right
                        //right
                        playerMotor.PlayerController.Strafe(1);
                    else
                        //left
                        playerMotor.PlayerController.Strafe(-1);
                }
                else
                {
                    if (swipeY > 0) //swipe up
                    {
						playerMotor.PlayerController.SwipeUp();			
                    }
                    else
                    {
						playerMotor.PlayerController.SwipeDown();			
                    }
                }
            }
        }
        // Если знаем что чел на крестовине, и жмем 1 раз - прыгнем с нее
        else if(iTapCount == 1)
        {
            if(playerMotor.showCrossBarJumpLabel)
                playerMotor.JumpFromCrossBar();
        }

    }


    private void ApplyAttack(float swipeX, float swipeY, int iTapCount = 0)
    {
        // не цель (мб обезьяна)
        if (playerMotor.TargetForAttack == null)
        {
            // тач - игнорируем, свайп по горизонтали обрабатываем как движение
            if(iTapCount != 0 || !(Mathf.Abs(swipeX) > Mathf.Abs(swipeY)))
                return;
        }

        // свайп - обрабатываем как движения а не атки
        if(iTapCount == 0 && Mathf.Abs(swipeX) > Mathf.Abs(swipeY))
        {
            if(swipeX > 0) //swipe right
                //right
                playerMotor.PlayerController.Strafe(1);
            else
                //left
                playerMotor.PlayerController.Strafe(-1);	
        }
        // свайп и движения уходят в атаку
        else if((iTapCount == 0 && (EKillType == EnemyKillType.Swipe || EKillType == EnemyKillType.SwipeAndTap)) ||
           (iTapCount > 0 && (EKillType == EnemyKillType.Tap || EKillType == EnemyKillType.SwipeAndTap)))
        {
            guardAi = playerMotor.TargetForAttack.GetComponent<GuardAI>();

            if (IsAttackPerformed) // дошли до кнопки атаки
                return;

            // The attack is latched for every current story quest except id 20, so in that quest
            // repeated attacks are not blocked by IsAttackPerformed.
            if(PlayerQuest.Instance != null && PlayerQuest.Instance.GetCurrentStoryQuest() != null && PlayerQuest.Instance.GetCurrentStoryQuest().id != 20)
                IsAttackPerformed = true;

            // если этот странный скрипт = 0 или 1 - начинаем атаку (все работаем со свайпами во все стороны), 
            // для остальных режимов проверка прыжка с крестовины
            if (guardAi == null || 
                (guardAi.GetAttackType() == 1 && swipeY > 0) ||
                (guardAi.GetAttackType() == 0 && swipeY < 0)||
                guardAi.GetAttackType() > 1)
            {
                    playerMotor.SwordAttack(swipeX, swipeY, iTapCount);
            }
            else
            {
                // свитч не может применить несколько направлений сразу
                if(swipeY > 0) //swipe up
                    playerMotor.PlayerController.SwipeUp();
                else
                    playerMotor.PlayerController.SwipeDown();
            }           
        }
    }

    //Додумывал квест по стрельбе с окна из лука
    private void ApplyDistanceAttack(float swipeX, float swipeY, int iTapCount = 0)
    {
        if(iTapCount > 0)
        {
            playerMotor.attackByCrossbow();
        }
    }
	
	// проверка тачей на нескучной
	// swipe == 0 - значит просто тачнули
    private void ApplyCinematic(float swipeX, float swipeY, int iTapCount = 0)
    {
        // ждем реакцию
	    if(!CinematicRound.isWaitForReaction)
		    return;

        CinematicRound.isReaction = true;       
    }

    private void ApplyCinematicGesture(float swipeX, float swipeY, int iTapCount = 0)
    {
        if (cinematicGestureActivator != null)
        {
            // The gesture activator gets first claim on the swipe, always with tap count 0. Only
            // when it returns false does the input fall back to normal movement with the real tap
            // count.
            if ( ! cinematicGestureActivator.ApllyMove(swipeX, swipeY, 0) )
            {
                ApplyMove(swipeX, swipeY, iTapCount);
            }
        }
        else
        {
            ApplyMove(swipeX, swipeY, iTapCount);
        }
    }
    
    //Обработка входа в зависимости от режима применения
    //Когда требуется - используем буфферия ввод
    public void ApplyTouch(float swipeX, float swipeY, int iTapCount = 0)
    {
		// The flag is cleared before dispatch, so input that is applied directly rather than
		// buffered also cancels any pending buffered input.
		isNeedToApply = false;
		
        switch (ApplyMode)
        {
            case APPLY_MOVE:
                ApplyMove(swipeX, swipeY, iTapCount);
                break;

            case APPLY_ATTACK:
                ApplyAttack(swipeX, swipeY, iTapCount);
                break;
			
			case APPLY_CINEMATIC:
                ApplyCinematic(swipeX, swipeY, iTapCount);
				break;
				
            case APPLY_DISTANCE_ATTACK:
			    // In distance attack mode a swipe still moves the player, and a tap fires the
			    // crossbow.
			    if(iTapCount == 0)
                    ApplyMove(swipeX, swipeY); 
				ApplyDistanceAttack(swipeX, swipeY, iTapCount);				
                break;

            case APPLY_CINEMATIC_GESTURE:
                ApplyCinematicGesture(swipeX, swipeY, iTapCount);
                break;
        }
    }
	
	//Буфферия тачей в соответствии с состояниями
    private void BufferTouch(float swipeX, float swipeY)
    {
		// Only the horizontal component is scaled by InputZoneRatio; the vertical one is buffered
		// as is. The tap count is captured at this moment, so callers that set tapCount around
		// this call, as the Enter key does, decide what the buffered input carries.
		bufferSwipeX = swipeX * InputZoneRatio;
		bufferSwipeY = swipeY;
		bufferTapCount = tapCount;
		// Buffered input is applied later in the same Update, after checkInputs. If several inputs
		// are buffered in one frame, only the last one survives.
		isNeedToApply = true;
    }

    private bool _isBeginTouch;
    void Tap(bool isForce)
    {
        // Stationary, Moved and Ended call Tap without force. They reset the start position only
        // when no touch is active yet, for example when a touch was already down while input
        // checking was off. Began always resets it.
        if (_isBeginTouch && !isForce)
            return;

        //всегда запоминаем координаты
        _isBeginTouch = true;
        startPos = touch.position;
        isContinuesSwipe = false;

        // tapTime opens a window of MAX_TAP_TIME (0.3 s) in which taps are counted; a new window,
        // with tapCount reset to 0, starts only once the previous one has run out, so quick
        // repeated taps add to one count.
        if (tapTime <= 0)
        {
            //фиксируем время исчезновения возможности сделать тап
            tapTime = MAX_TAP_TIME;
            tapCount = 0;
        }

        wasTap = true;
        tapAcceptTime = ACCEPT_TAP_TIME;
    }

    //чек тачей и свайпов
    private void checkInputs()
    {
        if (!isCheckInputs)
        {
            tapCount = 0;
            tapTime = 0;
            return;
        }

        // Если на экране есть хоть что-то - это без разделений на чувствительные к окну области, все в одном множестве
        if (Input.touchCount > 0)
        {
            //input is touches
            touch = Input.touches[0];

            switch (touch.phase)
            {
                //touch began
                case TouchPhase.Began:
                    Tap(true);
                    break;
                //touch stationary
                case TouchPhase.Stationary:
                    Tap(false);
                    break;
                //tocuh moved
                case TouchPhase.Moved:
                    Tap(false);

                    // After a swipe is buffered, isContinuesSwipe blocks further swipes from the
                    // same touch unless isForcedContinuesSwipe is set. In that case startPos moves
                    // to the current point, so each further stretch of minSwipeDist gives a new
                    // swipe.
                    if ((!isContinuesSwipe || isForcedContinuesSwipe)) //выполняем движение
                    {
                        var dX = touch.position.x - startPos.x;
                        var dY = touch.position.y - startPos.y;
                        // Once movement passes minSwipeDist, the touch stops counting as a tap:
                        // all tap timers and counts are cleared so that the release cannot add a
                        // tap.
                        if (Mathf.Abs(dX) > minSwipeDist || Mathf.Abs(dY) > minSwipeDist)
                        {
                            wasTap = false;
                            tapCount = 0;
                            tapTime = 0;
                            tapAcceptTime = 0;
                            BufferTouch(dX, dY);
                            startPos = touch.position;
                            isContinuesSwipe = true;
                        }
                    }
                    break;

                //tocuh ended
                case TouchPhase.Ended:
                    Tap(false);

                    if (wasTap)
                    {
                        // On release, a pending tap is given almost no accept time left, so the
                        // countdown below finishes it on this same frame and tapCount goes up
                        // without waiting for the full ACCEPT_TAP_TIME.
                        tapAcceptTime = 0.0001f;
                    }
                    _isBeginTouch = false;
                    break;
            }
        }
        else
        {
            _isBeginTouch = false;
        }
        
        //если коснулись экрана, уменьшаем время прорисовки анимаций
        if (wasTap && tapAcceptTime > 0)
        {
            tapAcceptTime -= Time.deltaTime;
            if (tapAcceptTime <= 0)
            {
                tapCount++;
                wasTap = false;
            }
        }

        //действует определенное время
        if (tapTime > 0)
        {
            tapTime -= Time.deltaTime;
            //если тап не произошел, то считаем, что этот был свайп
            if (tapTime <= 0 && tapCount > 0)
            {
                isContinuesSwipe = true;
                BufferTouch(1f, 1f);
                tapCount = 0;
            }
        }


        //control by the accelerometer
        if (accelerometerSwitch)
            acceleration = -Input.acceleration.y*kFilteringFactor + acceleration*(1.0F - kFilteringFactor);
        //control by the keyboard
        else
        {			
            if (Input.GetButtonDown("Left"))
            {
                //Делаем свайп
                BufferTouch(-minSwipeDist - 1f, 0f);					
            }
            if (Input.GetButtonDown("Right"))
            {
                //Делаем свайп
                BufferTouch(minSwipeDist + 1f, 0f);					
            }
        }

        //up buttom
        if (Input.GetButtonDown("Up"))
        {
            //Делаем свайп
            BufferTouch(0f, minSwipeDist + 1f);
        }
        // down buttom
        if (Input.GetButtonDown("Down"))
        {
            //Делаем свайп
            BufferTouch(0f, -minSwipeDist - 1f);					
        }
        //tap buttom
        if (Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            //тап по двум свайпам
            tapCount = 1;
		    BufferTouch(1f, 1f);
            tapCount = 0;
        }
        //buttoms on the screen
        //horisontal
        horizontalValue = Input.GetAxis("Horizontal");
        //vertical
        verticalValue = Input.GetAxis("Vertical");
        
		//свайп влево - нападение на врага слева или убегание
        if (horizontalValue < -0.75f && !leftBtnPressed)
        {
            leftBtnPressed = true;
            //Делаем свайп
            BufferTouch(-minSwipeDist - 1f, 0f);					
        }
        else if (horizontalValue > -0.75f) 
              leftBtnPressed = false;
		
		//свайп вправо - нападение на врага справа или убегание
        if (horizontalValue > DEAD_ZONE && !rightBtnPressed){
            rightBtnPressed = true;
            //Делаем свайп
            BufferTouch(minSwipeDist + 1f, 0f);					
	    } else if (horizontalValue < DEAD_ZONE){
                 rightBtnPressed = false;
	    }
        
		//свайп вниз - прыжок на нижний бар
        if (verticalValue < -0.75f && !downBtnPressed)
        {
            downBtnPressed = true;
            //Делаем свайп
            BufferTouch(0f, -minSwipeDist - 1f);					
        }
        else if(verticalValue >= -0.75f)
             downBtnPressed = false;
		
		//свайп вверх - прыжок на верхний бар
        if (verticalValue > DEAD_ZONE && !upBtnPressed)
        {
            upBtnPressed = true;
            //Делаем свайп
            BufferTouch(0f, minSwipeDist + 1f);					
        }
        else if (verticalValue <= DEAD_ZONE)
                  upBtnPressed = false;
    }

    //фпс
    void updateFPS()
    {
        // Update fps 
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        // FPS is averaged over windows of at least 0.5 s of real time. For example, 31 frames over
        // 0.52 s gives about 59.6. The value -1 marks min and max as not yet set.
        if (timeNow > lastInterval + updateInterval)
        {
            fps = frames / (timeNow - lastInterval);
            frames = 0;
            lastInterval = timeNow;

            if ((minFPS == -1) || (fps < minFPS))
                minFPS = fps;

            if ((maxFPS == -1) || (fps > maxFPS))
                maxFPS = fps;


        }
    }
}
