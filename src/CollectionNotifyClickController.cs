/*
 * Sends a click on the notify panel to the action for the panel's current state: charging the
 * collection or opening the requisite shop, and nothing when no action applies.
 */
using UnityEngine;

public class CollectionNotifyClickController : MonoBehaviour
{
    public CollectionNotifyPanel notifyPanel;

    private void OnClick()
    {
        if (notifyPanel.CurrentState == StateCollectionNotify.NONE_STATE)
        {
            return;
        }
        if (notifyPanel.CurrentState == StateCollectionNotify.CHARGE_COLLECTION)
        {
            notifyPanel.ChargeCollection();
        }
        else if (notifyPanel.CurrentState == StateCollectionNotify.BUY_REQUISITES)
        {
            notifyPanel.BuyRequisites();
        }
    }
}
