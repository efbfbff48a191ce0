/*
 * Copies the icons a collection bottom panel currently shows into the textures of a charge
 * animation, then starts that animation. Play is the entry point: it calls Prepare first so that
 * every animated copy shows the panel's present item, requisite and final-item icons before the
 * clip starts. It then picks a clip by device type. The panel's slot arrays are read at fixed
 * indexes, so they need at least five item slots and four requisite slots.
 */
using UnityEngine;
using evbenia.plugins;

public class ChargeAnimator : MonoBehaviour
{
    public Animation        chargeAnimation;
    public CollectionBottomPanel bottomPanel;

    public UITexture        item1Texture;
    public UITexture        item2Texture;
    public UITexture        item3Texture;
    public UITexture        item4Texture;
    public UITexture        item5Texture;

    public UITexture        req1Texture;
    public UITexture        req2Texture;
    public UITexture        req3Texture;
    public UITexture        req4Texture;

    public UITexture        finalItemTexture;


    public void Play()
    {
        Prepare();

        // Mobile devices get their own clip, so both clip names must exist on chargeAnimation.
        string animaitonName = DeviceInfo.Get.IsMobile ? "ChargeAnimationMobile" : "ChargeAnimation";
        // Plays forward without enabling the target at the start or disabling it at the end, so
        // the animated object's active state is left as it is.
        ActiveAnimation.Play(chargeAnimation, animaitonName, AnimationOrTween.Direction.Forward,
            AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable, false);
    }

    /// <summary>
    /// Each target takes whatever texture the matching panel slot shows at call time, so later icon
    /// changes on the panel are not picked up until Prepare runs again.
    /// </summary>
    private void Prepare()
    {
        item1Texture.mainTexture = bottomPanel.itemSlots[0].itemIconTexture.mainTexture;
        item2Texture.mainTexture = bottomPanel.itemSlots[1].itemIconTexture.mainTexture;
        item3Texture.mainTexture = bottomPanel.itemSlots[2].itemIconTexture.mainTexture;
        item4Texture.mainTexture = bottomPanel.itemSlots[3].itemIconTexture.mainTexture;

        item5Texture.mainTexture = bottomPanel.itemSlots[4].itemIconTexture.mainTexture;

        req1Texture.mainTexture = bottomPanel.requisitSlots[0].itemIconTexture.mainTexture;
        req2Texture.mainTexture = bottomPanel.requisitSlots[1].itemIconTexture.mainTexture;
        req3Texture.mainTexture = bottomPanel.requisitSlots[2].itemIconTexture.mainTexture;
        req4Texture.mainTexture = bottomPanel.requisitSlots[3].itemIconTexture.mainTexture;

        finalItemTexture.mainTexture = bottomPanel.finalItem.itemIconTexture.mainTexture;
    }
}
