/*
 * Character platform for the 2D dialog window. Reset moves it off screen and aims its
 * TweenPosition at the platformCorrector's x, and Start adjusts that target for some mobile aspect
 * ratios. Awake keeps the name label's starting local position in characterNamePosition, which
 * Dialog2D uses as the base when moving the label.
 */
using UnityEngine;
using evbenia.plugins;

public class D2DPlatformCharacter : MonoBehaviour {
    public bool isLeft;
    public UISprite platformSprite;
    public UITexture characherTexture;
    public UILabel characterName;
    public UISprite characterNameBg;
    public TweenPosition platformTweener;
    public GameObject platformCorrector;

    [System.NonSerialized]
    public Vector3 characterNamePosition;

    void Awake()
    {
        characterNamePosition = characterName.transform.localPosition;
    }

    void Start()
    {
        SetAnimationPosition();
    }

    public void Reset(bool toRight = true) {
        // Starts beyond the screen edge. With a 1920-pixel screen and a 400-wide platform, x is
        // 960 + 400 + 700 = 2060, negated for the left side. Without a sprite the width counts as
        // 100.
        float platformWidth = (platformSprite == null) ? 100f : platformSprite.width;
        float x = (Screen.width * 0.5f) + platformWidth + 700.0f;
        x *= (toRight)?1.0f:-1.0f;
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        platformTweener.SetStartToCurrentValue();
        // SetAnimationPosition in Start also writes to, and whichever runs later sets the final
        // target.
        platformTweener.to = new Vector3(platformCorrector.transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
    }

    public void OnTweenFinished() {
        characherTexture.Update();
    }

    private void SetAnimationPosition() {
        float platformYDeviation = 0.0f;
        float platformXDeviation = 0.0f;
        float ratio = (float)Screen.width / (float)Screen.height;

        if (DeviceInfo.Get.IsMobile) {
            // Matches a ratio of exactly 1.25, such as 1280x1024, or one between 1.3 and 1.4, such
            // as 1024x768 at about 1.333.
            if (ratio == 1.25f || ratio > 1.3f && ratio < 1.4f) {
                platformYDeviation = 100.0f;
                platformXDeviation = 80.0f;
            }
        }

        // k mirrors the x shift: platformYDeviation moves the target x by +100 for the left
        // platform and by -100 for the right, while platformXDeviation raises y by 80.
        int k = isLeft ? 1 : -1;
        
        platformTweener.to = new Vector3(platformCorrector.transform.localPosition.x + (platformYDeviation*k),
                                        transform.localPosition.y + platformXDeviation, 
                                        transform.localPosition.z);
    }
}
