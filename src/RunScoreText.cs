/*
 * Shows a floating "+score" label at a screen point and hides it again when the clip fires
 * FinishAnimation.
 */
using UnityEngine;
using evbenia;

public class RunScoreText
    : MonoBehaviour
{
    public Animation scoreTextAnimation;
    public UIWidget scoreText;
    public UILabel scoreTextLabel;

    private void Awake()
    {
        scoreText.alpha = 0f;
        scoreTextLabel.alpha = 0f;
        RSNGUITools.SetActive(scoreText.gameObject, false);
    }

    /// <summary>
    /// position is in screen pixels, and subtracting half the screen size turns it into an offset
    /// from the centre. The label stays transparent when scores are switched off in settings, but
    /// the clip still plays.
    /// </summary>
    public void ShowScore(string score, Vector3 position, Color color)
    {
        scoreTextLabel.alpha = player.PlayerSettings.IsScoreOn ? 1f : 0f;
        scoreTextLabel.text = "+" + score;
        scoreTextLabel.color = color;

        // centered
        scoreText.transform.localPosition = new Vector3(position.x - (Screen.width * 0.5f), position.y - (Screen.height * 0.5f), 0);

        RSNGUITools.SetActive(scoreText.gameObject, true);
        scoreText.alpha = 1f;
        ActiveAnimation.Play(scoreTextAnimation, "ScoreTextAnim", AnimationOrTween.Direction.Forward,
            AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
    }

    //called via animation event
    public void FinishAnimation()
    {
        RSNGUITools.SetActive(scoreText.gameObject, false);
        scoreText.alpha = 0f;
    }
}
