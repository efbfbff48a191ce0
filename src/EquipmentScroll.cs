/*
 * Fills and refreshes a panel of player stat rows on the equipment window. Each serialized row
 * names a stat kind, and the panel writes a localized caption and an NGUI-formatted value into
 * that row's labels. Start localizes the section captions and fills every row in full. After that,
 * UpdateData reads the selected equipment entry, asks the player equipment for per-skill
 * differences between the item in that entry's slot and the selected item, and rewrites only the
 * value labels. Each value is a main part from GetMainStat followed by an optional comparison
 * suffix from GetAdditionalStat, which reads the _selectedItem and _compareDiff state that
 * UpdateData sets; Show and Hide toggle the panel and swap the open/close icons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Скрол характеристик на окне экипировки
/// </summary>
public class EquipmentScroll : MonoBehaviour
{
    /// <summary>
    /// Stat kinds a row can show; NONE has no case in SetString, UpdateString or GetMainStat, so a
    /// row set to it keeps whatever text its labels already had.
    /// </summary>
    public enum StatsType
    {
        NONE,
        HEALTH,
        DEFENCE,
        MANA_LIMIT,
        RAGE_LIMIT,
        RAGE_FOR_KILL,
        DEFENCE_FIRE,
        DEFENCE_ICE,
        DEFENCE_POISON,
        REGENERATION_MANA,
        REGENERATION_HEALTH,
        REGENERETION_RAGE,
        RAGE_DURATION,
        MANA_MODIFIER,
        GOLD_MODIFIER,
        EXP_MODIFIER,
        STARS_LIMIT
    }

    /// <summary>
    /// One inspector-configured row: its type decides both the caption written to label and how the
    /// text in value is built.
    /// </summary>
    [System.Serializable]
    public class StatsString
    {
        public StatsType type;
        public UILabel label;
        public UILabel value;
    }

    public UISprite iconOpenBtnParameters;
    public UISprite iconCloseBtnParameters;
    /// <summary>
    /// The active flag of this widget's object is the panel's shown/hidden state, read through
    /// isShown.
    /// </summary>
    public UIWidget scroll;

    public UILabel statsCaption;
    public UILabel resistCaption;
    public UILabel skillsCaption;
    public UILabel gloveSkillsCaption;
    public UILabel featuresCaption;

    /// <summary>
    /// Rows are handled in array order and each one is filled on its own, so several rows may share
    /// a type.
    /// </summary>
    public StatsString[] stats;

    /// <summary>
    /// Entry chosen in the equipment window at the last UpdateData call; while it is null, no
    /// comparison suffix is shown.
    /// </summary>
    private EquipmentState _selectedItem;
    /// <summary>
    /// Per-skill differences keyed by skill name, as returned by CompareEquipment;
    /// GetAdditionalStat uses the same names GetMainStat passes to the skill queries, except
    /// RAGE_FOR_KILL, which looks up Rage_damage.
    /// </summary>
    private Dictionary<string, int> _compareDiff;

    private void Start()
    {
        // Syncs the button icons to the scroll's current active state before any text is set, so
        // the button matches whether the panel starts open or closed.
        UpdateIcon();

        statsCaption.text = LocalizationStorage.text("player_skills");
        resistCaption.text = LocalizationStorage.text("immunity");
        skillsCaption.text = LocalizationStorage.text("equipment.stats_player_skills");
        gloveSkillsCaption.text = LocalizationStorage.text("equipment.stats_glove_skills");
        featuresCaption.text = LocalizationStorage.text("equipment.stats_features");

        // Full fill of captions and values; if UpdateData has already run (for example Show before
        // Start), the comparison suffixes are included, otherwise GetAdditionalStat returns empty
        // strings.
        for (int i = 0; i < stats.Length; i++)
        {
            SetString(stats[i]);
        }
    }

    /// <summary>
    /// Writes caption and value for one row. The main number and any unit (% or a localized
    /// postfix) are wrapped in the [462503]…[-] colour tag, while the suffix from GetAdditionalStat
    /// is inserted between them with its own tags. Regeneration rows prefix + and modifier rows
    /// prefix x; e.g. a mana modifier of 1.25 with a diff of 15 yields
    /// [462503]x1.25[-][396900](+0.15)[-].
    /// </summary>
    private void SetString(StatsString row)
    {
        switch (row.type)
        {
            case StatsType.DEFENCE:
                row.label.text = LocalizationStorage.text("player_skill.defence");
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.DEFENCE_FIRE:
                row.label.text = LocalizationStorage.text("fire_immunity");
                row.value.text = string.Format("[462503]{0}[-]{1}[462503]%[-]", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.DEFENCE_ICE:
                row.label.text = LocalizationStorage.text("ice_immunity");
                row.value.text = string.Format("[462503]{0}[-]{1}[462503]%[-]", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.DEFENCE_POISON:
                row.label.text = LocalizationStorage.text("poison_immunity");
                row.value.text = string.Format("[462503]{0}[-]{1}[462503]%[-]", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.HEALTH:
                row.label.text = LocalizationStorage.text("player_skill.health");
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.MANA_LIMIT:
                row.label.text = LocalizationStorage.text("player_skill.mana_max_label");
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.RAGE_DURATION:
                row.label.text = LocalizationStorage.text("equipment.stats_skill_fire_rage");
                // The postfix is fetched from LocalizationStorage on every call rather than kept,
                // in both this method and UpdateString.
                row.value.text = string.Format("[462503]{0}[-]{1}[462503] {2}[-]", GetMainStat(row.type), GetAdditionalStat(row.type), LocalizationStorage.text("equipment.duration_postfix"));
                break;
            case StatsType.RAGE_FOR_KILL:
                row.label.text = LocalizationStorage.text("player_skill.rage_kill_label");
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.RAGE_LIMIT:
                row.label.text = LocalizationStorage.text("player_skill.rage_max_label");
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.REGENERATION_HEALTH:
                row.label.text = LocalizationStorage.text("equipment.stats_skill_health");
                row.value.text = string.Format("[462503]+{0}[-]{1}[462503] {2}[-]", GetMainStat(row.type), GetAdditionalStat(row.type), LocalizationStorage.text("equipment.health_postfix"));
                break;
            case StatsType.REGENERATION_MANA:
                row.label.text = LocalizationStorage.text("equipment.stats_skill_mana");
                row.value.text = string.Format("[462503]+{0}[-]{1}[462503] {2}[-]", GetMainStat(row.type), GetAdditionalStat(row.type), LocalizationStorage.text("equipment.mana_postfix"));
                break;
            case StatsType.REGENERETION_RAGE:
                row.label.text = LocalizationStorage.text("equipment.stats_skill_rage");
                row.value.text = string.Format("[462503]+{0}[-]{1}[462503] {2}[-]", GetMainStat(row.type), GetAdditionalStat(row.type), LocalizationStorage.text("equipment.rage_postfix"));
                break;
            case StatsType.MANA_MODIFIER:
                row.label.text = LocalizationStorage.text("equipment.stats_skill_modifier_mana");
                row.value.text = string.Format("[462503]x{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.GOLD_MODIFIER:
                row.label.text = LocalizationStorage.text("equipment.stats_skill_modifier_gold");
                row.value.text = string.Format("[462503]x{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.EXP_MODIFIER:
                row.label.text = LocalizationStorage.text("equipment.stats_skill_modifier_exp");
                row.value.text = string.Format("[462503]x{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.STARS_LIMIT:
                row.label.text = LocalizationStorage.text("equipment.stats_skill_stars_limit");
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
        }
    }

    /// <summary>
    /// Same value formatting as SetString, without touching the caption, so refreshes only rewrite
    /// numbers; a format change has to be made in both methods to keep the first fill and later
    /// refreshes identical.
    /// </summary>
    private void UpdateString(StatsString row)
    {
        switch (row.type)
        {
            case StatsType.DEFENCE:
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.DEFENCE_FIRE:
                row.value.text = string.Format("[462503]{0}[-]{1}[462503]%[-]", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.DEFENCE_ICE:
                row.value.text = string.Format("[462503]{0}[-]{1}[462503]%[-]", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.DEFENCE_POISON:
                row.value.text = string.Format("[462503]{0}[-]{1}[462503]%[-]", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.HEALTH:
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.MANA_LIMIT:
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.RAGE_DURATION:
                row.value.text = string.Format("[462503]{0}[-]{1}[462503] {2}[-]", GetMainStat(row.type), GetAdditionalStat(row.type), LocalizationStorage.text("equipment.duration_postfix"));
                break;
            case StatsType.RAGE_FOR_KILL:
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.RAGE_LIMIT:
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.STARS_LIMIT:
                row.value.text = string.Format("[462503]{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.REGENERATION_HEALTH:
                row.value.text = string.Format("[462503]+{0}[-]{1}[462503] {2}[-]", GetMainStat(row.type), GetAdditionalStat(row.type), LocalizationStorage.text("equipment.health_postfix"));
                break;
            case StatsType.REGENERATION_MANA:
                row.value.text = string.Format("[462503]+{0}[-]{1}[462503] {2}[-]", GetMainStat(row.type), GetAdditionalStat(row.type), LocalizationStorage.text("equipment.mana_postfix"));
                break;
            case StatsType.REGENERETION_RAGE:
                row.value.text = string.Format("[462503]+{0}[-]{1}[462503] {2}[-]", GetMainStat(row.type), GetAdditionalStat(row.type), LocalizationStorage.text("equipment.rage_postfix"));
                break;
            case StatsType.MANA_MODIFIER:
                row.value.text = string.Format("[462503]x{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.GOLD_MODIFIER:
                row.value.text = string.Format("[462503]x{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
            case StatsType.EXP_MODIFIER:
                row.value.text = string.Format("[462503]x{0}[-]{1}", GetMainStat(row.type), GetAdditionalStat(row.type));
                break;
        }
    }

    /// <summary>
    /// Returns the main number for a stat as a string, or an empty string for NONE. Most kinds read
    /// a named skill total through GetSkillByEquipedArtifacts; RAGE_FOR_KILL reads the weapon's
    /// rage value instead.
    /// </summary>
    private string GetMainStat(StatsType statsType)
    {
        var statValue = string.Empty;

        switch (statsType)
        {
            case StatsType.HEALTH:
                statValue = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MAX_HIT_POINTS", false).ToString();
                break;
            case StatsType.MANA_LIMIT:
                statValue = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MANA_MAX", false).ToString();
                break;
            case StatsType.RAGE_LIMIT:
                statValue = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MAX_RAGE", false).ToString();
                break;
            case StatsType.STARS_LIMIT:
                statValue = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("STAR_MAX", false).ToString();
                break;
            case StatsType.RAGE_FOR_KILL:
                statValue = player.PlayerEquipment.Get.GetWeaponRageValue().ToString();
                break;
            case StatsType.DEFENCE_FIRE:
                statValue = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("RESISTANCE_FIRE", false).ToString();
                break;
            case StatsType.DEFENCE_ICE:
                statValue = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("RESISTANCE_ICE", false).ToString();
                break;
            case StatsType.DEFENCE_POISON:
                statValue = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("RESISTANCE_POISON", false).ToString();
                break;
            case StatsType.DEFENCE:
                statValue = player.PlayerSkills.Get.GetSkillByEquipedArtifacts("RESISTANCE_PHYSICS", false).ToString();
                break;
            // Regeneration rows show the bonus value for the named skill multiplied by the
            // ability's Duration, e.g. a bonus value of 3 and a Duration of 5 give 15, shown by
            // the row as +15 with its postfix.
            case StatsType.REGENERATION_HEALTH:
                // The ability ids here are fixed; GetAbility has to return an ability for each,
                // since BonusId and Duration are read without a null check.
                var abilityHealth = AbilityStorage.Get.GetAbility(21);
                statValue = (BonusesStorage.Get.GetSkillValueFromBonus(abilityHealth.BonusId, "ABILITY_HP") * abilityHealth.Duration).ToString();
                break;
            case StatsType.REGENERATION_MANA:
                var abilityMana = AbilityStorage.Get.GetAbility(20);
                statValue = (BonusesStorage.Get.GetSkillValueFromBonus(abilityMana.BonusId, "ABILITY_MANA") * abilityMana.Duration).ToString();
                break;
            case StatsType.REGENERETION_RAGE:
                var abilityRage = AbilityStorage.Get.GetAbility(22);
                statValue = (BonusesStorage.Get.GetSkillValueFromBonus(abilityRage.BonusId, "ABILITY_RAGE") * abilityRage.Duration).ToString();
                break;
            // Only the ability's Duration is shown; no bonus lookup is made for this row.
            case StatsType.RAGE_DURATION:
                var abilityDuration = AbilityStorage.Get.GetAbility(25);
                statValue = abilityDuration.Duration.ToString();
                break;
            // The skill value is treated as a percentage and shown as a multiplier with two
            // decimals: 25 gives 1 + 25/100 = 1.25, displayed as x1.25, and 0 gives 1.00.
            case StatsType.MANA_MODIFIER:
                statValue = (1f + player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_MANA", true) / 100f).ToString("0.00");
                break;
            case StatsType.EXP_MODIFIER:
                statValue = (1f + player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_EXP", true) / 100f).ToString("0.00");
                break;
            case StatsType.GOLD_MODIFIER:
                statValue = (1f + player.PlayerSkills.Get.GetSkillByEquipedArtifacts("MODIFIER_GOLD", true) / 100f).ToString("0.00");
                break;
        }

        return statValue;
    }

    /// <summary>
    /// Builds the comparison suffix for a row from _compareDiff. It is empty when nothing is
    /// selected, when the selected item is equipped, when no diff was computed, when the stat's key
    /// is absent, or when the difference is exactly 0. Kinds without a case here (the regeneration
    /// rows, RAGE_DURATION and NONE) always get an empty suffix.
    /// </summary>
    private string GetAdditionalStat(StatsType statsType)
    {
        if (_selectedItem == null)
        {
            return string.Empty;
        }

        // An equipped selection gets no suffix even though UpdateData still computes a diff for
        // it.
        if (_selectedItem.equipped)
        {
            return string.Empty;
        }

        if (_compareDiff == null)
        {
            return string.Empty;
        }

        var statValue = string.Empty;

        switch (statsType)
        {
            // Integer differences: 12 becomes (+12) in the [396900] tag and -7 becomes (-7) in the
            // [a30000] tag, the minus sign coming from the number itself.
            case StatsType.DEFENCE:
                if (_compareDiff.ContainsKey("RESISTANCE_PHYSICS"))
                {
                    var value = _compareDiff["RESISTANCE_PHYSICS"];
                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            case StatsType.DEFENCE_FIRE:
                if (_compareDiff.ContainsKey("RESISTANCE_FIRE"))
                {
                    var value = _compareDiff["RESISTANCE_FIRE"];
                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            case StatsType.DEFENCE_ICE:
                if (_compareDiff.ContainsKey("RESISTANCE_ICE"))
                {
                    var value = _compareDiff["RESISTANCE_ICE"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            case StatsType.DEFENCE_POISON:
                if (_compareDiff.ContainsKey("RESISTANCE_POISON"))
                {
                    var value = _compareDiff["RESISTANCE_POISON"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            case StatsType.HEALTH:
                if (_compareDiff.ContainsKey("MAX_HIT_POINTS"))
                {
                    var value = _compareDiff["MAX_HIT_POINTS"];
                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            case StatsType.MANA_LIMIT:
                if (_compareDiff.ContainsKey("MANA_MAX"))
                {
                    var value = _compareDiff["MANA_MAX"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            case StatsType.RAGE_LIMIT:
                if (_compareDiff.ContainsKey("MAX_RAGE"))
                {
                    var value = _compareDiff["MAX_RAGE"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            case StatsType.STARS_LIMIT:
                if (_compareDiff.ContainsKey("STAR_MAX"))
                {
                    var value = _compareDiff["STAR_MAX"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            case StatsType.RAGE_FOR_KILL:
                // A suffix appears for this row only if CompareEquipment reports the weapon
                // difference under the key Rage_damage.
                if (_compareDiff.ContainsKey("Rage_damage"))
                {
                    var value = _compareDiff["Rage_damage"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0})[-]", value);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0})[-]", value);
                    }
                }
                break;
            // Modifier differences are scaled by 1/100 to match the multiplier in the main value:
            // 15 becomes (+0.15) and -30 becomes (-0.30).
            case StatsType.MANA_MODIFIER:
                if (_compareDiff.ContainsKey("MODIFIER_MANA"))
                {
                    var value = _compareDiff["MODIFIER_MANA"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0:0.00})[-]", value / 100f);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0:0.00})[-]", value / 100f);
                    }
                }
                break;
            case StatsType.EXP_MODIFIER:
                if (_compareDiff.ContainsKey("MODIFIER_EXP"))
                {
                    var value = _compareDiff["MODIFIER_EXP"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0:0.00})[-]", value / 100f);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0:0.00})[-]", value / 100f);
                    }
                }
                break;
            case StatsType.GOLD_MODIFIER:
                if (_compareDiff.ContainsKey("MODIFIER_GOLD"))
                {
                    var value = _compareDiff["MODIFIER_GOLD"];

                    if (value > 0)
                    {
                        statValue = string.Format("[396900](+{0:0.00})[-]", value / 100f);
                    }
                    else if (value < 0)
                    {
                        statValue = string.Format("[a30000]({0:0.00})[-]", value / 100f);
                    }
                }
                break;
        }

        return statValue;
    }

    /// <summary>
    /// Shows exactly one of the two button icons: the open icon while the scroll is hidden and the
    /// close icon while it is shown.
    /// </summary>
    private void UpdateIcon()
    {
        var isActive = isShown;

        RSNGUITools.SetActive(iconOpenBtnParameters.gameObject, !isActive);
        RSNGUITools.SetActive(iconCloseBtnParameters.gameObject, isActive);
    }

    /// <summary>
    /// Reads activeSelf, so it reports the scroll's own flag even when a parent object is inactive.
    /// </summary>
    public bool isShown
    {
        get { return scroll.gameObject.activeSelf; }
    }

    public void Show()
    {
        // The scroll is activated before UpdateIcon, because UpdateIcon reads isShown; the values
        // are then refreshed for the current selection.
        RSNGUITools.SetActive(scroll.gameObject, true);

        UpdateIcon();
        UpdateData();
    }

    public void Hide()
    {
        // Values are not refreshed on hide; they are rebuilt on the next Show or UpdateData.
        RSNGUITools.SetActive(scroll.gameObject, false);

        UpdateIcon();
    }

    /// <summary>
    /// Public refresh that rewrites value labels only, so captions set in Start stay as they are.
    /// </summary>
    public void UpdateData()
    {
        _selectedItem = EquipmentWindow.selectedEquipData;

        if (_selectedItem != null)
        {
            // Compares the artikul held in the selected entry's slot with the selected artikul;
            // GetEquipmentSlotState has to return a state for that slot id, as its artikulId is
            // read directly.
            _compareDiff = player.PlayerEquipment.Get.CompareEquipment(player.PlayerEquipment.Get.GetEquipmentSlotState(_selectedItem.slotId, 0).artikulId, _selectedItem.artikulId);
        }
        else
        {
            // With the diff cleared, every row in the loop below gets an empty suffix.
            _compareDiff = null;
        }

        for (int i = 0; i < stats.Length; i++)
        {
            UpdateString(stats[i]);
        }
    }
}
