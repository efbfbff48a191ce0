/*
 * Pops a damage number beside the player. Awake caches the player, sets the absorb icon and leaves
 * every widget active at alpha 0. start places the text at a screen point projected from near the
 * player, fills the labels and plays the animation. FinishAnimation fades everything back to 0.
 */
using UnityEngine;

public class RunDamageText : MonoBehaviour
{
	public Animation DamageAnimation;
	public UIWidget DamageText;
	public UILabel DamageLabel;
	public UILabel AbsorbLabel;
	public UITexture AbsorbIcon;

	private GameObject _player;
	
	void Awake()
    {
		_player = PlayerMotor.Get;
		AbsorbIcon.mainTexture = QuestIconStorage.Get.getGeneralIcon(QuestIconStorage.ABSORB_DAMAGE).GetTexture();
		
		RSNGUITools.SetActive(DamageText.gameObject, true);
		RSNGUITools.SetActive(DamageLabel.gameObject, true);
		RSNGUITools.SetActive(AbsorbLabel.gameObject, true);
		RSNGUITools.SetActive(AbsorbIcon.gameObject, true);
		
        DamageText.alpha = 0f;
        DamageLabel.alpha = 0f;
		AbsorbLabel.alpha = 0f;
		AbsorbIcon.alpha = 0f;
	}
	
    public void start(int value, int absorb = 0)
	{
        if (_player == null)_player = PlayerMotor.Get;

        DamageLabel.alpha = player.PlayerSettings.IsScoreOn ? 1f : 0f;

		// The point is 1.5 units right of and 0.5 up from the player. Its screen position is
		// shifted so the screen centre becomes the origin, and y is clamped to the bottom edge:
		// with a height of 1080, a shifted y of -600 becomes -540.
		Vector3 tempPosition = _player.transform.position + _player.transform.right * 1.5f + _player.transform.up * 0.5f;
		tempPosition = CameraController.Get.camera.WorldToScreenPoint(tempPosition);
		tempPosition -= new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
		float y = tempPosition.y < - Screen.height * 0.5f ? -Screen.height * 0.5f : tempPosition.y;
		DamageText.transform.localPosition = new Vector3(tempPosition.x, y ,0f);
		// The value is shown negated, so 25 displays as -25.
		DamageLabel.text = (-value).ToString();
				
		// Absorb widgets are raised only for a positive absorb with the score on. Otherwise they
		// keep their current alpha, which FinishAnimation resets to 0.
		if(absorb > 0 && player.PlayerSettings.IsScoreOn)
		{
			AbsorbLabel.alpha = player.PlayerSettings.IsScoreOn ? 1f : 0f;
			AbsorbIcon.alpha = player.PlayerSettings.IsScoreOn ? 1f : 0f;
			AbsorbLabel.text = absorb.ToString();
		}
		
        DamageText.alpha = 1f;
        ActiveAnimation.Play(DamageAnimation, "DamageTextAnim", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);				
	}
	
	public void FinishAnimation()
	{
        DamageText.alpha = 0f;
		DamageLabel.alpha = 0f;
		AbsorbLabel.alpha = 0f;
		AbsorbIcon.alpha = 0f;
	}
}
