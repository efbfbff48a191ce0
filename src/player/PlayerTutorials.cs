/*
 * Tracks each player's progress through tutorials and decides when a tutorial is shown. Tutorial
 * definitions come from TutorialStorage, and their sorted step lists give the order. Per-player
 * progress lives in UserTutorialsStorage as a record holding the tutorial id, the current step and
 * the step time, where step -1 marks a finished tutorial. Show checks weigh existence, quest and
 * meta-quest blocks and that record, then ask ScreenManager's tutorial screen to display the
 * tutorial. UpdateUserTutorial changes nothing without a record, so a record must be created
 * first, for example through CheckStartUserTutorial. Android TV devices use separate tutorial ids
 * or codes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using evbenia;
using evbenia.plugins;


namespace player
{
	public class PlayerTutorials
	{

		#region singlton
		private static PlayerTutorials _instance;
		/// <summary>
		/// Created on the first get and shared by every later caller.
		/// </summary>
		public static PlayerTutorials Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayerTutorials();
				}
				return _instance;
			}
		}
		#endregion    

		/// <summary>
		/// Read only by CheckNeedShowTutorialFarm; this class never sets it.
		/// </summary>
		public bool IsNeedShowTutorialFarm { get; set; }

		/// <summary>
		/// Creates and saves a record placed on the tutorial's first sorted step. Nothing is saved
		/// when the tutorial is unknown or has no steps, so callers that read the record afterwards
		/// can still find none.
		/// </summary>
		private void StartUserTutorial(int tutorialId)
		{
			TutorialStep firstStep = GetFirstStepForTutorial(tutorialId);
			if (firstStep == null)
			{
				return;
			}

			UserTutorialData newUserData = UserTutorialsStorage.Get.MakeNewObject();

			newUserData.TutorialId = tutorialId;
			newUserData.Step = firstStep.Step;
			newUserData.StepTime = GameInfo.Get.systemTimeToDouble();

			UserTutorialsStorage.Get.SaveObject(newUserData);
		}

		/// <summary>
		/// Starts the tutorial only when no record exists, so progress that is already saved,
		/// including a finished -1, is kept.
		/// </summary>
		public void CheckStartUserTutorial(int tutorialId)
		{
			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialId);

			if (userData != null)
			{
				return;
			}

			StartUserTutorial(tutorialId);
		}

		/// <summary>
		/// Returns the first entry of GetSortedSteps, or null when the tutorial is unknown or has
		/// no steps.
		/// </summary>
		private TutorialStep GetFirstStepForTutorial(int tutorialId)
		{
			TutorialData data = TutorialStorage.Get.GetTutorialData(tutorialId);
			if (data == null)
			{
				return null;
			}

			List<TutorialStep> steps = data.GetSortedSteps();
			if (steps.Count == 0)
			{
				return null;
			}

			return steps[0];
		}

		/// <summary>
		/// Sets the finished marker -1 that the show checks test; this does nothing if the player
		/// has no record.
		/// </summary>
		public void FinalizeTutorial(int tutorialId)
		{
			UpdateUserTutorial(tutorialId, -1);
		}

		/// <summary>
		/// Creates the record first when it is missing, so the -1 update has something to save. If
		/// the tutorial has no steps, that start is skipped and the update then does nothing.
		/// </summary>
		public void ForceFinilizeTutorial(int tutorialId)
		{
			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialId);
			if (userData == null)
			{
				StartUserTutorial(tutorialId);
			}
			UpdateUserTutorial(tutorialId, -1);
		}

		/// <summary>
		/// Returns silently for tutorials without a record. The shared IntegrationEventTutorialStep
		/// instance is filled by setData just before it is sent, so the event carries this tutorial
		/// and step.
		/// </summary>
		public void UpdateUserTutorial(int tutorialId, int step)
		{
			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialId);

			if (userData == null)
			{
				return;
			}

			userData.Step = step;
			userData.StepTime = (int)GameInfo.Get.systemTime;

			UserTutorialsStorage.Get.SaveObject(userData);

			IntegrationEventTutorialStep.Get.setData(tutorialId, step);
			IntegrationsManager.Get.SendEvent(IntegrationEventTutorialStep.Get);
		}

		public bool IsTutorialNeedShowByName(string tutorialName)
		{
			TutorialData data = TutorialStorage.Get.GetTutorialData(tutorialName);
			if (data == null)
			{
				return false;
			}

			return IsTutorialNeedShow(data.Id);
		}

		/// <summary>
		/// Checks run in this order: unknown tutorial, required quest not yet taken, meta-quest
		/// block, then progress. With no record, or with any saved step other than -1, the result
		/// is true; a saved step of 3 gives true and -1 gives false.
		/// </summary>
		public bool IsTutorialNeedShow(int tutorialId)
		{
			if (!IsTutorialExist(tutorialId))
			{
				return false;
			}

			if (IsTutorialBlockByQuestCondition(tutorialId))
			{
				return false;
			}

			if (IsTutorialBlockByMetaQuests(tutorialId))
			{
				return false;
			}

			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialId);
			if (userData == null)
			{
				return true;
			}

			if (userData.Step != -1)
			{
				return true;
			}

			return false;
		}

		public bool IsTutorialExist(int tutorialId)
		{
			return TutorialStorage.Get.GetTutorialData(tutorialId) != null;
		}
		/// <summary>
		/// Removing the record makes later checks treat the tutorial as never started.
		/// </summary>
		public void RestartTutorial(int tutorialId)
		{
			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialId);

			if (userData == null)
			{
				return;
			}
			UserTutorialsStorage.Get.RemoveObject(userData);
		}

		public TutorialStep GetNextStepForUserTutorial(int tutorialId)
		{
			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialId);
			if (userData == null)
			{
				return GetFirstStepForTutorial(tutorialId);
			}

			// A step is saved as it is shown: an unfinished tutorial whose last step was shown and
			// left undone shows that step again.
			TutorialStep nextStep = GetNextStepTutorial(tutorialId, userData.Step);
			if (nextStep == null)
			{
				// This also runs when the saved step is -1 or is missing from the step list, and
				// it assumes the tutorial data exists.
				return TutorialStorage.Get.GetTutorialData(tutorialId).GetTutorialStep(userData.Step);
			}
			return nextStep;
		}

		/// <summary>
		/// Scans the sorted steps linearly for currentStep and returns the entry after it. With
		/// steps 1, 2 and 5, currentStep 2 gives step 5, while currentStep 5 gives null. Null is
		/// also returned for an unknown tutorial or a step that is not in the list, such as -1.
		/// </summary>
		public TutorialStep GetNextStepTutorial(int tutorialId, int currentStep)
		{
			TutorialData tutor = TutorialStorage.Get.GetTutorialData(tutorialId);

			if (tutor == null)
			{
				return null;
			}

			List<TutorialStep> steps = tutor.GetSortedSteps();

			for (int i = 0; i < steps.Count; i++)
			{
				TutorialStep step = steps[i];
				if (step.Step == currentStep)
				{
					if ((i + 1) == steps.Count)
					{
						return null;
					}

					return steps[i + 1];
				}
			}

			return null;
		}

		/// <summary>
		/// A QuestId of 0 means there is no requirement. Otherwise the tutorial stays blocked until
		/// UserQuestStorage holds a record for that quest.
		/// </summary>
		private bool IsTutorialBlockByQuestCondition(int tutorialId)
		{
			TutorialData data = TutorialStorage.Get.GetTutorialData(tutorialId);
			if (data == null)
			{
				return false;
			}

			if (data.QuestId == 0)
			{
				return false;
			}

			bool isBlock = UserQuestStorage.Get.getUserQuest(data.QuestId) == null;
			return isBlock;
		}

		/// <summary>
		/// Two independent conditions, each skipped when its id is 0. The tutorial is blocked while
		/// the BlockByActiveMetaQuest meta quest is not active, or while the BlockByFinMetaQuest
		/// meta quest is not complete.
		/// </summary>
		private bool IsTutorialBlockByMetaQuests(int tutorialId)
		{
			TutorialData data = TutorialStorage.Get.GetTutorialData(tutorialId);
			if (data == null)
			{
				return false;
			}

			int idMetaQuest = data.BlockByActiveMetaQuest;
			if (idMetaQuest != 0 && !PlayerMetaQuest.Get.IsMetaQuestActive(idMetaQuest))
			{
				return true;
			}

			idMetaQuest = data.BlockByFinMetaQuest;
			if (idMetaQuest != 0 && !PlayerMetaQuest.Get.IsMetaQuestComplete(idMetaQuest))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Non-TV devices always get false here, whereas CheckHomeTutorWithAndroidTv uses
		/// "pvp_house" for them.
		/// </summary>
		public bool CheckHomeTutor()
		{
			if (DeviceInfo.Get.IsAndroidTV)
			{
				return CheckStartTutorialMetaGame("pvp_house_tv");
			}
			return false;

		}
		public bool CheckLocationTutorWithAndroidTv()
		{
			if (DeviceInfo.Get.IsAndroidTV)
			{
				return CheckStartTutorialMetaGame(TutorialNumber.FIRST_ENTER_LOCATION_TV);
			}
			else
			{
				return CheckStartTutorialMetaGame(TutorialNumber.FIRST_ENTER_LOCATION);
			}
		}

		public bool CheckEquipTutorWithAndroidTv()
		{
			if (DeviceInfo.Get.IsAndroidTV)
			{
				return CheckStartTutorialMetaGame(TutorialNumber.FIRST_ENTER_CHECKROOM_TV);
			}
			else
			{
				return CheckStartTutorialMetaGame(TutorialNumber.FIRST_ENTER_CHECKROOM);
			}
		}

		public bool CheckPVPTutorWithAndroidTv()
		{
			if (DeviceInfo.Get.IsAndroidTV)
			{
				return CheckStartTutorialMetaGame("pvp_robbery_tv");
			}
			else
			{
				return CheckStartTutorialMetaGame("pvp_robbery");
			}
		}

		public bool CheckHomeTutorWithAndroidTv()
		{
			if (DeviceInfo.Get.IsAndroidTV)
			{
				return CheckStartTutorialMetaGame("pvp_house_tv");
			}
			else
			{
				return CheckStartTutorialMetaGame("pvp_house");
			}
		}

		public bool CheckHomeCardTutorWithAndroidTv()
		{
			if (DeviceInfo.Get.IsAndroidTV)
			{
				return CheckStartTutorialMetaGame("pvp_buy_cards_tv");
			}
			else
			{
				return CheckStartTutorialMetaGame("pvp_buy_cards");
			}
		}

		/// <summary>
		/// Returns false while the tutorial screen is already showing, so a second tutorial does
		/// not open over it. When restart is set, the record is removed before the check, which
		/// lets a finished tutorial show again. Otherwise the result is ShowTutor's return value.
		/// </summary>
		public bool CheckStartTutorialMetaGame(TutorialNumber tutorialNumber, bool restart = false)
		{
			if (ScreenManager.Get.tutorial.IsShow())
			{
				return false;
			}
			if (restart)
			{
				RestartTutorial((int)tutorialNumber);
			}
			int idTutor = (int)tutorialNumber;

			if (IsTutorialNeedShow(idTutor))
			{
				return ScreenManager.Get.tutorial.ShowTutor((int)tutorialNumber);
			}

			return false;
		}

		/// <summary>
		/// A finished tutorial returns false here before restart is ever passed on, so restart
		/// cannot reopen a finished tutorial through this overload.
		/// </summary>
		public bool CheckStartTutorialMetaGame(string tutorialCode, bool restart = false)
		{
			TutorialData tutorialData = TutorialStorage.Get.GetTutorialData(tutorialCode);
			if (tutorialData == null)
			{
				return false;
			}

			UserTutorialData userTutorialData = UserTutorialsStorage.Get.GetTutorial(tutorialData.Id);

			if (userTutorialData != null && userTutorialData.Step == -1)
			{
				return false;
			}


			return CheckStartTutorialMetaGame((TutorialNumber)tutorialData.Id, restart);
		}

		/// <summary>
		/// The step code travels as the event's Data for TUTORIAL_STEP_UPDATE listeners.
		/// </summary>
		public void CheckUpdateTutorialMetaGame(string stepCode)
		{
			EventData newEventData = new EventData(null);
			newEventData.Data = stepCode;

			EventManager.Get.FireEvent(EngineEvent.TUTORIAL_STEP_UPDATE, newEventData);
			EventManager.Get.CommitSyncEvents();
		}

		/// <summary>
		/// Records HARD_TUTOR progress only while that tutorial still needs showing, and only for
		/// steps marked for saving on the server. A final step is stored as -1, which finishes the
		/// tutorial, but the offline network call and the integration event still receive the raw
		/// step number.
		/// </summary>
		public void SendStatisticsHardTutorial(int step)
		{
			int tutorialId = (int)TutorialNumber.HARD_TUTOR;

			if (!IsTutorialNeedShow(tutorialId))
			{
				return;
			}
			TutorialStep realStep = TutorialStorage.Get.GetTutorialData(tutorialId).GetTutorialStep(step);

			if (!realStep.IsNeedSaveOnServer())
			{
				return;
			}

			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialId);

			if (userData == null)
			{
				// Если не запущен самый обычный тутор, его нет в save'е, то по умолчанию ставим пустой тутор
				userData = UserTutorialsStorage.Get.MakeNewObject();
				userData.TutorialId = tutorialId;
			}

			userData.Step = realStep.IsFinalStep() ? -1 : step;
			userData.StepTime = GameInfo.Get.systemTimeToDouble();
			UserTutorialsStorage.Get.SaveObject(userData);
			OfflineNetworkEventManager.Get.TutorialStep(tutorialId, step);
			IntegrationEventTutorialStep.Get.setData(tutorialId, step);
			IntegrationsManager.Get.SendEvent(IntegrationEventTutorialStep.Get);
		}

		/// <summary>
		/// The result of the start check is ignored here.
		/// </summary>
		public void CheckNeedShowTutorialFarm()
		{
			if (!IsNeedShowTutorialFarm)
			{
				return;
			}
			if (DeviceInfo.Get.IsAndroidTV)
			{
				CheckStartTutorialMetaGame(TutorialNumber.FARM_QUEST_TV);
			}
			else
			{
				CheckStartTutorialMetaGame(TutorialNumber.FARM_QUEST);
			}
		}

		/// <summary>
		/// True only when a record exists and its step is -1.
		/// </summary>
		public bool CheckTutorialComplete(string tutorialCode)
		{
			TutorialData tutorialData = TutorialStorage.Get.GetTutorialData(tutorialCode);
			if (tutorialData == null)
			{
				return false;
			}

			UserTutorialData userTutorialData = UserTutorialsStorage.Get.GetTutorial(tutorialData.Id);

			if (userTutorialData != null && userTutorialData.Step == -1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Tries the location tutorial, then the equipment tutorial, then the farm tutorial. The
		/// first one shown hides the map interface and stops the chain; the equipment case passes
		/// EquipmentButtonWidget along with the hide call.
		/// </summary>
		public void CheckShowTutorialOnMapScreen()
		{
			if (CheckLocationTutorWithAndroidTv())
			{
				MapHUD.Get.SetVisibleInterface(false);
				return;
			}

			if (CheckEquipTutorWithAndroidTv())
			{
				MapHUD.Get.SetVisibleInterface(false, MapHUD.Get.EquipmentButtonWidget);
				return;
			}

			CheckNeedShowTutorialFarm();
		}

		/// <summary>
		/// True when the player has no record for the tutorial.
		/// </summary>
		public bool IsTutorialStart(int tutorialId)
		{
			return UserTutorialsStorage.Get.GetTutorial(tutorialId) == null;
		}

		/// <summary>
		/// Only START_APPLY_SHIELD_TUTORIAL leads to buying one BASE_SHIELD artikul with the
		/// default buy policy. Missing artikul data skips the purchase.
		/// </summary>
		public void CheckApplyShieldByTutorialStart(int tutorialId)
		{
			if (tutorialId != (int)TutorialNumber.START_APPLY_SHIELD_TUTORIAL)
			{
				return;
			}

			ArtikulData artikulData = ArtikulsStorage.Get.artikul(ArtikulsNumber.BASE_SHIELD);
			if (artikulData == null)
			{
				return;
			}

			ArtikulBuyCommand shieldBuyCommand = new ArtikulBuyCommand(artikulData.id, 1, BuyPolicy.Default(), null);
			shieldBuyCommand.Buy();
		}

		/// <summary>
		/// The first step's int value selects a scroll element in the open enter-location screen,
		/// and the result is true only when that element is found.
		/// </summary>
		public bool IsShowTutorCollectItemStart()
		{
			if (!IsTutorialNeedShow((int)TutorialNumber.COLLECT_ITEM_TUTOR))
			{
				return false;
			}

			TutorialStep step = GetFirstStepForTutorial((int)TutorialNumber.COLLECT_ITEM_TUTOR);
			EnterLocationOpened locationOpened = EnterLocationHUD.Get.enterLocationOpened;
			UIRect widget = locationOpened.canFindScroll.GetRectScrollElement(step.GetIntValue());

			return widget != null;
		}

		/// <summary>
		/// Makes sure a record exists, then jumps the saved step to stepCode's step when the step
		/// after the saved one has a different code; no event is sent. For example, saved step 2
		/// with next step 3 coded "b", and stepCode "d" mapped to step 5, saves step 5. Nothing
		/// changes when there is no next step, for example when the tutorial is finished or on its
		/// last step.
		/// </summary>
		public void ForceStepForTutorial(string tutorialCode, string stepCode)
		{
			TutorialData tutorialData = TutorialStorage.Get.GetTutorialData(tutorialCode);
			if (tutorialData == null)
			{
				return;
			}

			CheckStartUserTutorial(tutorialData.Id);
			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialData.Id);

			TutorialStep nextStepTutorial = GetNextStepTutorial(tutorialData.Id, userData.Step);
			if (nextStepTutorial == null)
			{
				return;
			}

			if (nextStepTutorial.Code != stepCode)
			{
				TutorialStep needStep = tutorialData.GetTutorialStep(stepCode);
				if (needStep != null)
				{
					userData.Step = needStep.Step;
					UserTutorialsStorage.Get.SaveObject(userData);
				}
			}
		}

		/// <summary>
		/// Unlike ForceStepForTutorial, compares stepCode's step with the saved step itself and
		/// saves only when they differ. It still returns early unless a next step exists.
		/// </summary>
		public void SetTutorStep(string tutorialCode, string stepCode)
		{
			TutorialData tutorialData = TutorialStorage.Get.GetTutorialData(tutorialCode);
			if (tutorialData == null)
			{
				return;
			}

			this.CheckStartUserTutorial(tutorialData.Id);
			UserTutorialData userData = UserTutorialsStorage.Get.GetTutorial(tutorialData.Id);

			TutorialStep nextStepTutorial = this.GetNextStepTutorial(tutorialData.Id, userData.Step);
			if (nextStepTutorial == null)
			{
				return;
			}

			TutorialStep needStep = tutorialData.GetTutorialStep(stepCode);
			if (needStep != null)
			{
				if (userData.Step == needStep.Step)
				{
					return;
				}

				userData.Step = needStep.Step;
				UserTutorialsStorage.Get.SaveObject(userData);
			}
		}
	}
}
