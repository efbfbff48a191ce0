/*
 * Shows a single arrow sprite. Start activates it at zero alpha, ShowArrow turns it to the given
 * angle about z and picks blue or red, and HideArrow fades it out.
 */
using UnityEngine;

public class RunArrow : MonoBehaviour
{
    public UISprite ArrowSprite;

    void Start()
    {
        RSNGUITools.SetActive(ArrowSprite.gameObject, true);
        ArrowSprite.alpha = 0f;
    }

    public void ShowArrow(float angle, bool isBlueArrow)
    {
        ArrowSprite.gameObject.transform.eulerAngles = new Vector3(0f, 0f, angle);
        ArrowSprite.spriteName = isBlueArrow ? "arrow_blue" : "arrow_red";
        ArrowSprite.alpha = 1f;
    }

    public void HideArrow()
    {
        ArrowSprite.alpha = 0f;
    }
}
