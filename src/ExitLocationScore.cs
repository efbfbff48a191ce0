/*
 * Drives the exit-location score panel. UpdateScore reads the player's current score and star
 * thresholds, labels the arrows, and turns the score into a target fill fraction for the progress
 * bar. Setting Visible to true plays a sound and starts the animation, which relies on the target
 * and score that UpdateScore stored, so UpdateScore must run first. The fill coroutine waits one
 * second, then grows the bar while counting the shown score down; as the bar passes 0.33, 0.66 and
 * 1.0 it starts the chest's star animation and hides that arrow's stars. CompleteAnimation snaps
 * the bar to the target and shows the final text.
 */
using UnityEngine;

public class ExitLocationScore : MonoBehaviour
{
    public ExitLocationHUD exitLocationHUD;
    public ExitLocationChestAnimation exitLocationChestAnimation;
    public UISprite scoreProgressBarBg;
    public UISprite scoreProgressBar;
    public UILabel earnedScoreLabel;
    public ScoreArrow[] arrows;
    public Color earnedArrowLabel;
    public Color notEarnedArrowLabel;

    private bool _isVisible;
    /// <summary>
    /// Bar fill units per second, so at 1.0 a full bar takes one second.
    /// </summary>
    private float _fillSpeed = 1.0f;
    /// <summary>
    /// Fraction from 0 to 1 set by UpdateScore, with each earned star band 0.33 wide.
    /// </summary>
    private float _targetProgress;
    private float _animationTime;
    private float _animationScoreSpeed = 1.0f;
    /// <summary>
    /// Score shown during the animation; it starts at the current score and is decremented each
    /// frame.
    /// </summary>
    private int _animationScroreCount;
    private string _scoreLocalizationText;

    public bool Visible
    {
        get { return _isVisible; }
        set
        {
            _isVisible = value;
            RSNGUITools.SetActive(scoreProgressBarBg.gameObject, _isVisible);
            // Only showing starts the animation; hiding just deactivates the background object.
            if (value == true)
            {
                AudioManager.Play("InterfaceAudioExitLocationOpen");
                StartAnimation();
            }
        }
    }

    public void UpdateScore()
    {
        int score = player.PlayerLevelInfo.Get.currentScore;

        player.ResultScore scores = player.PlayerLevelInfo.Get.GetResultScore();

        // Arrow i stands for star i + 1, and only the arrow equal to the achieved star count gets
        // the earned color, so with two stars only the second arrow is highlighted.
        for (int i = 0; i < arrows.Length; i++)
        {
            if (i + 1 == scores.StarCount)
            {
                arrows[i].label.color = earnedArrowLabel;
            }
            else
            {
                arrows[i].label.color = notEarnedArrowLabel;
            }

            // Arrows past index 2 keep whatever text they had.
            switch (i)
            {
                case 0:
                    arrows[i].label.text = scores.Star1Score.ToString();
                    break;
                case 1:
                    arrows[i].label.text = scores.Star2Score.ToString();
                    break;
                case 2:
                    arrows[i].label.text = scores.Star3Score.ToString();
                    break;
            }
        }

        _scoreLocalizationText = LocalizationStorage.text("exit_location_window.score_label");
        _animationScroreCount = score;
        SetScoreText(_animationScroreCount);

        float progress = 0.0f;

        // Progress inside the current band is scaled to 0.33 and added to the bands already
        // filled; e.g. one star with thresholds 100 and 300 and score 200 gives 100 / 200 * 0.33 +
        // 0.33 = 0.495.
        switch (scores.StarCount)
        {
            case 0:
                // With no star, a score of 50 against a first threshold of 100 gives 0.165.
                progress += (score / (float)scores.Star1Score) * 0.33f;
                break;
            case 1:
                progress += (float)(score - scores.Star1Score) / (scores.Star2Score - scores.Star1Score) * 0.33f;
                progress += 0.33f;
                break;
            case 2:
                progress += (float)(score - scores.Star2Score) / (scores.Star3Score - scores.Star2Score) * 0.33f;
                progress += 0.66f;
                break;
            case 3:
                progress = 1;
                break;
        }

        // The bar is emptied here so the animation always fills from zero.
        scoreProgressBar.fillAmount = 0f;
        _targetProgress = progress;

        exitLocationChestAnimation.PrepareAnimation(scores.StarCount);
    }

    public bool isAnimationScoreStart;

    /// <summary>
    /// A target of zero or less, such as a score of 0 with no star, skips the coroutine and
    /// completes at once.
    /// </summary>
    public void StartAnimation()
    {
        if (_targetProgress > 0)
        {
            StartCoroutine(FillAnimation());
        }
        else
        {
            CompleteAnimation();
        }
    }

    /// <summary>
    /// Negative values leave the previous text in place.
    /// </summary>
    private void SetScoreText(int score)
    {
        if (score < 0)
        {
            return;
        }

        // The bracketed hex codes are NGUI color markup and [-] ends each color.
        earnedScoreLabel.text = string.Format("[ffa124]{0}[-] " + "[f3ce8e]{1}[-]", _scoreLocalizationText, score);
    }

    private System.Collections.IEnumerator FillAnimation()
    {
        isAnimationScoreStart = false;
        // Duration equals target over speed, e.g. a target of 0.495 at speed 1 lasts 0.495
        // seconds.
        _animationTime = (_targetProgress / _fillSpeed);
        // Score units removed per second so the count runs down over the same duration, e.g. 200 /
        // 0.495 ≈ 404 per second.
        _animationScoreSpeed = _animationScroreCount / _animationTime;

        bool firstHided = false;
        bool secondHided = false;
        bool thirdHided = false;

        yield return new WaitForSeconds(1);
        // Public flag that turns true once the one-second pause is over and filling begins.
        isAnimationScoreStart = true;
        while (_animationTime > 0.0f)
        {
            _animationTime -= Time.deltaTime;
            scoreProgressBar.fillAmount += _fillSpeed * Time.deltaTime;
            if (_animationTime <= 0.0f)
            {
                // The last frame can overshoot, so the bar is snapped to the exact target.
                scoreProgressBar.fillAmount = _targetProgress;
            }
            // The per-frame amount is truncated to an int, e.g. 404 * 0.016 ≈ 6.46 removes 6.
            _animationScroreCount -= (int)(_animationScoreSpeed * Time.deltaTime);

            SetScoreText(_animationScroreCount);

            // Thresholds match the 0.33 and 0.66 used for progress, so a bar filled to exactly one
            // star crosses the first trigger.
            if (scoreProgressBar.fillAmount >= 0.33f && firstHided == false)
            {
                firstHided = true;
                exitLocationChestAnimation.StartAnimForStarOnProgressBar(0);

                for (int i = 0; i < arrows[0].stars.Length; i++)
                {
                    RSNGUITools.SetActive(arrows[0].stars[i].gameObject, false);
                }
                
            }

            if (scoreProgressBar.fillAmount >= 0.66f && secondHided == false)
            {
                secondHided = true;
                exitLocationChestAnimation.StartAnimForStarOnProgressBar(1);
                for (int i = 0; i < arrows[1].stars.Length; i++)
                {
                    RSNGUITools.SetActive(arrows[1].stars[i].gameObject, false);
                }
            }

            // Reached only when the target is a full bar, which UpdateScore sets for three stars.
            if (scoreProgressBar.fillAmount >= 1.0f && thirdHided == false)
            {
                thirdHided = true;
                exitLocationChestAnimation.StartAnimForStarOnProgressBar(2);
                for (int i = 0; i < arrows[2].stars.Length; i++)
                {
                    RSNGUITools.SetActive(arrows[2].stars[i].gameObject, false);
                }
            }
            yield return null;
        }

        CompleteAnimation();
    }

    private void CompleteAnimation()
    {
        scoreProgressBar.fillAmount = _targetProgress;
        SetScoreText(0);
        
        // Only when less than one star band is filled does the score panel itself tell the HUD to
        // end the reward animation.
        if (_targetProgress < 0.33f)
        {
            exitLocationHUD.EndRewardAnimation();
        }

        earnedScoreLabel.text = string.Format("[ffa124]{0}", LocalizationStorage.text("exit_location_window.score_label_final_text"));
    }

    /// <summary>
    /// Serializable so each arrow's sprite, label and stars can be assigned in the Inspector.
    /// </summary>
    [System.Serializable]
    public class ScoreArrow
    {
        public UISprite arrow;
        public UILabel label;
        public UISprite[] stars;
    }
}
