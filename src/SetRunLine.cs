/*
 * Forces the player onto a lane at reduced speed while inside the trigger. On exit it restores the
 * speed and starts the parent's cinematic.
 */
using UnityEngine;

public class SetRunLine : MonoBehaviour {
    
    public int Line;
    private float _savedDestinationSpeed;
    private PlayerMotor _playerMotor;
    
    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.CompareTag("Player")) {
            _playerMotor = collider.gameObject.GetComponent<PlayerMotor>();

            int currentStrafePosition = (int) _playerMotor.CurrentStrafePosition;
            int delta = Line - currentStrafePosition;
            // Saved before the delta check, so the exit always restores a value, even when no
            // strafe was needed.
            _savedDestinationSpeed = _playerMotor.destinationSpeed;
            if (delta == 0)
                return;
            _playerMotor.PlayerController.Strafe(delta);
            _playerMotor.isStrafeEnable = false;
            _playerMotor.destinationSpeed = -4;
        }
    }
    
    void OnTriggerExit(Collider collider) {
        if (collider.gameObject.CompareTag("Player")) {
            _playerMotor.destinationSpeed = _savedDestinationSpeed;
            // Exit starts the cinematic only if the parent has a CinematicManager.
            CinematicManager cinematicManager = transform.parent.GetComponent<CinematicManager>();
            if (cinematicManager != null)
                cinematicManager.StartCinematic(false);
        }        
    }
}
