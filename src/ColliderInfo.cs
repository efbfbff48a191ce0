/*
 * Turns the player motor's isStrafeColliderEnable off on entry when isBlockStrafe is set, and back
 * on at exit.
 */
using UnityEngine;

public class ColliderInfo : MonoBehaviour
{
    public bool isBlockStrafe;

    /// <summary>
    /// Blocks repeated enter handling until the player exits or the object is reactivated from the
    /// pool.
    /// </summary>
    private bool isTriggered;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player" && !isTriggered)
        {
            isTriggered = true;
            collider.gameObject.GetComponent<PlayerMotor>().isStrafeColliderEnable = !isBlockStrafe;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            isTriggered = false;
            collider.gameObject.GetComponent<PlayerMotor>().isStrafeColliderEnable = true;
        }
    }

    public virtual void OnPoolActivate()
    {
        isTriggered = false;
    }
}
