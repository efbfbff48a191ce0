/*
 * On player entry, freezes game time (timeScale 0) and opens the global map screen.
 */
using UnityEngine;

public class FinishPoint : MonoBehaviour
{
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            Time.timeScale = 0f;
            GlobalMapScreen.ShowScreen();
        }
    }
}
