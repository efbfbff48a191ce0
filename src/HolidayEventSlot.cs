/*
 * Builds one holiday event card: title, description, step rows made of EventStepSlot, reward
 * icons, a progress bar and a time-left label. SetData fills everything once and ends with
 * UpdateStateSlot, which switches the card between progress mode and claim-reward mode based on
 * PlayerHolidayEvents. UpdateTimeLife refreshes the countdown. CheckUpdateSlotStateById lets a
 * caller refresh only the card whose event changed. OnRewardClick applies the reward, marks it
 * taken and closes the window.
 */
using player.holidayevents;
using player;
using UnityEngine;

using System;
using System.Collections.Generic;
using collections;
using evbenia;
using evbenia.plugins;

public class HolidayEventSlot : MonoBehaviour
{
    /// <summary>
    /// Number of step and reward slots the layout holds, and events with fewer steps or rewards get
    /// their rows shifted.
    /// </summary>
    private const int MaxRewardsAndSteps = 3;
    public UILabel title;
    public UILabel description;

    public UILabel progressBarDescription;
    public UILabel progressBarValueLabel;
    public UISprite progressBarValueSprite;
    public UIWidget progressBarContainer;

    public UILabel timeLifeDescription;
    public UILabel timeLifeValue;

    public UILabel bonusDescription;
    public UILabel bonusClothesName;
    public UISprite slotReward;
    public UILabel slotRewardTitle;
    public UILabel slotRewardDescription;
    public UILabel buttonRewardLabel;

    public UIWidget heroTextureContainer;

    public EventStepSlot[] eventSlots;
    public HolidayEventRewardSlot[] rewardSlots;
    private HolidayEventData _holidayEventData;
    /// <summary>
    /// Zero until the bar is first filled.
    /// </summary>
    private int _progressBarFullWidth;


    /// <summary>
    /// Id of the clothing item reported by GetRewardsForEvent, or 0 when there is none.
    /// </summary>
    public int RewardClothes { get; private set; }

    /// <summary>
    /// True when PlayerHolidayEvents reports the event's reward as waiting to be claimed.
    /// </summary>
    public bool IsStateTakeReward { get; private set; }

    private void SetOffsetSlotPositions(int countSteps)
    {
        // Zero steps, or a full set of rows, need no shift.
        if (countSteps <= 0)
        {
            return;
        }

        if (countSteps >= MaxRewardsAndSteps)
        {
            return;
        }

        // Every shown row moves right by the first row's width divided by the step count, e.g.
        // width 300 with 2 steps moves each row by 150.
        int offset = eventSlots[0].GetComponent<UIWidget>().width / countSteps;

        for (int i = 0; i < countSteps; i++)
        {
            Vector3 pos = eventSlots[i].transform.localPosition;
            eventSlots[i].transform.localPosition = new Vector3(pos.x + offset, pos.y, pos.z);
        }
    }
    private void SetEventStepsData(HolidayEventData holidayEvent)
    {
        // Expects eventSlots to hold at least as many rows as steps, and rows past the step count
        // are left untouched.
        for (int i = 0; i < holidayEvent.steps.Count; i++)
        {
            eventSlots[i].SetSlotData(i + 1, holidayEvent.steps[i]);
            // The arrow to the next step shows on every row except the last.
            bool arrowVisible = i + 1 < holidayEvent.steps.Count;
            RSNGUITools.SetActive(eventSlots[i].NextArrow.gameObject, arrowVisible);
            RSNGUITools.SetActive(eventSlots[i].gameObject, true);
        }
        SetOffsetSlotPositions(holidayEvent.steps.Count);
    }

    private void SetBonusData(int eventId)
    {
        bonusDescription.text = LocalizationStorage.text("enter_location_window.prize_label");

        ArtikulData artikulData;
        // Also returns the clothing item, if any, through artikulData.
        List<ArtikulData> rewards = PlayerHolidayEvents.Get.GetRewardsForEvent(eventId, out artikulData);

        RewardClothes = artikulData != null ? artikulData.id : 0;
        for (int i = 0; i < rewards.Count; i++)
        {
            rewardSlots[i].SetSlotData(rewards[i]);

            RSNGUITools.SetActive(rewardSlots[i].gameObject, true);
            bool arrowVisible = i + 1 < rewards.Count;
            RSNGUITools.SetActive(rewardSlots[i].NextRewadrd.gameObject, arrowVisible);
        }

        // With one or two rewards, the clothes name label moves beside the last shown reward,
        // offset by the width of one arrow.
        if (rewards.Count > 0 && rewards.Count < MaxRewardsAndSteps)
        {
            UIWidget sloWidget = rewardSlots[rewards.Count - 1].GetComponent<UIWidget>();
            int y = (int)bonusClothesName.transform.localPosition.y;
            int x = (int)(sloWidget.transform.localPosition.x + rewardSlots[0].NextRewadrd.width);
            bonusClothesName.transform.localPosition = new Vector3(x, y);

            if (RewardClothes != 0)
            {
                bonusClothesName.text = LocalizationStorage.text(artikulData.title);
            }
        }

        // When there are rewards but no clothing item, the hero container is hidden and the first
        // reward's title becomes the label.
        bool isHeroTextureVisible = rewards.Count > 0 && RewardClothes <= 0;
        RSNGUITools.SetActive(heroTextureContainer.gameObject, !isHeroTextureVisible);

        if (isHeroTextureVisible)
        {
            bonusClothesName.text = LocalizationStorage.text(rewards[0].title);
        }
    }

    public void UpdateStateSlot()
    {
        if (_holidayEventData == null)
        {
            return;
        }

        // Claim mode swaps the progress, time and description for the reward panel and hides every
        // step row.
        IsStateTakeReward = PlayerHolidayEvents.Get.IsEventNeedTakeReward(_holidayEventData.id);

        RSNGUITools.SetActive(slotReward.gameObject, IsStateTakeReward);
        RSNGUITools.SetActive(progressBarDescription.gameObject, !IsStateTakeReward);
        RSNGUITools.SetActive(progressBarValueLabel.gameObject, !IsStateTakeReward);
        RSNGUITools.SetActive(timeLifeDescription.gameObject, !IsStateTakeReward);
        RSNGUITools.SetActive(timeLifeValue.gameObject, !IsStateTakeReward);
        RSNGUITools.SetActive(description.gameObject, !IsStateTakeReward);

        if (IsStateTakeReward)
        {
            for (int i = 0; i < eventSlots.Length; i++)
            {
                eventSlots[i].Hide();
            }

            if (DeviceInfo.Get.IsAndroidTV)
            {
                // On Android TV the FrameSelection inside the reward panel gets focus so the
                // remote can reach the claim button.
                UICamera.selectedObject = slotReward.GetComponentInChildren<FrameSelection>().gameObject;
            }
        }

        // Runs in both modes, and in claim mode it hides the whole bar container.
        UpdateProgressBar();

        if (!IsStateTakeReward)
        {
            // The countdown is refreshed only while the reward is not waiting to be claimed.
            UpdateTimeLife();
        }
    }

    /// <summary>
    /// Scales the bar's full width, captured on first use. Example: 400 at
    /// 50% becomes 200.
    /// </summary>
    private void UpdateProgressBar()
    {
        if (_holidayEventData == null)
        {
            return;
        }

        if (IsStateTakeReward)
        {
            RSNGUITools.SetActive(progressBarContainer.gameObject, false);
            return;
        }

        progressBarDescription.text = LocalizationStorage.text("HolidayEventWindow.progress_title");

        int percent = PlayerHolidayEvents.Get.GetPercentFinalEvent(_holidayEventData.id);
        progressBarValueLabel.text = string.Format("{0}%", percent);
        // A 0% bar is hidden through alpha rather than width, so the stored full width stays
        // intact.
        progressBarValueSprite.alpha = percent == 0 ? 0 : 1;

        if (percent > 0)
        {
            if (_progressBarFullWidth == 0)
            {
                // Later calls reuse this value because by then the sprite's width holds the scaled
                // size.
                _progressBarFullWidth = progressBarValueSprite.width;
            }
            int width = _progressBarFullWidth;
            float newVal = width / 100.0f * percent;
            // Truncated toward zero, so a full width of 333 at 50% gives 166.
            progressBarValueSprite.width = (int)newVal;
        }
    }

    public void CheckUpdateSlotStateById(int eventId)
    {
        if (_holidayEventData == null)
        {
            return;
        }

        // Slots for other events ignore the call, so a caller can pass one event id to every slot.
        if (_holidayEventData.id != eventId)
        {
            return;
        }

        UpdateStateSlot();
    }

    public void SetData(HolidayEventData holidayEvent)
	{
        // Stored first because UpdateStateSlot and the later refreshes read it.
        _holidayEventData = holidayEvent;
		title.text = LocalizationStorage.text(holidayEvent.title);
        description.text = LocalizationStorage.text(holidayEvent.description);

		SetEventStepsData(holidayEvent);
		SetBonusData(holidayEvent.id);

        timeLifeDescription.text = LocalizationStorage.text("HolidayEventWindow.time_life_desc");

        slotRewardTitle.text = LocalizationStorage.text("HolidayEventWindow.reward.title");
        slotRewardDescription.text = LocalizationStorage.text("HolidayEventWindow.reward.description");
        buttonRewardLabel.text = LocalizationStorage.text("HolidayEventWindow.reward.get_reward");

        UpdateStateSlot();
	}

    public void UpdateTimeLife()
    {
        if (_holidayEventData == null)
        {
            return;
        }

        // An expired event refreshes the slot while the window is open, only when its claim state
        // changed, then still updates the time label.
        if (!PlayerHolidayEvents.Get.IsHolidayEventActive((_holidayEventData.id)))
        {
            if (HolidayEventWindow.Get != null &&
                PlayerHolidayEvents.Get.IsEventNeedTakeReward(_holidayEventData.id) != IsStateTakeReward)
            {
                UpdateStateSlot();
            }
        }

        // Time left is the end time minus the current system time, cast to long for formatting.
        double timeLife = _holidayEventData.timeEnd - GameInfo.Get.systemTime;
        timeLifeValue.text = Utils.FormatTimeExtended((long)timeLife);
    }

    public void OnRewardClick()
    {
        if (_holidayEventData == null)
        {
            return;
        }

        // The reward is applied, then marked taken, then the window is closed through its static
        // Get.
        PlayerHolidayEvents.Get.ApplyHolidayEventReward(_holidayEventData.id);
        PlayerHolidayEvents.Get.SetStateTakeReward(_holidayEventData.id);
        HolidayEventWindow.Get.Hide();
    }

    public void Hide()
    {
        RSNGUITools.SetActive(gameObject, false);
    }
}
