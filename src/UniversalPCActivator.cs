/*
 * Drives a timed sequence of object activations, an optional camera animation and an optional
 * screen shake once the player enters this trigger. Enter, which is skipped when the maze element
 * is marked EnterOnce, arms the countdowns. Update runs only while the base reports isTriggered
 * and ticks them down each frame. Each ActivateObject's delay is counted down in place, so
 * OnPoolActivate snapshots the original delays and OnPoolDeactivate restores them along with the
 * wasActivated flags, letting the pooled object replay.
 */
using UnityEngine;

[System.Serializable]
public class ActivateObject
{
    public GameObject GO;

    /// <summary>
    /// Decremented in place until it reaches zero; wasActivated then stops the object firing again
    /// until pool deactivation resets it.
    /// </summary>
    public float ActivateDelay;

    public bool wasActivated;
}

public class UniversalPCActivator : CommonCollider
{
    [SerializeField]
    public ActivateObject[] GameObjects;

    /// <summary>
    /// Delays captured on the first pool activation only and restored on every deactivation.
    /// </summary>
    private float[] _savedDelays;

    public CameraAnimations CameraAnimation;

    public bool UseCamera;

    public float BeginUseCameraTimeOffset;

    private float currentBeginUseCameraTimeOffset;

    private float currentUseCameraDuration;

    private CameraController cameraController;

    private bool isCameraCalcEnabled;

    public bool isScreenShakeEnabled;

    public float ShakeTimeOffset;

    private float currentShakeTimeOffset;

    public float ShakeRadius = 0.2f;

    public float ShakeFrequency = 20f;

    public float ShakeDuration;

    private MazeElement _mazeElement;

    private void Start()
    {
    }

    protected override void Enter()
    {
        // A null _mazeElement, meaning the parent has no tracker, always proceeds.
        if (_mazeElement == null || (_mazeElement != null && !_mazeElement.EnterOnce))
        {
            base.Enter();
            PlaySound();
            currentShakeTimeOffset = ShakeTimeOffset;
            if (UseCamera)
            {
                isCameraCalcEnabled = true;
                cameraController = CameraController.Get;
                currentBeginUseCameraTimeOffset = BeginUseCameraTimeOffset;
                // The camera phase lasts the animation length reported by the controller.
                currentUseCameraDuration = cameraController.GetAnimationLength(CameraAnimation);
            }
        }
    }

    /// <summary>
    /// Plays the camera animation and sets EnableAnimation to None until FinishUseCamera sets it
    /// back to Enable.
    /// </summary>
    private void StartUseCamera()
    {
        cameraController.playAnimation(CameraAnimation, 0f);
        cameraController.EnableAnimation = EnableAnimationState.None;
    }

    private void FinishUseCamera()
    {
        cameraController.EnableAnimation = EnableAnimationState.Enable;
        isCameraCalcEnabled = false;
    }

    private void OnDestroy()
    {
        // Restores the camera's animation mode if the object is destroyed mid-sequence.
        if (isCameraCalcEnabled)
        {
            FinishUseCamera();
        }
    }

    private void CameraUpdate()
    {
        // Two phases: first the start delay counts down, then the animation duration. For example,
        // with offset 0.5 and length 2, the animation starts after about 0.5 s and the camera is
        // handed back about 2 s later.
        if (isCameraCalcEnabled && currentUseCameraDuration > 0f)
        {
            if (currentBeginUseCameraTimeOffset > 0f)
            {
                currentBeginUseCameraTimeOffset -= Time.deltaTime;
                if (currentBeginUseCameraTimeOffset <= 0f)
                {
                    StartUseCamera();
                }
            }
            else
            {
                currentUseCameraDuration -= Time.deltaTime;
                if (currentUseCameraDuration <= 0f)
                {
                    FinishUseCamera();
                }
            }
        }
    }

    private void ScreenShakeUpdate()
    {
        // Fires once: the shake starts on the frame the offset drops below zero, after which the
        // >= 0 check stops further ticks. An offset of 0 shakes on the first triggered frame.
        if (isScreenShakeEnabled && currentShakeTimeOffset >= 0f)
        {
            currentShakeTimeOffset -= Time.deltaTime;
            if (currentShakeTimeOffset < 0f)
            {
                CameraController.StartShake(ShakeRadius, ShakeDuration, ShakeFrequency);
            }
        }
    }

    private void Update()
    {
        if (!isTriggered)
        {
            return;
        }
        CameraUpdate();
        ScreenShakeUpdate();
        for (int i = 0; i < GameObjects.Length; i++)
        {
            if (!GameObjects[i].wasActivated)
            {
                GameObjects[i].ActivateDelay -= Time.deltaTime;
                if (GameObjects[i].ActivateDelay <= 0f)
                {
                    GameObjects[i].wasActivated = true;
                    if (!GameObjects[i].GO.activeSelf)
                    {
                        GameObjects[i].GO.SetActive(true);
                    }
                    Animation[] components = GameObjects[i].GO.GetComponents<Animation>();
                    if (components != null)
                    {
                        for (int j = 0; j < components.Length; j++)
                        {
                            foreach (AnimationState item in components[j])
                            {
                                // Animation speed follows the motor's current speed increment.
                                item.speed = playerMotor.getCurrentSpeedPercentageIncrement();
                            }
                            components[j].Play();
                        }
                    }
                    ParticleSystem[] components2 = GameObjects[i].GO.GetComponents<ParticleSystem>();
                    if (components2 != null)
                    {
                        for (int k = 0; k < components2.Length; k++)
                        {
                            components2[k].Play();
                        }
                    }
                }
            }
        }
    }

    public override void OnPoolActivate()
    {
        base.OnPoolActivate();
        // The null check keeps later activations from overwriting the snapshot with
        // already-decremented delays.
        if (GameObjects != null && GameObjects.Length > 0 && _savedDelays == null)
        {
            _savedDelays = new float[GameObjects.Length];
            for (int i = 0; i < GameObjects.Length; i++)
            {
                _savedDelays[i] = GameObjects[i].ActivateDelay;
            }
        }
        MazeElementTracker component = base.transform.parent.GetComponent<MazeElementTracker>();
        if (component != null)
        {
            _mazeElement = component.MElement;
        }
    }

    public override void OnPoolDeactivate()
    {
        base.OnPoolDeactivate();
        for (int i = 0; i < GameObjects.Length; i++)
        {
            GameObjects[i].wasActivated = false;
            GameObjects[i].ActivateDelay = _savedDelays[i];
        }
    }
}
