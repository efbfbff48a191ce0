/*
 * Maps player equipment slot ids to the slot widgets on screen and keeps them in step with the
 * player's equipment. Setup must run first: it resolves each slot type and order to an id through
 * PuppetSlotStorage, stores the widget under that id and fills every registered widget from the
 * player's current slot state. UpdateSlot then routes a single slot state to its widget, and
 * SelectSlot moves the selection highlight to widgets holding a given item.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Таблица слотов экипировки игрока
/// </summary>
public class EquipmentSlots : MonoBehaviour
{
    public EquipmentSlot slotGlove;
    public EquipmentSlot slotMask;
    public EquipmentSlot slotRing1;
    public EquipmentSlot slotRIng2;
    public EquipmentSlot slotRing3;
    public EquipmentSlot slotRing4;
    public EquipmentSlot slotShirt;
    public EquipmentSlot slotSuit;
    public EquipmentSlot slotWeapon;

    /// <summary>
    /// Keyed by slot id and built only in Setup, so UpdateSlot and SelectSlot need Setup to have
    /// run.
    /// </summary>
    private Dictionary<int, EquipmentSlot> _slotMap;

    public void Setup()
    {
        _slotMap = new Dictionary<int, EquipmentSlot>();

        registerEquipSlot(PuppetSlotType.SLOT_GLOVE,           slotGlove);
        registerEquipSlot(PuppetSlotType.SLOT_HEAD,            slotMask);
        registerEquipSlot(PuppetSlotType.SLOT_DECORATIVE_SUIT, slotShirt);
        registerEquipSlot(PuppetSlotType.SLOT_SUIT,            slotSuit);
        registerEquipSlot(PuppetSlotType.SLOT_WEAPON,          slotWeapon);
        // The three ring widgets are bound to ring slots of order 0, 1 and 2 in that order.
        registerEquipSlot(PuppetSlotType.SLOT_RING,            slotRIng2);
        registerEquipSlot(PuppetSlotType.SLOT_RING,            slotRing3, 1);
        registerEquipSlot(PuppetSlotType.SLOT_RING,            slotRing4, 2);

        // Наполняем слоты из состояния игрока

        foreach (var slotKV in _slotMap)
        {
            // Получаем состояние слота экипировки игрока
            var equipSlotState = player.PlayerEquipment.Get.GetEquipmentSlotState(slotKV.Key, 0);

            // Each registered widget gets the player's state for its slot id.
            slotKV.Value.UpdateSlot(equipSlotState);
        }
    }

    /// <summary>
    /// Resolves the slot id for a type and order, falling back to 0 when no slot is found. The
    /// first widget to claim an id keeps it: a later registration with the same id (for example two
    /// failed lookups both giving 0) is skipped, and that widget gets no slot id.
    /// </summary>
    private void registerEquipSlot(PuppetSlotType slotType, EquipmentSlot equipSlot, int slotOrder = 0)
    {
        int slotId = 0;
        var puppetSlot = PuppetSlotStorage.Get.GetObjectBySlotType(slotType, slotOrder);
        if (puppetSlot != null)
        {
            slotId = puppetSlot.Id;
        }

        if (!_slotMap.ContainsKey(slotId))
        {
            equipSlot.SetSlotId(slotId);
            _slotMap.Add(slotId, equipSlot);
        }
    }

    /// <summary>
    /// States for ids with no registered widget are ignored.
    /// </summary>
    public void UpdateSlot(player.EquipmentSlotState equipSlotState)
    {
        if (_slotMap.ContainsKey(equipSlotState.slotId))
        {
            _slotMap[equipSlotState.slotId].UpdateSlot(equipSlotState);
        }
    }

    /// <summary>
    /// Highlights every widget whose item id equals artikulId and clears the rest; several widgets
    /// holding the same item are all highlighted, and passing -1 highlights the empty ones.
    /// </summary>
    public void SelectSlot(int artikulId)
    {
        foreach (EquipmentSlot slot in _slotMap.Values)
        {
            if (slot.ArtikulId == artikulId)
            {
                RSNGUITools.SetActive(slot.slotSelected.gameObject, true);
            }
            else
            {
                RSNGUITools.SetActive(slot.slotSelected.gameObject, false);
            }
        }
    }
}
