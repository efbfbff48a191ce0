/*
 * Shows Effect and saves the player's checkpoint through PlayerMotor when the player enters, and
 * hides Effect on exit. It also hides Effect on pool activation, so a reused checkpoint starts
 * with it off.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public GameObject Effect;

    private void OnTriggerEnter(Collider collider)
    {
        GameObject gameObject = collider.gameObject;
        if (gameObject.tag == "Player")
        {
            Effect.SetActive(true);
            gameObject.GetComponent<PlayerMotor>().saveCheckpoint();
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            Effect.SetActive(false);
        }
    }

    public void OnPoolActivate()
    {
        Effect.SetActive(false);
    }
}
