/*
 * Shows a floating "+N" heal text beside the player. start positions it and plays its animation;
 * FinishAnimation hides it again.
 */
using UnityEngine;
using evbenia;

public class RunHealingText : MonoBehaviour {
	public Animation HealingAnimation;
	public UIWidget	HealingText;
	public UIWidget	HeroPot;
	public UILabel HealLabel;

	private GameObject _player;
	
	private void Awake() {
		_player = PlayerMotor.Get;
		
		HealingText.gameObject.RSSetActive(true);
		HealingText.alpha = 0f;
	}

	public void start(int value) {
		if (_player == null) {
			_player = PlayerMotor.Get;
		}
		
		// The number is shown only when the player's score setting is on.
		HealLabel.alpha = (player.PlayerSettings.IsScoreOn? 1f : 0f);
		
		// The same offset beside the player as item drops, converted to screen coordinates with
		// the screen centre as origin.
		Vector3 charPositions = _player.transform.position + _player.transform.right*1.5f + _player.transform.up*0.5f;
		charPositions = CameraController.Get.camera.WorldToScreenPoint(charPositions);
		charPositions -= new Vector3(Screen.width*0.5f, Screen.height*0.5f, 0);
		
		HeroPot.transform.localPosition = new Vector3(charPositions.x, charPositions.y, 0);

		HealLabel.text = "+" + value.ToString();
		
		HealingText.alpha = 1f;
		ActiveAnimation.Play(HealingAnimation, "HealingTextAnim", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
	}
	
	public void FinishAnimation() {
		HealingText.alpha = 0;
	}
}
