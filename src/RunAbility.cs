/*
 * Fills one gesture clip: the gesture texture goes to both the small and the big texture, and the
 * big one starts at 0.7 alpha until RunAbilities.ShowAbilities overrides it.
 */
using evbenia.network;
using UnityEngine;

public class RunAbility : MonoBehaviour
{
    public int abilityId;
    public UILabel abilityName;
    public UITexture abilitySprite;
    public UITexture abilitySpriteBig;
    public Animation animationGestureHelp;

    public void SetAbility(AbilityData abilityData)
    {
        abilitySprite.mainTexture = abilityData.Gesture.GetTexture();
        abilityName.text = abilityData.Title;
        abilitySpriteBig.mainTexture = abilitySprite.mainTexture;
        abilitySpriteBig.alpha = 0.7f;
    }
}
