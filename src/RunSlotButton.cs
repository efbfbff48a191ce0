/*
 * Shows an item count and, on click, applies the player's health battle item, then sets two
 * PlayerInput flags.
 */
using evbenia;
using evbenia.plugins;
using UnityEngine;

public class RunSlotButton
    : MonoBehaviour
{
    public UIWidget btnRunSlot;
    public UILabel amountLabel;

    private string _actionId;

    public void UpdateAmount(int amount)
    {
        amountLabel.text = amount.ToString();
    }

    public void OnBtnActionClicked()
    {
        ScreenManager.Get.runModeScreen.playerGO.GetComponent<BattleItemsManager>().Get(BattleItemType.Health).
            applyEffect();
        PlayerInput.isNeedToApply = false;
        PlayerInput.isOneFrameInputDisable = true;
    }
}
