/*
 * Displays one equipment slot. UpdateSlot stores the item data and unequip flag from a player slot
 * state, then shows the item's texture and a background chosen by price type, or the empty-slot
 * icon. Clicking a filled slot opens the unwear dialog when allowed, then asks the equipment
 * window to highlight matching slots, select the item and show its info panel. The slot id comes
 * separately through SetSlotId and is passed only to that dialog.
 */
using UnityEngine;

/// <summary>
/// Слот для статьи экипировки
/// </summary>
public class EquipmentSlot : MonoBehaviour
{
    private const string BACKGROUND_SPRITENAME_NORMAL = "equip_slot_bg_normal";
    private const string BACKGROUND_SPRITENAME_REAL   = "equip_slot_bg_real";

    public UISprite       background;
    public UISprite       emptyIcon;
    public UITexture      itemIcon;
    public UISprite       slotSelected;

    /// <summary>
    /// Item shown in the slot; while it is null, ArtikulId reports -1, OnClick does nothing and
    /// UpdateSlot draws the empty look.
    /// </summary>
    private ArtikulData   _artData;

    private int           _slotId;

    private bool          _canUnequip = true; // Можно ли снять вещь, которая одета в этот слот

    /// <summary>
    /// The -1 for an empty slot is what EquipmentSlots.SelectSlot compares against item ids.
    /// </summary>
    public int ArtikulId
    {
        get { return _artData == null ? -1 : _artData.id; }
    }

    public void UpdateSlot(player.EquipmentSlotState equipSlotState)
    {
        // A null state keeps the previously stored item and unequip flag and only redraws them.
        if (equipSlotState != null)
        {
            _canUnequip = equipSlotState.canUnequip;
            _artData    = ArtikulsStorage.Get.artikul(equipSlotState.artikulId);
        }

        if (_artData != null)
        {
            itemIcon.alpha = 1f;
            itemIcon.mainTexture = _artData.GetTexture();
            ShowEmptyIcon(false);
            UpdateBackground(_artData.priceType);
        }
        else
        {
            itemIcon.alpha = 0f;
            ShowEmptyIcon(true);
            // Empty slots always use the normal background.
            UpdateBackground(1);
        }
    }

    public void SetSlotId(int slotId)
    {
        _slotId = slotId;
    }

    public void OnClick()
    {        
        if (_artData == null)
        {
            return;
        }

        // The dialog receives the item id and this slot's id; selection and the info panel follow
        // whether or not the dialog opened.
        if (_canUnequip)
        {
            InfoWindowParameters parameters = InfoWindowParameters.unwearItemWindowParameters;
            parameters.value1 = _artData.id;
            parameters.value2 = _slotId;
            InfoWindow.Show(parameters);
        }

        EquipmentWindow.Get.equipmentSlots.SelectSlot(ArtikulId);
        EquipmentWindow.Get.SelectEquipment(_artData.id, false);
        EquipmentWindow.Get.ShowEquipInfoPanel(_artData, gameObject, true);
    }

    private void UpdateBackground(int priceType = 1)
    {
        // Only price type 2 selects the real background; any other value, including the default 1,
        // selects the normal one.
        background.spriteName = priceType == 2 ? BACKGROUND_SPRITENAME_REAL : BACKGROUND_SPRITENAME_NORMAL;
    }

    private void ShowEmptyIcon(bool visible)
    {
        // The empty icon is optional; slots without one skip this step.
        if (emptyIcon != null)
        {
            emptyIcon.alpha = visible == true ? 1f : 0f;
        }
    }
}
