/*
 * Keeps the map screen's top bar (level and experience, mana, energy with restore timer and buy
 * offer, stars, authority, shield timer, gold and diamonds) in sync with player data. OnEnable
 * fills every display except the shield and subscribes one cached delegate to several engine
 * events, which OnDisable removes again using that same delegate instance. OnEvent maps each
 * event, and for product grants the product ID, to the matching Update method. The click handlers
 * play a sound and open the related shop, bank, settings or info window.
 */
using UnityEngine;
using evbenia;
using System;
using player;


public class MapTopPanel : MonoBehaviour
{
    public UIWidget topPanel;

    public UILabel playerLevel;
    public UILabel experienceValue;
    public UISprite experienceProgress;

    public UILabel manaProgressLabel;
    public UISprite manaProgress;

    public UILabel energyProgresLabel;
    public UISprite energyProgress;

    public UILabel starProgressLabel;

	public UILabel authorityLevelLabel;
    public UILabel authorityProgresLabel;
    public UISprite authorityProgress;

    public UILabel shieldProgressLabel;

    public UIWidget energyRestoreTimerContainer;
    public UILabel energyRestoreTimer;

    public UILabel goldCount;
    public UILabel diamondsCount;

    // add "buy lives" panel
    public UIPanel buyEnergyPanel;
    /// <summary>
    /// Optional; when assigned, its text is set from localization in OnEnable.
    /// </summary>
    public UILabel buyEnergyBtnLabel;

    //Equipment class
    public EquipmentHeroRT equipmentHero;

    public UISprite buttonShieldShop;

    #region Unity Events

    /// <summary>
    /// Cached so the exact delegate passed to AddListener can later be passed to RemoveListener.
    /// </summary>
    Action<EngineEvent, EventData> _onEventDelegate;

    private void Start()
    {
        // Runs the full refresh and listener registration of OnEnable once more after the first
        // enable.
        OnEnable();
    }

    private void OnEnable()
    {
        UpdateLevelExp();
        UpdateMana();
        UpdateEnergy();
        UpdateMoney();
        UpdateStars();
		UpdateHonor();

        ResetHero();

        _onEventDelegate = OnEvent;

        EventManager.Get.AddListener(EngineEvent.USER_FLOW_SKILL_ADD, _onEventDelegate);
        EventManager.Get.AddListener(EngineEvent.USER_FLOW_SKILL_CHANGE_MAXIMUM_VALUE, _onEventDelegate);
        EventManager.Get.AddListener(EngineEvent.MONEY, _onEventDelegate);
        EventManager.Get.AddListener(EngineEvent.QUEST_COMPLETE, _onEventDelegate);
        EventManager.Get.AddListener(EngineEvent.USER_FLOW_PRODUCT_GOT, _onEventDelegate);
        EventManager.Get.AddListener(EngineEvent.EQUIPMENT_POCKET_UPDATED, _onEventDelegate);
        EventManager.Get.AddListener(EngineEvent.HERO_SKILL_ADD, _onEventDelegate);
        EventManager.Get.AddListener(EngineEvent.TIMER_UPDATE, _onEventDelegate);

        if (buyEnergyBtnLabel != null)
        {
            buyEnergyBtnLabel.text = LocalizationStorage.text("main_map.buy_energy");
        }
    }

    private void OnDisable()
    {
        // Removal must use the same delegate instance OnEnable registered, which is why it is
        // cleared only after all eight removals.
        EventManager.Get.RemoveListener(EngineEvent.USER_FLOW_SKILL_ADD, _onEventDelegate);
        EventManager.Get.RemoveListener(EngineEvent.USER_FLOW_SKILL_CHANGE_MAXIMUM_VALUE, _onEventDelegate);
        EventManager.Get.RemoveListener(EngineEvent.MONEY, _onEventDelegate);
        EventManager.Get.RemoveListener(EngineEvent.QUEST_COMPLETE, _onEventDelegate);
        EventManager.Get.RemoveListener(EngineEvent.USER_FLOW_PRODUCT_GOT, _onEventDelegate);
        EventManager.Get.RemoveListener(EngineEvent.EQUIPMENT_POCKET_UPDATED, _onEventDelegate);
        EventManager.Get.RemoveListener(EngineEvent.HERO_SKILL_ADD, _onEventDelegate);
        EventManager.Get.RemoveListener(EngineEvent.TIMER_UPDATE, _onEventDelegate);
        _onEventDelegate = null;
    }

    /// <summary>
    /// Private helper that unregisters the listeners by reusing OnDisable.
    /// </summary>
    private void Destroy()
    {
        OnDisable();
    }

    #endregion

	#region Public methods

	/// <summary>
	/// Rebuilds the hero display and re-applies equipped items through the map-mode
	/// EquipmentManager, each step skipped when its object is missing.
	/// </summary>
	public void ResetHero()
	{
		if (equipmentHero != null)
		{
			equipmentHero.Setup();
		}
		
        if (EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode) != null)
        {
            EquipmentManager.Get(EquipmentManager.EquipManagerMode.MapMode).EquipItems();
        }
	}

	#endregion
    #region Init

    /// <summary>
    /// Shows experience relative to the current level: with expForLevel(2)=150, expForLevel(3)=300
    /// and 200 total EXP at level 3, the interval is 150, current is 50, the bar fills to 0.33 and
    /// the label reads 50/150. At level 1 the lower bound is 0.
    /// </summary>
    private void UpdateLevelExp()
    {
        UserData userData = player.Player.Get.playerData;

        playerLevel.text = userData.userLevel.ToString();

        int expForCurrentLevel = LevelStorage.Get.expForLevel(userData.userLevel);

        int expForPreviousLevel = 0;

        if (userData.userLevel > 1)
        {
            expForPreviousLevel = LevelStorage.Get.expForLevel(userData.userLevel - 1);
        }

        float totalExp = player.PlayerSkills.Get.getSkill("EXP");
        float currentExpInterval = expForCurrentLevel - expForPreviousLevel;
        float currentExp = totalExp - expForPreviousLevel;

        float progress = currentExp / currentExpInterval;

        experienceProgress.fillAmount = progress;
        // The [9cffb3]...[-] pair is NGUI color markup tinting the slash and the maximum.
        experienceValue.text = string.Format("{0}[9cffb3]/{1}[-]", currentExp, currentExpInterval);
    }

    private void UpdateMana()
    {
        // The maximum includes artifact bonuses while the current value is the plain skill value.
        float manaMax = player.PlayerSkills.Get.getSkillWithArtifacts("MANA_MAX");
        float manaCurrent = player.PlayerSkills.Get.getSkill("MANA_CURRENT");
        manaProgressLabel.text = string.Format("{0}[a5e0fe]/{1}[-]", manaCurrent.ToString(), manaMax.ToString());
        manaProgress.fillAmount = manaCurrent / manaMax;
    }

    private void UpdateEnergy()
    {
        float maxLivesCount = EnergyHelper.Get.GetMaxEnergyValue();
        long currentEnergyCount = player.PlayerSkills.Get.getSkill("ENERGY");
        energyProgresLabel.text = string.Format("{0}[ffadbc]/{1}[-]", currentEnergyCount.ToString(), maxLivesCount.ToString());
        // Dividing a long by a float gives a float ratio, so no integer truncation happens.
        energyProgress.fillAmount = currentEnergyCount / maxLivesCount;

		// The restore timer is visible only while energy is below the maximum.
		if (currentEnergyCount >= maxLivesCount)
		{
			RSNGUITools.SetActive(energyRestoreTimerContainer.gameObject, false);
		}
		else if (currentEnergyCount < maxLivesCount)
		{
			RSNGUITools.SetActive(energyRestoreTimerContainer.gameObject, true);
		}

        // shows "buy lives" panel
        if (buyEnergyPanel != null)
        {
            int miniStorePersent = player.PlayerSettings.GetIntParamByName(SETTING.MINI_STORE_ENERGY);
            // The buy panel appears when energy falls below the configured percentage of the
            // maximum: with 30 and a maximum of 10 the threshold is 3, so 2 shows it and 3 hides
            // it. The extra below-maximum check matters when the setting exceeds 100.
            float checkValue = maxLivesCount * ((float)miniStorePersent / 100f);

            bool showBuyNow = (float)currentEnergyCount < checkValue;

			RSNGUITools.SetActive(buyEnergyPanel.gameObject, (showBuyNow && currentEnergyCount < maxLivesCount) );
        }
        UpdateLivesRestoreTimer();
    }

	private void UpdateHonor()
	{
        if (authorityLevelLabel == null)
		{
			return;
		}
		// Reads the cached honor value from user settings.
		int authority = UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_CACHED_HONOR);

		int level = AuthorityLevelStorage.Get.levelForAuthority(authority);
		int currentLevelMinAuthority = AuthorityLevelStorage.Get.authorityForLevel(level);
		int nextLevelMinAuthority = AuthorityLevelStorage.Get.authorityForLevel(level + 1);

		// When the next level's threshold is not positive, the label shows only the amount with no
		// slash and maximum.
		string nextLevelText = nextLevelMinAuthority > 0 ? "/" + nextLevelMinAuthority : string.Empty;

		// Progress within the current band: with authority 250 in a band from 200 to 400, the bar
		// fills to 0.25 and the label reads 50/400.
		authorityProgress.fillAmount = (float)(authority - currentLevelMinAuthority) / (float)(nextLevelMinAuthority - currentLevelMinAuthority);
		authorityProgresLabel.text = (authority - currentLevelMinAuthority).ToString() + nextLevelText;

		authorityLevelLabel.text = level.ToString();
	}

    private void UpdateShield()
    {
        if (shieldProgressLabel == null)
        {
            return;
        }

        // Zero or a negative value means no shield end is recorded.
        long shieldEndTimestamp = UserSettingsStorage.Get.getLong(USER_SETTING.PLAYER_SHIELD_END);

        if (shieldEndTimestamp <= 0)
        {
            shieldProgressLabel.text = LocalizationStorage.text("maphud.noshield");
            return;
        }

        // timePast is the end time minus the current system time, so it is the time left; at or
        // below zero the shield has ended.
        long timePast = shieldEndTimestamp - GameInfo.Get.systemTime;

        if (timePast <= 0)
        {
            shieldProgressLabel.text = LocalizationStorage.text("maphud.noshield");
            return;
        }

        // Only OnEvent's timer branch calls this method, so the label keeps its previous text
        // until the first TIMER_UPDATE arrives.
        shieldProgressLabel.text = Utils.FormatTimeExtended(timePast);        
    }

    private void UpdateStars()
    {
        if (starProgressLabel == null)
        {
            return;
        }

        // Shown as current over maximum stars, with the maximum in NGUI color markup.
        int maxStars = player.PlayerSkills.Get.MaxStars;
        int currentStars = player.PlayerSkills.Get.CurrentStars;

        starProgressLabel.text = string.Format("{0}[bd7111]/{1}[-]", currentStars, maxStars);
    }

    private void UpdateLivesRestoreTimer()
    {
        // Zero or negative remaining time shows 00:00.
        long sec = player.PlayerSkills.Get.energyTimeOut();
        if (sec <= 0)
        {
            energyRestoreTimer.text = "00:00";
        }
        else
        {
            // Minutes are not wrapped into hours: 125 seconds shows 02:05 and 3700 seconds shows
            // 61:40.
            int m = (int)sec / 60;
            int s = (int)sec % 60;
            energyRestoreTimer.text = string.Format("{0:00}:{1:00}", m, s);
        }
    }

    private void UpdateMoney()
    {
        // Gold comes from game money and diamonds from real money.
        goldCount.text = player.PlayerMoney.Get.GetGameMoney().ToString();
        diamondsCount.text = player.PlayerMoney.Get.GetRealMoney().ToString();
    }

    #endregion       

    #region Event Listener Block
    void OnEvent(EngineEvent eventType, EventData eventParams)
    {
        // Not part of the else-if chain below; TIMER_UPDATE matches none of those branches, so it
        // only refreshes the timers.
        if (eventType == EngineEvent.TIMER_UPDATE)
        {
            UpdateLivesRestoreTimer();
            UpdateShield();
        }
        if (eventType == EngineEvent.MONEY)
        {
            UpdateMoney();
        }
        else if (eventType == EngineEvent.USER_FLOW_SKILL_ADD)
        {
            UpdateMana();
        }
        else if (eventType == EngineEvent.QUEST_COMPLETE || eventType == EngineEvent.USER_FLOW_SKILL_CHANGE_MAXIMUM_VALUE)
        {
            UpdateMana();
            UpdateEnergy();
            UpdateStars();
        }
        else if (eventType == EngineEvent.HERO_SKILL_ADD)
        {
            UpdateEnergy();
        }
        else if (eventType == EngineEvent.USER_FLOW_PRODUCT_GOT)
        {
            if (eventParams != null)
            {
                // Data is cast directly to string, so this branch expects the product ID string;
                // IDs not listed are ignored.
                string productID = (string)eventParams.Data;

                switch (productID)
                {
                    case "EXP":
                        UpdateLevelExp();
                        break;

                    case "ENERGY":
                    case "ENERGY_MAX":
                        UpdateEnergy();
                        break;

                    case "MANA_CURRENT":
                    case "MANA":
                    case "MANA_MAX":
                        UpdateMana();
                        break;

                    case "CURRENT_STAR":
                        UpdateStars();
                        break;
                }
            }
        }
        else if (eventType == EngineEvent.EQUIPMENT_POCKET_UPDATED)
        {
            ResetHero();
        }
    }
    #endregion 

    
#region Click Handlers
    // ------------ Resoruce click handlers -----------------------
    public void OnBtnScreenshotClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
    }
    public void OnBtnSettingsClick()
    {
		AudioManager.Play("InterfaceAudioButtonClick");
		Settings.ShowWindow();
    }

	public void OnAddLivesClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        MiniShop.Show(2, null, null);
    }

	public void OnAddGoldClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        // Gold and diamond buttons open the bank window for the matching MoneyType.
        BillingStorage.Get.ShowBankWindow(MoneyType.Gold);
    }

    public void OnAddShieldClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
        MiniShop.Show(35, null, null);
    }

    public void OnAddDiamondsClick()
    {
        AudioManager.Play("InterfaceAudioButtonClick");
		BillingStorage.Get.ShowBankWindow(MoneyType.Gems);
    }

	public void OnHonorClick()
	{
        // Each info button opens InfoWindow with a different parameter key string.
        InfoWindow.Show(new InfoWindowParameters("show_authority_info"));
	}

    public void OnStarsClick()
    {
        InfoWindow.Show(new InfoWindowParameters("Show_stars_info"));
    }

    public void OnExpInfoShow()
    {
        InfoWindow.Show(new InfoWindowParameters("show_exp_info"));
    }

	public void OnEnergyInfoShow()
    {
		InfoWindow.Show(new InfoWindowParameters("show_live_info"));
    }

    public void OnManaInfoShow()
    {
        InfoWindow.Show(new InfoWindowParameters("show_mana_info"));
    }
#endregion
}
