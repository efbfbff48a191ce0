/*
 * Slows the game and the player while the player is inside the trigger. On entry it ends any
 * active rage, saves the player's destination speed and sets it to the negative of
 * TargetPlayerSpeed. Update then eases Time.timeScale toward TargetTimeScale until the exit
 * restores the saved speed.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class SlowMotion : MonoBehaviour {
    public float TargetTimeScale = 1.0f;
    public float Speed = 1.0f;

    public float TargetPlayerSpeed = 8.1f;
    public float PlayerChangeSpeed = 1.0f;
    
    private float savedPlayerSpeed = 0.0f;
    private bool isTriggered = false;

    private bool isEnabled = false;
    private PlayerMotor pMotor;

    void Update() {
        if (isEnabled) {
            // Exponential approach: from 1 toward 0.2, with deltaTime 0.02 and Speed 5, the factor
            // is 0.1, giving 0.92. Time.deltaTime is scaled, so the approach slows as timeScale
            // falls.
            Time.timeScale = Mathf.Lerp(Time.timeScale, TargetTimeScale, Time.deltaTime*Speed);
        }
    }
    
    
    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.tag != "Player")
            return;

        if (isTriggered == false) {
            EagleBonus.RemoveEagleBones();
            bool isRageReset = false;
            if (player.PlayerLevelInfo.Get.IsRageActive) {
                GameObject playerMotorObject = PlayerMotor.Get;
                PlayerEffectPoints playerEffectPoints = playerMotorObject.GetComponent<PlayerEffectPoints>();
                playerEffectPoints.TurnOffRage(0.001f);
                isRageReset = true;
            }
            pMotor = collider.gameObject.GetComponent<PlayerMotor>();
            savedPlayerSpeed = pMotor.destinationSpeed;
            pMotor.destinationSpeed = -TargetPlayerSpeed;
            isTriggered = true;
            isEnabled = true;

            if (isRageReset) {
                // After a rage reset, currentSpeed is also set directly to the new destination
                // speed.
                pMotor.currentSpeed = pMotor.destinationSpeed;
            }            
        }        
    }
    
    void OnTriggerExit(Collider collider) {
        if (collider.gameObject.tag != "Player")
            return;        
        
        if (isTriggered == true) {
            isEnabled = false;
            isTriggered = false;
            pMotor.destinationSpeed = savedPlayerSpeed;
        }            
    }
    
}
