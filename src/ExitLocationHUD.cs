/*
 * Shows the end-of-run window. It reports success or failure, clears the finished level while the
 * global map loads, then leads the player through score and reward panels back to the map. Show
 * packs the run arguments into a struct, loads the window inactive, and either shows it at once or
 * defers it until an after-level cut scene calls back. OnShow unpacks the data, and the
 * SetLoadLevelState coroutine clears the level. SetLoadedState moves the state to LOAD_END, and
 * the first free click then hides, exits, or reveals the statistics. Exit grants rewards,
 * refreshes the map and hides. The static _instance is set in Show and OnShow and cleared in
 * OnHide.
 */
using System.Collections;
using System.Collections.Generic;
using evbenia;
using evbenia.plugins;
using evbenia.network;
using player;
using UnityEngine;

public class ExitLocationHUD : BaseWindow2
{
	/// <summary>
	/// Splash part used for the PvP background when the target floor supplies no nonzero
	/// splashExitId of its own.
	/// </summary>
	private const int PVP_BACKGROUND_SPLASH_ID = 14;

	public UIWidget backgroundImage;
	public ExitLocationSuccess exitLocationSuccess;
	public ExitLocationFailed exitLocationFailed;
	public ExitLocationProgressBar exitLocationProgressBar;
	public EnterLocationShutters exitLocationShutters;
	public ExitLocationHeader exitLocationHeader;
	public ExitLocationScore exitLocationScore;
	public ExitLocationResult exitLocationResult;
	public UISprite btnGetReward;
	public UILabel btnGetRewardLabel;
	public UIWidget environment;
	public UILabel runTimeLabel;
	public UIWidget animationNode;
	public UIPlayTween spritePlayAnimation;
	public UIPlayTween whitePlayAnimation;
	public UIWidget treasureImage;
	public UIWidget pvpShield;
	public UILabel pvpLabel;
	public ExitLocationBackgroundTouchCatcher backgroundTouchCatcher;

	/// <summary>
	/// _isPVPfinish is true whenever MazeGenerator holds PvP load info. _isPVPfake additionally
	/// marks tutorial-fake or self-attack runs, which skip the server battle report.
	/// </summary>
	private bool _isPVPfinish;
	private bool _isPVPfake;

	private int _questId;
	private int _locationId;
	private int _levelId;
	private long _levelTime;
	private bool _isFail;
	/// <summary>
	/// Blocks SwitchScreenState while a swipe animation runs; EndSwipeAnimation clears it.
	/// </summary>
	private bool _isAnimating;
	/// <summary>
	/// Set on the first accepted free click and never cleared in this class, so OnFreeClick's main
	/// branch runs only once for this object.
	/// </summary>
	private bool _isGetFreeTouch;

	/// <summary>
	/// Set by EndRewardAnimation; until then Close and SwitchScreenState ignore input.
	/// </summary>
	private bool _animationIsPlayed;
	private bool _isAnimationRewardSkip;

	/// <summary>
	/// Quests listed here exit straight to the map on the first free click, without showing the
	/// statistic panels.
	/// </summary>
	private static List<int> _skipQuestIDs;
	private int _countDeathPlayer;
	private ExitLocationStates _state;

	/// <summary>
	/// Boxed into the object userData so the run arguments survive the trip from static Show,
	/// through the cut scene callback, into OnShow.
	/// </summary>
	private struct ExitLocationData
	{
		public int questId;
		public int locationId;
		public int levelId;
		public long levelTime;
		public bool isFail;
	}

	static ExitLocationHUD()
	{
		List<int> l = new List<int>();
		l.Add(18); l.Add(659);
		_skipQuestIDs = l;
	}

	/// <summary>
	/// NONE before loading starts, LOAD while the level is torn down and the map loads, LOAD_END
	/// once Delay shows the continue label, and STATISTIC_SHOWN after the first free click on a
	/// success that shows the statistics.
	/// </summary>
	public enum ExitLocationStates
	{
		NONE,
		LOAD,
		LOAD_END,
		STATISTIC_SHOWN
	}

	public ExitLocationStates State
	{
		get { return _state; }
	}

	private static AudioPointer _audioPointer;
	private static ExitLocationHUD _instance;

	public static ExitLocationHUD Get
	{
		get { return _instance; }
	}

	public static void Show(int questId, int locationId, int levelId, long levelTime, bool isFail = false)
	{
		ExitLocationData data = new ExitLocationData();
		data.questId = questId;
		data.locationId = locationId;
		data.levelId = levelId;
		data.levelTime = levelTime;
		data.isFail = isFail;

		// The window is deactivated so nothing is visible until ShowExitLocation activates it,
		// possibly only after a cut scene.
		ExitLocationHUD hud = LoadUI("ExitLocation") as ExitLocationHUD;
		hud.windowParams.layer = 2;
		hud.windowParams.wholeScreen = true;
		RSNGUITools.SetActive(hud.gameObject, false);

		// Assigned before the cut scene check because showExitLocation reaches the window through
		// Get.
		_instance = hud;

		checkNeedsCutScene(data, isFail);

		PlayerTutorials.Instance.SendStatisticsHardTutorial(300);
	}

	/// <summary>
	/// Only successful runs may get an after-level cut scene. When NeedPlay accepts, it keeps the
	/// callback, and the camera and run HUD are hidden until the callback shows the window and
	/// re-enables the camera. Otherwise the window is shown immediately.
	/// </summary>
	private static void checkNeedsCutScene(object userData, bool isFail)
	{
		// Captured now so the callback re-enables this same camera object later.
		GameObject cutScenecamera = CameraController.Get.gameObject;
		GameObject runHUD = RunModeScreen.runHUD;

		System.Action showExitLocation = () =>
		{
			Get.Show(userData);
			if (cutScenecamera != null) cutScenecamera.SetActive(true);
		};

		if (!isFail &&
			CutScenesManager.Get.NeedPlay(CONDITION_TYPE.AFTER_LEVEL, showExitLocation, null, true))
		{
			CheckStopDamagePlane();

			if (cutScenecamera != null) cutScenecamera.SetActive(false);
			if (runHUD != null) RSNGUITools.SetActive(runHUD, false);
		}
		else
		{
			showExitLocation();
		}
	}

	private static void CheckStopDamagePlane()
	{
		// Returns quietly when no motor exists, so a missing player does not stop the cut scene
		// path.
		if (PlayerMotor.Get == null) return;
		var motor = PlayerMotor.Get.GetComponent<PlayerMotor>();
		if (motor == null) return;

		motor.StopDamagePlane();
	}

	void Start()
	{
		// On Android TV the reward button is shifted by the TV indents. Both edges on each axis
		// move by the same amount, so its size is unchanged.
		if (DeviceInfo.Get.IsAndroidTV)
		{
			btnGetReward.bottomAnchor.absolute += DeviceInfo.TVVerticalIndent;
			btnGetReward.topAnchor.absolute += DeviceInfo.TVVerticalIndent;
			btnGetReward.leftAnchor.absolute -= DeviceInfo.TVHorizontalIndent;
			btnGetReward.rightAnchor.absolute -= DeviceInfo.TVHorizontalIndent;
		}
	}

	public override void OnShow(object userData)
	{
		base.OnShow(userData);
		_instance = this;

		// userData must be an ExitLocationData; any other object makes this unboxing cast throw
		// InvalidCastException.
		ExitLocationData data = (ExitLocationData)userData;
		ShowExitLocation(data.questId, data.locationId, data.levelId, data.levelTime, data.isFail);
		// Background auto scroll is blocked only once quest 72 is complete.
		backgroundTouchCatcher.IsBlockAutoScroll = PlayerQuest.Instance.IsQuestComplete(72);
	}

	public override void OnHide()
	{
		base.OnHide();
		_instance = null;

		// Under user level 5, the arrow coroutine runs on GameManager rather than on this window,
		// which Release handles right after.
		if (Player.Get.GetUserLevel() < 5)
			GameManager.Get.StartCoroutine(ShowHelperArrowOnExitConfirm());

		Release();
	}

	private bool IsPvPFake()
	{
		// Reports false when either the generator or its PvP info is absent.
		if (MazeGenerator.Get == null || MazeGenerator.Get.PvPLoadInfo == null) return false;
		PvPLoadInfo info = MazeGenerator.Get.PvPLoadInfo;
		return info.isTutorFake  ||  info.isAttackSelf;
	}

	private void ShowExitLocation(int questId, int locationId, int levelId, long levelTime, bool isFail)
	{
		this._isPVPfinish = MazeGenerator.Get.PvPLoadInfo != null;
		this._isPVPfake = IsPvPFake();
		if (_isPVPfinish)
		{
			// Sends the location id and current score as a pair, committed synchronously before
			// the window is activated.
			EventManager.Get.FireEvent(EngineEvent.RUN_PVP_SCORE, new EventData(new KeyValuePair<int, int>(locationId, PlayerLevelInfo.Get.currentScore)));
			EventManager.Get.CommitSyncEvents();
		}

		RSNGUITools.SetActive(gameObject, true);

		_audioPointer = gameObject.GetComponent<AudioPointer>();
		if (_audioPointer != null) _audioPointer.Play("OpenEnterLocationWindow");

		_questId = questId;
		_locationId = locationId;
		_levelId = levelId;
		_levelTime = levelTime;
		_isFail = isFail;
		if (isFail) AudioManager.Play("InterfaceAudioExitLocationYouLose");

		PlayerLocation.instance.ReceiveLocationBonusItems(_locationId);
		UpdateBackgroundImageByFail(_questId);
		exitLocationSuccess.UpdateNPC(_questId);
		exitLocationSuccess.SetNPCReplic(EnterLocationScreenController.instance.GetQuestFinishReplic(_questId));
		// Header, shutters, score, result, reward button and environment all start hidden.
		// OnFreeClick and EndRewardAnimation reveal them later.
		exitLocationHeader.Visible = false;
		exitLocationShutters.Visible = false;
		RSNGUITools.SetActive(btnGetReward.gameObject, false);
		RSNGUITools.SetActive(environment.gameObject, false);
		exitLocationScore.Visible = false;
		exitLocationScore.UpdateScore();
		exitLocationResult.Visible = false;
		// For PvP the result is filled only after the battle is finished in SetLoadLevelState.
		if (!_isPVPfinish) exitLocationResult.UpdateResult(_questId, PlayerQuestDrop.Get.GetDropForCompleteQuest(_locationId), _isPVPfinish);

		if (_isFail)
		{
			this.exitLocationSuccess.Visible = false;
			this.exitLocationFailed.Visible = true;
			this.exitLocationFailed.SetPVPMode(_isPVPfinish);
			// The continue label stays hidden until Delay shows it after loading ends.
			RSNGUITools.SetActive(this.exitLocationFailed.ContinueLabel.gameObject, false);
		}
		else
		{
			this.exitLocationFailed.Visible = false;
			this.exitLocationSuccess.Visible = true;
			this.exitLocationSuccess.SetPVPMode(_isPVPfinish);
			RSNGUITools.SetActive(this.exitLocationSuccess.ContinueLabel.gameObject, false);

			// The first successful PvP attack, while the tutorial flag is 0, sets the flag to 1
			// and caches 20 honor. Because the flag is then 1, this happens once per stored
			// settings.
			bool needToAddHonor = _isPVPfinish && UserSettingsStorage.Get.getInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE) == 0;
			if (needToAddHonor)
			{
				// player add honor after first attack
				UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE, 1);
				UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_CACHED_HONOR, 20);
			}
		}

		exitLocationHeader.UpdateHeader(_locationId, _levelId);
		RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, false);
		StartCoroutine(SetLoadLevelState());
	}

	/// <summary>
	/// Picks the PvP splash, the fail texture or the quest's exit background, then sizes it to the
	/// panel height. For example, a panel 720 high and a 1024x512 image give 1440x720 with koeff 1.
	/// With fail koeff 0.5 and phoneUiScale 1 it gives 720x360. A fail on Android TV returns early
	/// and keeps the existing texture.
	/// </summary>
	private void UpdateBackgroundImageByFail(int questId)
	{
		SplashScreenData image;
		float koeff = 1f;

		if (MazeGenerator.Get.PvPLoadInfo != null)
		{
			int id = PVP_BACKGROUND_SPLASH_ID;
			// A TargetFloor of 0 skips the floor lookup entirely.
			if (MazeGenerator.Get.PvPLoadInfo.TargetFloor != 0)
			{
				HouseFloorData floorRaw = HouseFloorStorage.Get.GetFloorById(MazeGenerator.Get.PvPLoadInfo.TargetFloor);
				if (floorRaw != null  &&  floorRaw.splashExitId != 0) id = floorRaw.splashExitId;
			}
			image = SplashScreenStorage.Get.getPartById(id);
		}
		else if (_isFail)
		{
			if (DeviceInfo.Get.IsAndroidTV) return;
			image = MissionBackground.instance.GetTextureDataForFailMission();
			koeff = 0.5f*DeviceInfo.Get.phoneUiScale;
		}
		else
		{
			image = MissionBackground.instance.GetBackgroundPartForExit(MissionBackgroundPart.BACKGROUND, questId);
		}

		// A missing image leaves the background untouched.
		if (image == null) return;
			
		backgroundImage.mainTexture = image.GetSprite();
		float aspectRatio = image.width / (float) image.height;
		int height = (int)GetComponent<UIPanel>().height;
		backgroundImage.width = (int) (height * aspectRatio * koeff);
		backgroundImage.height = (int) (height*koeff);
	}

	/// <summary>
	/// Lets one frame pass after the progress bar activates, and waits another 0.33 s on success.
	/// It then clears the level, hides the active screen and unloads unused assets, with frame gaps
	/// in between. Finally it starts loading the global map and the progress bar's wait.
	/// </summary>
	public IEnumerator SetLoadLevelState()
	{
		_state = ExitLocationStates.LOAD;

		RSNGUITools.SetActive(runTimeLabel.gameObject, false);
		RSNGUITools.SetActive(exitLocationProgressBar.gameObject, true);
		exitLocationProgressBar.Visible = true;

		yield return null;
		// Restored to 0 by the fail branch of OnFreeClick and by Exit.
		AudioManager.CurrentSettingId = -1;
		if (!_isFail) yield return new WaitForSeconds(0.33f);

		GameManager gameManager = GameManager.Get;
		MazeGenerator mazeGenerator = gameManager.GetComponent<MazeGenerator>();
		mazeGenerator.ClearLevel();
		gameManager.levelHolder.SetActive(false);

		ScreenManager.Get.HideActiveScreen();

		yield return null;
		yield return null;

		Resources.UnloadUnusedAssets();

		yield return null;

		// All three paths end the same way, but a real PvP run defers the result update and map
		// load to the server's onRequestAccepted callback.
		if (_isPVPfinish)
		{
			if (!_isPVPfake)
			{
				// Reports success as the negation of _isFail, together with earned gold, run
				// score, total event score and the death count.
				PlayerHouseNetwork.Get.FinishBattleWithEnemy(success: !_isFail,
						gold: GoldDropManager.Get.earnedGold,
						score: PlayerLevelInfo.Get.currentScore,
						eventScore: LevelState.Get.TotalScore,
						countDeathPlayers: _countDeathPlayer,
						onRequestAccepted: () =>
						{
							exitLocationResult.UpdateResult(_questId, PlayerQuestDrop.Get.GetDropForCompleteQuest(_locationId), _isPVPfinish);
							StartCoroutine(GlobalMapScreen.ShowScreenAsCoroutine());
							exitLocationProgressBar.StartWaitingLoadingEnd();
						});
			}
			else
			{
				exitLocationResult.UpdateResult(_questId, PlayerQuestDrop.Get.GetDropForCompleteQuest(_locationId), _isPVPfinish);
				StartCoroutine(GlobalMapScreen.ShowScreenAsCoroutine());
				exitLocationProgressBar.StartWaitingLoadingEnd();
			}
		}
		else
		{
			StartCoroutine(GlobalMapScreen.ShowScreenAsCoroutine());
			exitLocationProgressBar.StartWaitingLoadingEnd();
		}
	}

	/// <summary>
	/// Public hook that ends loading; Delay finishes it after 0.1 s.
	/// </summary>
	public void SetLoadedState()
	{
		StartCoroutine(Delay());
	}

	private IEnumerator Delay()
	{
		yield return new WaitForSeconds(0.1f);
		exitLocationProgressBar.Visible = false;
		if (_isFail)
		{
			RSNGUITools.SetActive(this.exitLocationFailed.ContinueLabel.gameObject, true);
		}
		else
		{
			RSNGUITools.SetActive(this.exitLocationSuccess.ContinueLabel.gameObject, true);
		}
		_state = ExitLocationStates.LOAD_END;
		// A successful PvP run does not wait for a tap; it performs the free click itself.
		if (_isPVPfinish && !_isFail) OnFreeClick();
	}

	/// <summary>
	/// Has two independent parts. The first runs once, at LOAD_END: a fail sends statistics and
	/// hides; a skipped quest exits; otherwise the statistic panels appear. The second skips the
	/// chest reward animation once, on any click after the score animation has started.
	/// </summary>
	public void OnFreeClick()
	{
		if (_state == ExitLocationStates.LOAD_END && _isGetFreeTouch == false)
		{
			_isGetFreeTouch = true;
			PlayerMetaQuest.Get.UnmarkedAllQuestNewState();

			// Copies the level's mana into the skills and fires PAUSE_CHANGED with 0 before any
			// branch hides or exits.
			PlayerSkills.Get.CurrentMana = PlayerLevelInfo.Get.currentMana;
			EventManager.Get.FireEvent(EngineEvent.PAUSE_CHANGED, new EventData(0));
			EventManager.Get.CommitSyncEvents();

			if (_isFail)
			{
				SendStatistics(false);
				Hide();
				AudioManager.CurrentSettingId = 0;
			} else if (_skipQuestIDs.Contains(_questId))
			{
				Exit();
			}
			else
			{
				AudioManager.Play("InterfaceAudioEnterLocationWindowOpen");
				_state = ExitLocationStates.STATISTIC_SHOWN;
				exitLocationSuccess.HideAnimated();
				exitLocationShutters.SetPVPShutters(_isPVPfinish);
				exitLocationShutters.Visible = true;
				exitLocationHeader.Visible = !_isPVPfinish;
				RSNGUITools.SetActive(environment.gameObject, true);
				exitLocationScore.Visible = !_isPVPfinish;
				RSNGUITools.SetActive(pvpShield.gameObject, _isPVPfinish);
				// PvP skips the chest reward animation at once and shows the treasure and shield,
				// while the header and score stay hidden.
				if (_isPVPfinish)
				{
					exitLocationScore.exitLocationChestAnimation.SkipAnimationReward();
					RSNGUITools.SetActive(treasureImage.gameObject, true);
					pvpLabel.text = LocalizationStorage.text("exit_location_window.pvp_success_label");
				}
			}
		}

		if (exitLocationScore.isAnimationScoreStart &&
			_isAnimationRewardSkip == false)
		{
			_isAnimationRewardSkip = true;
			exitLocationScore.exitLocationChestAnimation.SkipAnimationReward();
		}
	}

	public void SwitchScreenStateForward()
	{
		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_switch_forward");

		SwitchScreenState(true);
	}

	public void SwitchScreenStateBackward()
	{
		SwitchScreenState(false);
	}

	/// <summary>
	/// Runs only on a success, in STATISTIC_SHOWN, after the reward animation, and when no swipe is
	/// running. The white sprite's alpha is reset to 0 before both tweens restart.
	/// </summary>
	public void SwitchScreenState(bool switchForward)
	{
		if (_isAnimating == false &&
			_isFail == false &&
			_state == ExitLocationStates.STATISTIC_SHOWN &&
			_animationIsPlayed)
		{
			AudioManager.Play("InterfaceAudioEnterLocationWindowScroll");
			_isAnimating = true;
			exitLocationResult.HideScroll(switchForward);
			RSNGUITools.SetActive(animationNode.gameObject, true);
			whitePlayAnimation.gameObject.GetComponent<UISprite>().alpha = 0;
			spritePlayAnimation.Play(true);
			whitePlayAnimation.Play(true);
		}
	}

	/// <summary>
	/// Ignored until EndRewardAnimation has run.
	/// </summary>
	public void Close()
	{
		if (!_animationIsPlayed) return;

		// enter room reward
		PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_room_reward");
		Exit();
	}

	/// <summary>
	/// Ends a swipe started by SwitchScreenState, switches the result scroll and restarts the
	/// background wait timer.
	/// </summary>
	public void EndSwipeAnimation()
	{
		_isAnimating = false;
		RSNGUITools.SetActive(animationNode.gameObject, false);
		exitLocationResult.SwithchScroll();
		backgroundTouchCatcher.ResetWaitTime();
	}

	/// <summary>
	/// Quest type 2 marks a story quest, which moves the map to the story location instead of the
	/// current one. The reward is taken for MissionsManager's current quest id.
	/// </summary>
	private void Exit()
	{
		QuestData questData = QuestsStorage.Get.getQuest(_questId);
		bool isStoryQuest = false;
		if (questData != null  &&  questData.type == 2) isStoryQuest = true;

		CommandResult result = PlayerQuest.Instance.GetQuestReward(MissionsManager.instance.GetCurrentQuestId());

		GameManager.Get.levelHolder.SetActive(false);

		PlayerInput.isCheckInputs = true;

		int locationId = PlayerLevelInfo.Get.CurrentLocationId;
		bool isQuestFin = MissionsManager.instance.IsMissionsComplete();

		SendStatistics(isQuestFin);
		PlayerHolidayEvents.Get.SendStatisticDataForProcessing();
		PlayerMetaQuest.Get.CheckAllMetaQuestState();
		HolidayEventLevelController.Get.SynchronizeLevelChangeWithUserData();

		// Location rewards apply only for a positive location id. PvP takes the enemy house reward
		// and signals a maps update; other runs complete the location with the reward result.
		if( locationId > 0)
		{
			if (MazeGenerator.Get.PvPLoadInfo != null)
			{
				EnemyHouse.ReceivePVPReward();
				EventManager.Get.FireEvent(EngineEvent.PLAYER_HOUSE_MAPS_UPDATED);
				EventManager.Get.CommitSyncEvents();
			}
			else
			{
				UserLocationsStorage.Get.complete(locationId, result);
			}
		}

		MissionsManager.instance.FinalQuest();
		GlobalMapScreen globalMapScreen = ScreenManager.Get.globalMapScreen;
		if(globalMapScreen != null)
		{
			globalMapScreen.GetMapComponent().UpdateLocationButtons();
			if(isStoryQuest)
			{
				bool showIntroCutScene = PlayerTutorials.Instance.IsTutorialNeedShow(11);
				globalMapScreen.GetMapComponent().MoveToStoryLocation(showIntroCutScene);
			}
			else
			{
				globalMapScreen.GetMapComponent().MoveToLocation(PlayerLevelInfo.Get.CurrentLocationId, false, false);
			}
		}

		if(MapHUD.Get != null)
		{
			MapHUD.Get.UpdateQuestPanel();
			EventManager.Get.FireEvent(EngineEvent.TUTORIAL_SMH_UPDATE);
			MapHUD.Get.CheckShowInterfaces();
		}

		// Hidden before LEVEL_EXIT fires, and any holiday reward window opens last.
		Hide();

		AudioManager.CurrentSettingId = 0;
		EventManager.Get.FireEvent(EngineEvent.LEVEL_EXIT);
		EventManager.Get.CommitSyncEvents();

		if (PlayerHolidayEvents.Get.IsNeedShowRewardEvents())
		{
			HolidayEventWindow.ShowWindow();
		}
	}

	/// <summary>
	/// Builds one rect at the button's local position offset by its collider centre and sized by
	/// the widget. For example, position (100, -40) with centre (0, 5) gives x 100, y -35.
	/// </summary>
	private List<Rect> GetTargetRectsForTutorial()
	{
		var res = new List<Rect>();

		var rect = new Rect();
		BoxCollider colllider = btnGetReward.collider as BoxCollider;
		rect.x = btnGetReward.gameObject.transform.localPosition.x + colllider.center.x;
		rect.y = btnGetReward.gameObject.transform.localPosition.y + colllider.center.y;
		rect.width = btnGetReward.width;
		rect.height = btnGetReward.height;
		res.Add(rect);

		return res;
	}

	/// <summary>
	/// Waits one frame before checking tutorials; the collected-item tutorial is skipped on Android
	/// TV.
	/// </summary>
	private IEnumerator ShowTutorialForExitWindow()
	{
		yield return null;
		PlayerTutorials.Instance.CheckStartTutorialMetaGame(TutorialNumber.COMPLETE_ONE_QUEST);
		if (!DeviceInfo.Get.IsAndroidTV) PlayerTutorials.Instance.CheckStartTutorialMetaGame(TutorialNumber.GET_COLLECTED_ITEM);
	}

	public int GetQuestId()
	{
		return _questId;
	}

	/// <summary>
	/// Finds the child by name, and Transform.FindChild returns null when it is absent, so the
	/// following .gameObject access would throw.
	/// </summary>
	public UIRect GetRectArrowRight()
	{
		GameObject arrowRightGo = exitLocationResult.missionReward.gameObject.transform.FindChild("ArrowRight").gameObject;
		UISprite arrowRight = arrowRightGo.GetComponent<UISprite>();
		return arrowRight;
	}

	public UIRect GetRectStatisticElement()
	{
		GameObject spriteBgStatistic = exitLocationResult.statistic.transform.FindChild("StatisticBg").gameObject;
		UIWidget bg = spriteBgStatistic.GetComponent<UIWidget>();
		return bg;
	}

	/// <summary>
	/// After the label text changes, the left anchor moves by the width difference. For example, an
	/// old width of 120 and a new one of 150 give -30, so the left edge moves out by 30 and the
	/// button grows to fit.
	/// </summary>
	public void EndRewardAnimation()
	{
        _animationIsPlayed = true;
        exitLocationResult.Visible = true;
		RSNGUITools.SetActive(btnGetReward.gameObject, true);

		int oldWidth = btnGetRewardLabel.width;
		btnGetRewardLabel.text = LocalizationStorage.text("exit_location_window.get_reward");
		oldWidth -= btnGetRewardLabel.width;
		btnGetReward.leftAnchor.absolute += oldWidth;

        if(DeviceInfo.Get.IsAndroidTV)
        {
            RSNGUITools.SetActive(ScreenManager.Get.selectionFrame.gameObject, true);
            // On Android TV the selection frame returns and focus goes to StartSelectedObject.
            UICamera.selectedObject = StartSelectedObject;
        }

        StartCoroutine(ShowTutorialForExitWindow());
	}

	/// <summary>
	/// Reports the run with stars and score, then achievements and leaderboards. Quest
	/// achievements, the integration event and the level-ability reset happen only when the quest
	/// is finished. Of the score sources, only enemies, elite enemies and coins feed achievements;
	/// any other source is ignored.
	/// </summary>
	private void SendStatistics(bool isQuestFin)
	{
		OfflineNetworkEventManager.Get.FinishRunner(_levelId, _questId, isQuestFin, PlayerLevelInfo.Get.GetResultScore().StarCount, PlayerLevelInfo.Get.currentScore);

		if (isQuestFin)
		{
			PlayerAchievements.Get.ProcessGoal(ACHIEVEMENT_TYPE.ACHIEV_FINISH_QUEST, 1);
			IntegrationEventQuestComplete.Get.questId = _questId;
			IntegrationsManager.Get.SendEvent(IntegrationEventQuestComplete.Get);
		}

		PlayerAchievements.Get.ProcessGoal(ACHIEVEMENT_TYPE.ACHIEV_RUN_DISTANCE, (int)PlayerLevelInfo.Get.CurrentMeters);

		PlayerLeaderboards.Get.Process(Leaderboard.TYPE.SCORE, PlayerLevelInfo.Get.currentScore);
		PlayerLeaderboards.Get.Process(Leaderboard.TYPE.METERS, (int)PlayerLevelInfo.Get.CurrentMeters);



		foreach (var source in PlayerLevelInfo.Get.GetDetailedAmount())
		{
			switch (source.Key)
			{
				case PlayerLevelInfo.ScoreSource.ENEMY:
					PlayerAchievements.Get.ProcessGoal(ACHIEVEMENT_TYPE.ACHIEV_KILL_ENEMY, source.Value);
					break;

				case PlayerLevelInfo.ScoreSource.ELITE_ENEMY:
					PlayerAchievements.Get.ProcessGoal(ACHIEVEMENT_TYPE.ACHIEV_KILL_ELITE_ENEMY, source.Value);
					break;

				case PlayerLevelInfo.ScoreSource.COIN:
					PlayerAchievements.Get.ProcessGoal(ACHIEVEMENT_TYPE.ACHIEV_COLLECT_COINS, source.Value);
					break;
			}
		}

		if (isQuestFin) ResetLevelAbility();
	}

	/// <summary>
	/// Clears all three ability slots of the current location and saves them; an unknown location
	/// is left alone.
	/// </summary>
	private void ResetLevelAbility()
	{
		UserLocationData locationData = UserLocationsStorage.Get.getLocation(PlayerLevelInfo.Get.CurrentLocationId);
		if (locationData != null)
		{
			locationData.LevelAbilityId0 = 0;
			locationData.LevelAbilityId1 = 0;
			locationData.LevelAbilityId2 = 0;
			UserLocationsStorage.Get.SaveObject(locationData);
		}
	}

	/// <summary>
	/// Waits three frames before asking the map HUD, if present, to show its arrow.
	/// </summary>
	private IEnumerator ShowHelperArrowOnExitConfirm()
	{
		yield return null;
		yield return null;
		yield return null;
		if (MapHUD.Get != null) MapHUD.Get.ShowHelperArrowOnSMH();
	}

    #region Controller

    /// <summary>
    /// Static, so it is shared by every instance. Crossings are edge-detected: moving the axis from
    /// 0.2 to 0.8 switches forward once, and holding it at 0.8 does not repeat.
    /// </summary>
    static float prevAxis;

    void Update()
    {
        if(Input.GetAxis("Horizontal") > 0.5f && prevAxis <= 0.5f)
        {
           SwitchScreenStateForward();
        }

        if(Input.GetAxis("Horizontal") < -0.5f && prevAxis >= -0.5f)
        {
            SwitchScreenStateBackward();
        }

        prevAxis = Input.GetAxis("Horizontal");
    }

    #endregion
}
