/*
 * When the player enters the trigger, moves them onto a fixed lane and sets whether strafe input
 * is checked.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class SetLine : MonoBehaviour {
    
    public int Line;
    private PlayerMotor _playerMotor;

    public bool isFreezeStrafe;
    
    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.CompareTag("Player")) {
            _playerMotor = collider.gameObject.GetComponent<PlayerMotor>();

            int currentStrafePosition = (int) _playerMotor.CurrentStrafePosition;
            int delta = Line - currentStrafePosition;
            if (delta != 0)
                _playerMotor.PlayerController.Strafe(delta);
            PlayerInput.isCheckInputs = !isFreezeStrafe;
        }        
    }
}
