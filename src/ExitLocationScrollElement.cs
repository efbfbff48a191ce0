/*
 * Holds the widgets of one reward slot in the exit-location scroll, which ExitLocationScrollPicker
 * fills in. Clicking the slot opens the info window that matches its PvP slot type for money,
 * honor or score rewards. Slots left at NONE, or set to any other type, do nothing when clicked.
 */
using UnityEngine;

public class ExitLocationScrollElement : MonoBehaviour
{
    public UIWidget element;
    public UITexture elementIcon;
    public UILabel elementLabel;
    public UISprite questIcon;
    public UISprite specialSprite;
    public UISprite specialIcon;
    public UILabel specialLabel;
	public UISprite ribbon;
	public UILabel ribbonLabel;
    public SlotPvPType typeSlot = SlotPvPType.NONE;

    private void OnClick()
    {
        switch (typeSlot)
        {
            case SlotPvPType.REWARD_HONOR:
                InfoWindow.Show(InfoWindowParameters.infoWindowsGetAuthorityPvP);
                break;
            case SlotPvPType.REWARD_SCORE:
                InfoWindow.Show(InfoWindowParameters.infoWindowsGetScorePvP);
                break;
            case SlotPvPType.REWARD_MONEY:
                InfoWindow.Show(InfoWindowParameters.infoWindowsGetMoneyPvP);
                break;
        }
    }
}
