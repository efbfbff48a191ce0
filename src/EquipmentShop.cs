/*
 * Lists equipment for shop sections and reports, for one piece of equipment, whether it is
 * equipped and whether it can be equipped or unequipped. Sections map either to an equipment type
 * or to a puppet slot type in EquipmentStorage. The state is built from UserEquipmentStorage and
 * returned as a new EquipmentState.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Result of GetEquipmentState for one equipment id; slotId is 0 when no user slot applies.
/// </summary>
public class EquipmentState
{
    public int artikulId;
    public int equipmentId;

    public bool canEquip;
    public bool canUnequip;
    public bool equipped;

    public int slotId;
}

public sealed class EquipmentShop
{
    private EquipmentShop()
    {
    }

    private static EquipmentShop _instance = null;

    public static EquipmentShop Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EquipmentShop();
            }

            return _instance;
        }
    }

    public enum EquipSection
    {
        None = 0,
        /// <summary>
        /// None and Dress share the value 0, so a None request returns the decorative-suit list.
        /// </summary>
        Dress = 0,
        Weapon = 1,
        Suits = 2,
        Masks = 3,
        Gloves = 4
    }

    /// <summary>
    /// Values not matched below return null.
    /// </summary>
    public List<EquipmentData> GetEquipmentForSection(EquipSection section)
    {
        if (section == EquipSection.Weapon)
        {
            return EquipmentStorage.Get.GetObjectsByEquipmentType(EquipmentType.GEAR_TYPE_WEAPON);
        }

        if (section == EquipSection.Suits)
        {
            return EquipmentStorage.Get.GetObjectsBySlotType(PuppetSlotType.SLOT_SUIT);
        }

        if (section == EquipSection.Masks)
        {
            return EquipmentStorage.Get.GetObjectsBySlotType(PuppetSlotType.SLOT_HEAD);
        }

        if (section == EquipSection.Gloves)
        {
            return EquipmentStorage.Get.GetObjectsByEquipmentType(EquipmentType.GEAR_TYPE_GLOVE);
        }

        if (section == EquipSection.Dress)
        {
            return EquipmentStorage.Get.GetObjectsBySlotType(PuppetSlotType.SLOT_DECORATIVE_SUIT);
        }

        return null;
    }

    public EquipmentState GetEquipmentState(int equipmentId)
    {
        var equipmentData = EquipmentStorage.Get.GetObjectById(equipmentId);

        // An unknown id logs a warning and returns null rather than a state.
        if (equipmentData == null)
        {
            Debug.LogWarning(string.Format("equipment {0} not found in equipment storage", equipmentId));
            return null;
        }

        var state = new EquipmentState();
        state.artikulId = equipmentData.ArtikulId;
        state.equipmentId = equipmentData.Id;
        state.canUnequip = true;
        state.equipped = false;
        state.slotId = 0;

        var userData = UserEquipmentStorage.Get.GetObjectByEquipmentId(equipmentId);

        // Equipped items have canUnequip false in weapon and suit slots; for example, a head-slot
        // mask can be removed but a suit cannot.
        if (userData != null)
        {
            var slotType = (PuppetSlotType) equipmentData.SlotType;

            state.canEquip = true;
            state.canUnequip = slotType != PuppetSlotType.SLOT_WEAPON && slotType != PuppetSlotType.SLOT_SUIT;
            state.equipped = true;
            state.slotId = userData.SlotId;

            return state;
        }

        var slotType1 = (PuppetSlotType) equipmentData.SlotType;

        // For an item not equipped, a user slot of the same slot type makes it equippable, and
        // slotId points at that slot.
        userData = UserEquipmentStorage.Get.GetObjectBySlotType(slotType1, 0);

        if (userData != null)
        {
            state.canEquip = true;
            state.equipped = false;
            state.slotId = userData.SlotId;

            return state;
        }

        // With no matching slot the item cannot be equipped, while canUnequip keeps its default of
        // true.
        state.canEquip = false;
        state.equipped = false;
        state.slotId = 0;

        return state;
    }
}
