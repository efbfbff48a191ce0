/*
 * Shows or hides a fader widget, raising its panel to the next window depth on show so it covers
 * windows opened earlier. Both calls do nothing unless panel and fader are assigned.
 */
using UnityEngine;

public class GICenterFader : MonoBehaviour
{
    public UIWidget fader;
    public UIPanel panel;

    public void Show()
    {
        if (panel == null || fader == null)
        {
            return;
        }

        Debug.Log("GICenterFader|Show");
        panel.depth = WindowManager.Get.NextDepth;
        RSNGUITools.SetActive(fader.gameObject, true);
    }

    public void Hide()
    {
        if (panel == null || fader == null)
        {
            return;
        }

        Debug.Log("GICenterFader|Hide");
        RSNGUITools.SetActive(fader.gameObject, false);
    }
}
