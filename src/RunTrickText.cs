/*
 * Shows a trick caption in one of five colours, each a label with its own glow sprite. Every
 * ShowText* call hides all colours, reveals one and plays TrickTextAnim at the given speed. The
 * clip's FinishAnimation event hides everything again. Labels and glows stay active throughout and
 * are shown or hidden by alpha; only the trickText root is toggled.
 */
using UnityEngine;

public class RunTrickText : MonoBehaviour
{
    private const float NORMAL_FONT_SIZE = 150f;

    public Animation trickActiveAnimation;
    public UIWidget trickText;
    public UILabel redLabel;
    public UILabel greenLabel;
    public UILabel yellowLabel;
    public UILabel orangeLabel;
    public UILabel blueLabel;

    public UISprite redGlow;
    public UISprite greenGlow;
    public UISprite yellowGlow;
    public UISprite orangeGlow;
    public UISprite blueGlow;

    /// <summary>
    /// Each label and glow is enabled once and then hidden by alpha, so later calls switch colours
    /// without toggling objects.
    /// </summary>
    private void Awake()
    {
        RSNGUITools.SetActive(redLabel.gameObject, true);
        RSNGUITools.SetActive(redGlow.gameObject, true);

        RSNGUITools.SetActive(greenLabel.gameObject, true);
        RSNGUITools.SetActive(greenGlow.gameObject, true);

        RSNGUITools.SetActive(yellowLabel.gameObject, true);
        RSNGUITools.SetActive(yellowGlow.gameObject, true);

        RSNGUITools.SetActive(orangeLabel.gameObject, true);
        RSNGUITools.SetActive(orangeGlow.gameObject, true);

        RSNGUITools.SetActive(blueLabel.gameObject, true);
        RSNGUITools.SetActive(blueGlow.gameObject, true);

        OffAll();

        RSNGUITools.SetActive(trickText.gameObject, false);
    }

    public void ShowTextGreen(string text, float scale, float speed = 1)
    {
        // OffAll runs first so only the green pair shows, even if an earlier caption is still
        // animating; the other ShowText* methods follow the same pattern.
        OffAll();

        greenLabel.alpha = 1f;
        greenGlow.alpha = 1f;

        greenLabel.text = text;
        PlayAnim(speed);
    }

    public void ShowTextYellow(string text, float scale, float speed = 1)
    {
        OffAll();

        yellowLabel.alpha = 1f;
        yellowGlow.alpha = 1f;

        yellowLabel.text = text;
        PlayAnim(speed);
    }

    public void ShowTextOrange(string text, float scale, float speed = 1)
    {
        OffAll();

        orangeLabel.alpha = 1f;
        orangeGlow.alpha = 1f;

        orangeLabel.text = text;
        PlayAnim(speed);
    }

    public void ShowTextRed(string text, float scale = 1, float speed = 1)
    {
        OffAll();

        redLabel.alpha = 1f;
        redGlow.alpha = 1f;

        redLabel.text = text;
        PlayAnim(speed);
    }

    public void ShowTextBlue(string text, float scale, float speed = 1)
    {
        OffAll();

        blueLabel.alpha = 1f;
        blueGlow.alpha = 1f;

        blueLabel.text = text;
        PlayAnim(speed);
    }

    private void PlayAnim(float speed = 1f)
    {
        // The speed is written to every state of the Animation before playing. Each ShowText* call
        // passes it, defaulting to 1, so a slowed caption doesn't carry its speed over to the next
        // one.
        foreach (AnimationState state in trickActiveAnimation)
        {
            state.speed = speed;
        }
        RSNGUITools.SetActive(trickText.gameObject, true);
        ActiveAnimation.Play(trickActiveAnimation, "TrickTextAnim", AnimationOrTween.Direction.Forward,
            AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
    }

    //called via animation event
    public void FinishAnimation()
    {
        // Hides every colour by alpha as well as the root, so the next ShowText* call starts from
        // a blank state.
        OffAll();
        RSNGUITools.SetActive(trickText.gameObject, false);
    }

    private void OffAll()
    {
        greenLabel.alpha = 0f;
        greenGlow.alpha = 0f;

        yellowLabel.alpha = 0f;
        yellowGlow.alpha = 0f;

        orangeLabel.alpha = 0f;
        orangeGlow.alpha = 0f;

        redLabel.alpha = 0f;
        redGlow.alpha = 0f;

        blueLabel.alpha = 0f;
        blueGlow.alpha = 0f;
    }
}
