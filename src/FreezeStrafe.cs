/*
 * On player entry, sets the motor's isStrafeEnable to the inverse of isFreeze; nothing here
 * restores it on exit.
 */
using UnityEngine;

public class FreezeStrafe : MonoBehaviour
{
    public bool isFreeze;

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            collider.gameObject.GetComponent<PlayerMotor>().isStrafeEnable = !isFreeze;
        }
    }
}
