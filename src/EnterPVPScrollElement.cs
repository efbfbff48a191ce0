/*
 * Drives one cell in the need or reward list of the PvP entry window. The window instantiates the
 * cell from a prefab, sets `type` and `typeSlot`, then calls `SetNeedContent` or
 * `SetRewardContent`; each call shows either the "good" slot widgets or the "wrong" slot widgets.
 * A need that is short reveals a button; its click asks the player location for a target id and
 * hands that id to the window's `GoToNeedLocation`. A click on the cell itself opens an info
 * window picked by `typeSlot`.
 */
using System;
using UnityEngine;
using player;

public class EnterPVPScrollElement : MonoBehaviour
{
	public enum Type
	{
		NEED,
		REWARD
	}
	
	public EnterPVPScrollElement.Type type;
	public UIWidget slotGood;
    public UITexture elementGood;
    public UILabel elementGoodLabel;
    public UIWidget slotWrong;
    public UITexture elementWrong;
    public UILabel elementWrongLabel;
	public UIButton button;
    public UILabel buttonLabel;
    public UISprite plateWrong;
    public UILabel plateWrongLabel;
    public UIWidget specialItemContainer;
    public UISprite specialItemSprite;
    public UILabel specialItemLabel;
    /// <summary>
    /// Stays NONE unless the window assigns it; `OnClick` shows nothing for NONE or for any value
    /// its switch does not list.
    /// </summary>
    public SlotPvPType typeSlot = SlotPvPType.NONE;


    /// <summary>
    /// Always uses the good slot with the special-item container; the button and the wrong plate
    /// keep whatever state the prefab gives them.
    /// </summary>
    public void SetRewardContent(string labelText, string spriteName)
    {
		RSNGUITools.SetActive(slotGood.gameObject, true);
		RSNGUITools.SetActive(slotWrong.gameObject, false);
        RSNGUITools.SetActive(specialItemContainer.gameObject, true);
        specialItemSprite.spriteName = spriteName;
        specialItemLabel.text = labelText;
    }

    public void SetNeedContent(int have, int need, Texture2D texture)
    {
        // Equal counts count as enough, so have 5 and need 5 takes the good branch and hides the
        // find button.
        bool isNeedEnough = have >= need;

        RSNGUITools.SetActive(slotGood.gameObject, isNeedEnough);
        RSNGUITools.SetActive(elementGood.gameObject, isNeedEnough);
        RSNGUITools.SetActive(elementGoodLabel.gameObject, isNeedEnough);

        RSNGUITools.SetActive(slotWrong.gameObject, !isNeedEnough);
		
		RSNGUITools.SetActive(button.gameObject, !isNeedEnough);
        RSNGUITools.SetActive(plateWrong.gameObject, !isNeedEnough);

        // The text puts need first and have second, so need 3 and have 1 reads "3/1".
        string needValue = string.Format("{0}/{1}", need.ToString(), have.ToString());
        if(isNeedEnough)
        {
            elementGood.mainTexture = texture;
            elementGoodLabel.text = needValue;
        }
        else
        {
            elementWrong.mainTexture = texture;
            elementWrongLabel.text = needValue;
            buttonLabel.text = LocalizationStorage.text("enter_location_window.move");
            plateWrongLabel.text = LocalizationStorage.text("enter_location_window.shortage");
        }
    }

    public void OnFindButtonClick()
    {
        ProcessClickSearchLocation();
    }

    private void ProcessClickSearchLocation()
    {
        // When the returned id is -1, `GoToNeedLocation` does not move but still hides all
        // windows.
        int targetLocationId = player.PlayerLocation.instance.GetLocationIdWithContract(player.PlayerLocation.SearchCondition.None);
        EnterPVPWindow.Get.GoToNeedLocation(targetLocationId);   
    }
   

    /// <summary>
    /// NGUI calls this by its message name when the cell is clicked, so it needs no caller in code.
    /// </summary>
    private void OnClick()
    {
        switch(typeSlot)
        {
            case SlotPvPType.NEED_STAR:
                InfoWindow.Show(InfoWindowParameters.infoWindowsStarPvP);
                break;
            case SlotPvPType.REWARD_HONOR:
                InfoWindow.Show(InfoWindowParameters.infoWindowsGetScorePvP);
                break;
            case SlotPvPType.REWARD_SCORE:
                InfoWindow.Show(InfoWindowParameters.infoWindowsGetAuthorityPvP);
                break;
            case SlotPvPType.REWARD_MONEY:
                InfoWindow.Show(InfoWindowParameters.infoWindowsGetMoneyPvP);
                break;
        }
    }
	
}
