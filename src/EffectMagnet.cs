/*
 * Keeps the effect facing the camera and, after a short delay, pulls its parent toward a point one
 * unit above the player until the parent is close enough or a hide timer runs out, then returns
 * the parent to the level pool.
 */
using UnityEngine;

public class EffectMagnet : MonoBehaviour
{
    public float MagnetSpeed = 12f;
    public float TimeToMagnet = 0.2f;
    public float TimeToHide = 1f;
    public float AffectRadius = 0.35f;

    private GameObject _camera;
    /// <summary>
    /// Static, so the player is looked up once and shared by every instance.
    /// </summary>
    private static GameObject player;
    private float _timeToMagnet;
    private float _timeToHide;

    void Start()
    {
        _camera = CameraController.Get.gameObject;
        _timeToMagnet = TimeToMagnet;
        _timeToHide = TimeToHide;
        if (player == null)
            player = PlayerMotor.Get;
    }

    void Update()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        transform.LookAt(_camera.transform.position);
        if (_timeToMagnet > 0)
        {
            _timeToMagnet -= Time.deltaTime;
        }
        else
        {
            Vector3 playerPosition = player.transform.position + new Vector3(0, 1, 0);
            Vector3 direct = (playerPosition - transform.parent.position).normalized;
            transform.parent.position += direct * Time.deltaTime * MagnetSpeed;

            _timeToHide -= Time.deltaTime;

            // The squared distance is compared directly, so the default 0.35 means a real distance
            // of about 0.59.
            if (Vector3.SqrMagnitude(transform.parent.position - playerPosition) <= AffectRadius ||
                _timeToHide <= 0)
            {
                LevelResourcePool.HideItemPrefab(transform.parent.gameObject);
            }
        }
    }

    /// <summary>
    /// Resets the timers so a pooled object restarts its delay on reuse.
    /// </summary>
    void OnPoolActivate()
    {
        _camera = CameraController.Get.gameObject;
        _timeToMagnet = TimeToMagnet;
        _timeToHide = TimeToHide;
        if (player == null)
            player = PlayerMotor.Get;
    }
}
