/*
 * Shows the run's score label and a row of medals. Update checks the player's result only while
 * isScoreChanged is set, and at most once per second. It calls ShowMedals only when the star count
 * differs from the count last shown.
 */
using evbenia;
using System.Globalization;


public class RunScore
    : UnityEngine.MonoBehaviour
{
    public UILabel scoreTitle;
    public UILabel scoreValue;

    public UISprite[] MedalSprites;

    /// <summary>
    /// Counts down to the next medal check; it only runs down while the score-changed flag is set.
    /// </summary>
    private float _medalUpdateDelay;

    private int _lastMedalCount;

    private void Start()
    {
        scoreTitle.text = LocalizationStorage.text("run_screen.scores");

        _lastMedalCount = 0;
        _medalUpdateDelay = 1f;

        for (int i = 0; i < MedalSprites.Length; i++)
        {
            RSNGUITools.SetActive(MedalSprites[i].gameObject, true);
            MedalSprites[i].alpha = 0f;
        }

        ShowMedals(0);
    }

    public void UpdateScore(int score)
    {
        scoreValue.text = score.ToString();
    }

    /// <summary>
    /// Shows the first count medals and hides the rest. Each shown medal replays its clip, named
    /// Medal1, Medal2 and so on by position, so a rise from 1 to 2 medals replays Medal1 as well.
    /// </summary>
    private void ShowMedals(int count)
    {
        for (int i = 0; i < MedalSprites.Length; i++)
        {
            if (i < count)
            {
                // запуск анимашек шоуинга здесь

                // воспроизведём анимашку
                MedalSprites[i].alpha = 1f;
                UnityEngine.Animation anim = MedalSprites[i].gameObject.GetComponent<UnityEngine.Animation>();
                ActiveAnimation.Play(anim, "Medal" + (i + 1).ToString(CultureInfo.InvariantCulture),
                    AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing,
                    AnimationOrTween.DisableCondition.DoNotDisable);
            }
            else
            {
                // выключим что не нужно
                MedalSprites[i].alpha = 0f;
            }
        }
    }

    private void Update()
    {
        if (!player.PlayerLevelInfo.Get.isScoreChanged) return;

        _medalUpdateDelay -= UnityEngine.Time.deltaTime;
        if (_medalUpdateDelay <= 0f)
        {
            _medalUpdateDelay = 1f;

            player.ResultScore resultScore = player.PlayerLevelInfo.Get.GetResultScore();
            if (_lastMedalCount != resultScore.StarCount)
            {
                _lastMedalCount = resultScore.StarCount;
                ShowMedals(resultScore.StarCount);
            }
        }
    }
}
