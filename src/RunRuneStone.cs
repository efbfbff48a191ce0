/*
 * Drives a HUD widget made of a mana ring, a rage fill, three small runes and a central rage rune.
 * Start resets every sprite's alpha. UpdateRunePositions then places the three runes from their
 * abilities' mana costs and builds the progress bands that SetManaValue reads, so it must run
 * before the first SetManaValue call. SetManaValue maps raw mana onto the ring piecewise and
 * lights the runes in order as each threshold is passed. SetRageValue fills the rage bar and
 * toggles the central rune at full rage; it is called at start and on every rage-changed event.
 */
using System;
using evbenia;
using evbenia.plugins;
using UnityEngine;

public class RunRuneStone : MonoBehaviour
{
    /// <summary>
    /// One small rune's sprites: the base sprite, its lit overlay and a flash effect, all under one
    /// container that UpdateRunePosition moves.
    /// </summary>
    [Serializable]
    public class Rune
    {
        public UIWidget container;
        public UISprite rune;
        public UISprite runeActivated;
        public UISprite runeFlashFx;
    }

    /// <summary>
    /// Sprites of the central rage rune; rageFullGlow is pulsed by _rageGlowSequence while rage is
    /// full, and manaFullGlow is only reset in Start.
    /// </summary>
    [Serializable]
    public class RuneCentral
    {
        public UISprite rune;
        public UISprite runeActivated;
        public UISprite rageFull;
        public UISprite rageFullFlashFx;
        public UISprite rageFullGlow;
        public UISprite manaFullGlow;
    }

    /// <summary>
    /// One band of the mana ring per rune, in fill units: begin to end is the band itself and
    /// realEnd adds the 0.1 gap after it, while progress[i+1].begin equals progress[i].realEnd, so
    /// the bands tile the ring in order.
    /// </summary>
    private struct Progress
    {
        public float manaValue; // минимальное значение маны соответствующее руне

        public float begin; // начало области отображения руны
        public float end; // конец области отображения руны
        public float realEnd; // конец области отображения руны с учётом отрыва
    }

    public UISprite manaIndicatorOuter;
    public UISprite manaIndicatorInner;
    public UISprite rageIndicator;

    public GameObject animateDropPrefab;
    public UIWidget targetAnim;

    /// <summary>
    /// Fill position of each of the three runes on the ring, in 0..0.9, set by UpdateRunePositions.
    /// </summary>
    private float[] circleLength;
    public Rune[] runes;
    public RuneCentral runeCentral;

    /// <summary>
    /// Lit state of runes 0..2, indexed like runes; each toggle compares against it so repeated
    /// calls don't restart the flash.
    /// </summary>
    private bool[] runeActivated;
    private bool runeRageActivated;

    private Progress[] progress; // данные прогресс-диаграммы для начисления маны

    /// <summary>
    /// Stored so OnDestroy hands RemoveListener the same delegate that Start handed AddListener.
    /// </summary>
    private Action<EngineEvent, EventData> _onEventDelegate;

    /// <summary>
    /// The looping glow pulse, held so it can be killed before a new one starts and when rage
    /// drops.
    /// </summary>
    private Holoville.HOTween.Sequence _rageGlowSequence;

    private void Start()
    {
        _onEventDelegate = OnEvent;

        // Sized for three runes; this loop and the SetActiveRune* methods index 0..2, so runes
        // needs at least three entries.
        runeActivated = new bool[3];

        // Every sprite is enabled here and hidden by alpha, so later code only fades alpha and
        // never toggles the GameObjects.
        for (int i = 0; i < 3; i++)
        {
            Rune rune = runes[i];

            RSNGUITools.SetActive(rune.rune.gameObject, true);
            RSNGUITools.SetActive(rune.runeActivated.gameObject, true);
            RSNGUITools.SetActive(rune.runeFlashFx.gameObject, true);

            rune.rune.alpha = 1f;
            rune.runeActivated.alpha = 0f;
            rune.runeFlashFx.alpha = 0f;
        }

        RSNGUITools.SetActive(runeCentral.rune.gameObject, true);
        RSNGUITools.SetActive(runeCentral.runeActivated.gameObject, true);

        RSNGUITools.SetActive(runeCentral.rageFull.gameObject, true);
        RSNGUITools.SetActive(runeCentral.rageFullFlashFx.gameObject, true);
        RSNGUITools.SetActive(runeCentral.rageFullGlow.gameObject, true);
        RSNGUITools.SetActive(runeCentral.manaFullGlow.gameObject, true);

        runeCentral.rune.alpha = 1f;
        runeCentral.runeActivated.alpha = 0f;

        runeCentral.rageFull.alpha = 0f;
        runeCentral.rageFullFlashFx.alpha = 0f;
        runeCentral.rageFullGlow.alpha = 0f;
        runeCentral.manaFullGlow.alpha = 0f;

        // Builds progress, which SetManaValue indexes, so this call has to come before the mana
        // sync below.
        UpdateRunePositions();

        SetManaValue(player.PlayerLevelInfo.Get.currentMana);
        SetRageValue(player.PlayerLevelInfo.Get.currentRage);

        // Only rage changes arrive by event; mana is pushed in through the public SetManaValue.
        EventManager.Get.AddListener(EngineEvent.Player_RageChanged, _onEventDelegate);

        MissionsManager.instance.CheckApplyStartBonus();
    }

    private void OnDestroy()
    {
        EventManager.Get.RemoveListener(EngineEvent.Player_RageChanged, _onEventDelegate);
    }

    private void OnEvent(EngineEvent eventType, EventData parameters)
    {
        if (eventType == EngineEvent.Player_RageChanged)
        {
            SetRageValue(player.PlayerLevelInfo.Get.currentRage);
        }
    }

    private void SetActivateRuneRage(bool active)
    {
        // Does nothing when the state is unchanged, so calling it on every rage update doesn't
        // restart the tweens.
        if (runeRageActivated != active)
        {
            runeRageActivated = active;

            if (active)
            {
                // The base rune vanishes at once while the lit rune and the full-rage sprite fade
                // in over 0.83 s.
                runeCentral.rune.alpha = 0;
                runeCentral.runeActivated.alpha = 0;
                const float time = 0.83f;
                const float flashTime = 0.41f;
                const Holoville.HOTween.EaseType ease = Holoville.HOTween.EaseType.Linear;
                Holoville.HOTween.HOTween.To(runeCentral.runeActivated, time,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Ease(ease).AutoKill(true));

                runeCentral.rageFull.alpha = 0;
                Holoville.HOTween.HOTween.To(runeCentral.rageFull, time,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Ease(ease).AutoKill(true));

                // The flash starts opaque at 0.14 scale and grows to full size while fading out
                // over 0.41 s.
                runeCentral.rageFullFlashFx.alpha = 1f;
                runeCentral.rageFullFlashFx.transform.localScale = new Vector3(0.14f, 0.14f, 1f);
                Holoville.HOTween.HOTween.To(runeCentral.rageFullFlashFx, flashTime,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Ease(ease).AutoKill(true));
                Holoville.HOTween.HOTween.To(runeCentral.rageFullFlashFx.transform, flashTime,
                    new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(ease).AutoKill(true));

                runeCentral.rageFullGlow.alpha = 0f;

                // An earlier pulse is killed first so two endless loops never drive the same glow.
                if (_rageGlowSequence != null)
                {
                    _rageGlowSequence.Kill();
                }
                // Loops(-1, Yoyo) repeats forever: the 1 s fade-in, then the fade-out of 1.28 s
                // after a 0.42 s delay, played forward and then backward.
                _rageGlowSequence = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms()
                    .Loops(-1, Holoville.HOTween.LoopType.Yoyo));
                _rageGlowSequence.Append(Holoville.HOTween.HOTween.To(
                    runeCentral.rageFullGlow, 1.0f, new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f)
                        .Ease(ease).AutoKill(true)));
                _rageGlowSequence.Append(Holoville.HOTween.HOTween.To(
                    runeCentral.rageFullGlow, 1.28f, new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f)
                        .Delay(0.42f).Ease(ease).AutoKill(true)));
                _rageGlowSequence.Play();
            }
            else
            {
                // Deactivating restores the base rune at once and plays the same 0.41 s flash.
                runeCentral.rune.alpha = 1f;
                runeCentral.runeActivated.alpha = 0f;

                runeCentral.rageFull.alpha = 0f;

                runeCentral.rageFullFlashFx.alpha = 1f;
                runeCentral.rageFullFlashFx.transform.localScale = new Vector3(0.14f, 0.14f, 1f);
                const float time = 0.41f;
                const Holoville.HOTween.EaseType ease = Holoville.HOTween.EaseType.Linear;
                Holoville.HOTween.HOTween.To(runeCentral.rageFullFlashFx, time,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Ease(ease).AutoKill(true));
                Holoville.HOTween.HOTween.To(runeCentral.rageFullFlashFx.transform, time,
                    new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(ease).AutoKill(true));

                // The pulse is killed and cleared, and the glow is then hidden so it doesn't stay
                // at whatever alpha the pulse had reached.
                if (_rageGlowSequence != null)
                {
                    _rageGlowSequence.Kill();
                    _rageGlowSequence = null;
                }

                runeCentral.rageFullGlow.alpha = 0f;
            }
        }
    }

    /// <summary>
    /// Lights or darkens rune 0. Lighting fades the overlay in over 0.21 s while the flash grows
    /// from 0.4 to 2.62 scale and fades out; darkening is instant. The HP and Rage variants below
    /// do the same for runes 1 and 2.
    /// </summary>
    private void SetActiveRuneRegenMana(bool active)
    {
        if (runeActivated[0] != active)
        {
            runeActivated[0] = active;
            if (active)
            {
                runes[0].runeActivated.alpha = 0f;
                Holoville.HOTween.HOTween.To(runes[0].runeActivated, 0.21f,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Ease(Holoville.HOTween.EaseType.Linear).AutoKill(true));

                runes[0].runeFlashFx.alpha = 1f;
                runes[0].runeFlashFx.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
                const float time = 0.21f;
                const Holoville.HOTween.EaseType ease = Holoville.HOTween.EaseType.Linear;
                Holoville.HOTween.HOTween.To(runes[0].runeFlashFx, time,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Ease(ease).AutoKill(true));
                Holoville.HOTween.HOTween.To(runes[0].runeFlashFx.transform, time,
                    new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(2.62f, 2.62f, 1f)).Ease(ease).AutoKill(true));
            }
            else
            {
                runes[0].runeActivated.alpha = 0f;
                runes[0].runeFlashFx.alpha = 0f;
            }
        }
    }

    /// <summary>
    /// Same as SetActiveRuneRegenMana, for rune 1.
    /// </summary>
    private void SetActiveRuneRegenHP(bool active)
    {
        if (runeActivated[1] != active)
        {
            runeActivated[1] = active;
            if (active)
            {
                runes[1].runeActivated.alpha = 0f;
                const float time = 0.21f;
                const Holoville.HOTween.EaseType ease = Holoville.HOTween.EaseType.Linear;
                Holoville.HOTween.HOTween.To(runes[1].runeActivated, time,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Ease(ease).AutoKill(true));

                runes[1].runeFlashFx.alpha = 1f;
                runes[1].runeFlashFx.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
                Holoville.HOTween.HOTween.To(runes[1].runeFlashFx, time,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Ease(ease).AutoKill(true));
                Holoville.HOTween.HOTween.To(runes[1].runeFlashFx.transform, time,
                    new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(2.62f, 2.62f, 1f)).Ease(ease).AutoKill(true));
            }
            else
            {
                runes[1].runeActivated.alpha = 0f;
                runes[1].runeFlashFx.alpha = 0f;
            }
        }
    }

    /// <summary>
    /// Same as SetActiveRuneRegenMana, for rune 2.
    /// </summary>
    private void SetActiveRuneRegenRage(bool active)
    {
        if (runeActivated[2] != active)
        {
            runeActivated[2] = active;
            if (active)
            {
                runes[2].runeActivated.alpha = 0f;
                const float time = 0.21f;
                const Holoville.HOTween.EaseType ease = Holoville.HOTween.EaseType.Linear;
                Holoville.HOTween.HOTween.To(runes[2].runeActivated, time,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 1.0f).Ease(ease).AutoKill(true));

                runes[2].runeFlashFx.alpha = 1f;
                runes[2].runeFlashFx.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
                Holoville.HOTween.HOTween.To(runes[2].runeFlashFx, time,
                    new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Ease(ease).AutoKill(true));
                Holoville.HOTween.HOTween.To(runes[2].runeFlashFx.transform, time,
                    new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(2.62f, 2.62f, 1f)).Ease(ease).AutoKill(true));
            }
            else
            {
                runes[2].runeActivated.alpha = 0f;
                runes[2].runeFlashFx.alpha = 0f;
            }
        }
    }

    public void CancelAnimationDrop()
    {
        // Does nothing when no RunModeScreen instance exists.
        if (RunModeScreen.Get == null) return;

        RunModeScreen.Get.CancelAnimationDrop();
    }

    /// <summary>
    /// Maps raw mana to a ring fill and lights every rune whose threshold is reached. With maxMana
    /// 100 and rune costs 30, 60 and 90, the bands end at 0.27, 0.54 and 0.81, with realEnd at
    /// 0.37, 0.64 and 0.91.
    /// </summary>
    public void SetManaValue(int manaValue)
    {
        // определим текущее байесовое значение маны
        float manaBayesValue;
        if (manaValue < progress[0].manaValue) // мана находятся в зоне меньше минимальной для первой руны
        {
            // Below the first threshold the fill is mana over 10/9 of maxMana: mana 20 of 100
            // gives 20 / 111.1 = 0.18.
            manaBayesValue = manaValue / ((float) (player.PlayerLevelInfo.Get.maxMana) * (1f + (1f / 9f)));

            SetActiveRuneRegenMana(false);
            SetActiveRuneRegenHP(false);
            SetActiveRuneRegenRage(false);
        }
        else if (manaValue >= progress[0].manaValue && manaValue < progress[1].manaValue)
        {
            // Linear inside band 1, from band 0's realEnd across band 1's length as mana goes from
            // threshold 0 to threshold 1: mana 45 gives 0.37 + 0.17 * 15 / 30 = 0.455. The divisor
            // is positive because this branch is only reached when threshold 1 exceeds threshold
            // 0.
            manaBayesValue = progress[0].realEnd +
                             (((progress[1].end - progress[1].begin) * (manaValue - progress[0].manaValue)) /
                              (progress[1].manaValue - progress[0].manaValue));

            SetActiveRuneRegenMana(true);
            SetActiveRuneRegenHP(false);
            SetActiveRuneRegenRage(false);
        }
        else if (manaValue < progress[2].manaValue)
        {
            // Same mapping for band 2; reaching this branch means threshold 2 is above threshold
            // 1.
            manaBayesValue = progress[1].realEnd +
                             (((progress[2].end - progress[2].begin) * (manaValue - progress[1].manaValue)) /
                              (progress[2].manaValue - progress[1].manaValue));

            SetActiveRuneRegenMana(true);
            SetActiveRuneRegenHP(true);
            SetActiveRuneRegenRage(false);
        }
        else
        {
            // два последних условия только для защиты от деления на 0, на самом деле достаточно условия else
            if ((((float) player.PlayerLevelInfo.Get.maxMana) - progress[2].manaValue) == 0)
            {
                // можно было бы просто компарить на равенство значений, но если значения вдруг таковыми не окажутся и счётчику маны удастся стартануть "в прошлое", то начни мы работать только с равенствами - анимашку мы бы проворонили
                manaBayesValue = 1f; // начнётся каст, а мана при этом ещё не будет максимальна - приплыли
            }
            else
            {
                // The rest of the ring, from band 2's realEnd up to 1, is spread over the mana
                // between threshold 2 and maxMana: mana 95 of 100 gives 0.91 + 0.09 * 5 / 10 =
                // 0.955.
                manaBayesValue = progress[2].realEnd + (((float) (1f - progress[2].realEnd)) *
                                                        (manaValue - progress[2].manaValue)) /
                                 (((float) (player.PlayerLevelInfo.Get.maxMana)) - progress[2].manaValue);
            }
            // Mana above maxMana would otherwise push the fill past 1.
            manaBayesValue = Mathf.Clamp01(manaBayesValue);

            SetActiveRuneRegenMana(true);
            SetActiveRuneRegenHP(true);
            SetActiveRuneRegenRage(true);
        }

        manaIndicatorInner.fillAmount = manaBayesValue;
        // The outer indicator is optional and is skipped when unassigned.
        if (manaIndicatorOuter != null)
            manaIndicatorOuter.fillAmount = manaBayesValue;
    }

    public void SetRageValue(int rageValue)
    {
        // Fill is rage over MaxRage; the central rune lights once rage reaches MaxRage, and
        // repeats of the same state are ignored.
        rageIndicator.fillAmount = ((float) rageValue) / ((float) (player.PlayerLevelInfo.Get.MaxRage));

        //проверим набралась ли ярость на 100% и требуется ли активация спелла
        SetActivateRuneRage(rageValue >= player.PlayerLevelInfo.Get.MaxRage);
    }

    private void UpdateRunePositions()
    {
        // свои способности
        System.Collections.Generic.List<AbilityData> myAbilities = AbilityStorage.Get.CombatAbilities;
        player.PlayerAbilities.GetAbilitiesForUse(myAbilities, false); // скопируем что есть на данный момент

        // The three rune abilities are fetched by fixed id, in the same order as runes 0..2.
        AbilityData runeMana = AbilityStorage.Get.GetAbility(20);
        AbilityData runeHP = AbilityStorage.Get.GetAbility(21);
        AbilityData runeRage = AbilityStorage.Get.GetAbility(22);

        // **********  расчёт положения по новой
        float offsetRuneGap = 0.1f;
        circleLength = new float[3];

        float runeManaManaValue;
        // Each cost is scaled into 0..0.9, which leaves the last 0.1 of the ring as the gap after
        // the final rune.
        circleLength[0] = GetAbilityPosition(runeMana, 1f - (offsetRuneGap * 1), out runeManaManaValue);
        float runeHPManaValue;
        circleLength[1] = GetAbilityPosition(runeHP, 1f - (offsetRuneGap * 1), out runeHPManaValue);
        float runeRageManaValue;
        circleLength[2] = GetAbilityPosition(runeRage, 1f - (offsetRuneGap * 1), out runeRageManaValue);

        UpdateRunePosition(runes[0].container, circleLength[0]);
        UpdateRunePosition(runes[1].container, circleLength[1]);
        UpdateRunePosition(runes[2].container, circleLength[2]);

        // пересчитаем данные для прогресс-диаграммы обновления маны
        progress = new Progress[3];

        // Each band starts where the previous band's gap ends.
        progress[0].manaValue = runeManaManaValue;
        progress[0].begin = 0f;
        progress[0].end = circleLength[0];
        // конец области отображения руны
        progress[0].realEnd = progress[0].end + offsetRuneGap;

        progress[1].manaValue = runeHPManaValue;
        progress[1].begin = progress[0].realEnd;
        progress[1].end = circleLength[1];
        // конец области отображения руны
        progress[1].realEnd = progress[1].end + offsetRuneGap;

        progress[2].manaValue = runeRageManaValue;
        progress[2].begin = progress[1].realEnd;
        progress[2].end = circleLength[2];
        // конец области отображения руны
        progress[2].realEnd = progress[2].end + offsetRuneGap;
    }

    /// <summary>
    /// Returns the cost as a fraction of maxMana, clamped to 0..1 and scaled by total, and outputs
    /// the cost in absolute mana, unclamped. A relative cost is a percentage: NeedMana 25 with
    /// maxMana 200 becomes 50 mana, position 0.25 * 0.9 = 0.225 and manaValue 50.
    /// </summary>
    private float GetAbilityPosition(AbilityData ability, float total, out float manaValue)
    {
        int manaNeed = ability.NeedMana;
        if (ability.NeedManaRelative == 1)
        {
            manaNeed = Mathf.RoundToInt(player.PlayerLevelInfo.Get.maxMana * manaNeed * 0.01f);
        }
        float manaPos = ((float) manaNeed) / ((float) (player.PlayerLevelInfo.Get.maxMana));

        manaValue = manaPos * player.PlayerLevelInfo.Get.maxMana;

        manaPos = Mathf.Clamp01(manaPos) * total;

        return manaPos;
    }

    private void UpdateRunePosition(UIWidget rune, float position)
    {
        // смещение ~ атлама с Android TV - тут все окуратно в центре
        if (DeviceInfo.Get.IsAndroidTV)
        {
            // On Android TV the runes stack vertically: position 0.27 puts a rune at y = 0.27 *
            // 630 = 170.1.
            rune.transform.localPosition = new Vector3(0f, position * (550f + 80f), 0f);
        }
        else
        {
            // Elsewhere the runes sit on a circle of radius 92 on mobile and 115 otherwise.
            // Position 0 maps to 0.4π, just right of the top, and larger positions turn clockwise:
            // 0.45 gives π/2 + 0.5 * 2π = 1.5π, the bottom.
            float angle = (Mathf.PI / 2) + ((1f - (position + 0.05f)) * 2 * Mathf.PI);
            float b = 80f + (DeviceInfo.Get.IsMobile ? 12f : 35f);
            rune.transform.localPosition = new Vector3(b * Mathf.Cos(angle), b * Mathf.Sin(angle), 0f);
        }
    }
}
