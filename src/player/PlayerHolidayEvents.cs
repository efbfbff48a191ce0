/*
 * Tracks the player's progress through timed holiday events and the extra level drops that feed
 * them. A timer listener compares server time with each event definition's window and starts,
 * restarts or force-stops the matching stored user event. Listeners for collection progress and
 * additional level drops check whether the current step's goal is met and then advance the step. A
 * step of type 1 counts one artikul up to the step's count, and a step of type 2 is met when every
 * artikul of a set has been gathered. In run mode, step changes go to the per-level copy in
 * HolidayEventLevelController; outside it, they go to the saved user event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using evbenia;

namespace player
{
    public class PlayerHolidayEvents
    {
        
        /// <summary>
        /// Maps event id to a map of artikul id to the count gathered in the current run. It stays
        /// null until ResetStatisticInfo runs, and AddStatisticData records nothing while it is
        /// null.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> _statisticInfo;
        private static PlayerHolidayEvents _instance;

        public PlayerHolidayEvents(){}

        /// <summary>
        /// Creates the shared instance on first access; later calls return the same object, so the
        /// statistics map is shared by every caller that uses Get.
        /// </summary>
        public static PlayerHolidayEvents Get
        {
            get {
                if (_instance == null)
                {
                    _instance = new PlayerHolidayEvents();
                }
                return _instance;
            }            
        }

        //setup
        public void Setup()
        {
            
            // No handler runs until Setup is called. Collection-progress and additional-drop
            // events share one handler, which tells them apart by eventType.
            EventManager.Get.AddListener(EngineEvent.TIMER_UPDATE,OnHolidayEventTimerUpdate);
            EventManager.Get.AddListener(EngineEvent.GAME_COLLECTIONS_PROGRESS_HAS_CHANGED,OnHolidayEventStatusUpdate);
            EventManager.Get.AddListener(EngineEvent.LEVEL_DROP_ADDITIONAL_ITEMS_EXIST,OnHolidayEventStatusUpdate);
        }

        /// <summary>
        /// Gathers every reward entry into one CommandResult and applies it once. An unknown event
        /// id does nothing. The event's needTakeReward flag is left unchanged; SetStateTakeReward
        /// clears it separately.
        /// </summary>
        public void ApplyHolidayEventReward(int eventId)
        {
            HolidayEventData eventData = HolidayEventStorage.Get.GetEvent(eventId);
            if (eventData == null)
            {
                return;
            }
            evbenia.network.CommandResult result = new evbenia.network.CommandResult(0);
            for (int i = 0; i < eventData.rewards.Count;i++)
            {
                HolidayEventRewardData reward = eventData.rewards[i];
                result.changeArtikul(reward.artikulId, reward.count);
            }
            result.apply(evbenia.network.CommandResult.defaultApplyParams);
        }

        /// <summary>
        /// Reads the saved drop count for one event, step and artikul key, and gives 0 when nothing
        /// has been saved for that key.
        /// </summary>
        public int GetCountUserDrop(int eventId, int stepId, int artikulId)
        {
            UserHolidayDropData userDropData  = UserHolidayDropStorage.Get.GetItem(eventId,stepId,artikulId);
            if (userDropData == null)
            {
                return 0;
            }
            return userDropData.count;
        }

        /// <summary>
        /// Used for type-2 steps. It returns false if the artikul is not in the step's set.
        /// Otherwise the total is the saved count plus the items in the current run's result bonus.
        /// That total is always pushed to the level controller, and the method returns true once it
        /// reaches the count CheckArtikulInSet reports. Example: 2 saved, 1 in the run, reported
        /// count 3, so 3 &gt;= 3 and it returns true.
        /// </summary>
        private bool CheckArtikulsCollectForSet(HolidayEventStepData eventStep, int artikulId)
        {
            int allCount;
            bool isArtikulInSet = PlayerCollections.Get.CheckArtikulInSet(eventStep.value,artikulId,out allCount);
            if (!isArtikulInSet)
            {
                return false;
            }
            int countItemsInResult = RunModeBonusManager.Get.GetCountItemsInResultBonus(artikulId);
            int countDrop = GetCountUserDrop(eventStep.eventId,eventStep.id,artikulId) + countItemsInResult;
            HolidayEventLevelController.Get.SetDropDataForEvent(eventStep.eventId,eventStep.id,artikulId,countDrop);
            return countDrop >= allCount;
        }

        /// <summary>
        /// Chooses the check by step type. A type-1 step only reacts when artikulId equals the
        /// step's value. Its total is the saved count plus the run bonus; the run part is recorded
        /// in the statistics and the total is pushed to the level controller. Example: count 5, 3
        /// saved, 2 in the run gives 5, so the step is met. A type-2 step needs a positive
        /// artikulId. Every other case returns false.
        /// </summary>
        private bool CheckUpdateHolidayEventDrop(HolidayEventStepData eventStep, int artikulId)
        {
            
            if (eventStep.type == 1 && eventStep.value == artikulId)
            {
                int countItemsInResult = RunModeBonusManager.Get.GetCountItemsInResultBonus(eventStep.value);
                int countDrop = GetCountUserDrop(eventStep.eventId,eventStep.id,artikulId) + countItemsInResult;
                AddStatisticData(eventStep.eventId,eventStep.value,countItemsInResult);
                HolidayEventLevelController.Get.SetDropDataForEvent(eventStep.eventId,eventStep.id,artikulId,countDrop);
                return countDrop >= eventStep.count;
            }
            else if (eventStep.type == 2 && artikulId > 0)
            {
                return CheckArtikulsCollectForSet(eventStep,artikulId);
            }
            return false;
        }

        /// <summary>
        /// Gives 0 for an unknown event. Otherwise the event data decides the next step id, and -1
        /// is treated elsewhere as the end of the event.
        /// </summary>
        private int GetNextStepIdForEvent(int eventId, int currentStepId)
        {
            HolidayEventData eventData = HolidayEventStorage.Get.GetEvent(eventId);
            if (eventData == null)
            {
                return 0;
            }
            return eventData.GetNextStepId(currentStepId);
        }

        /// <summary>
        /// Moves the event on by one step, reading and writing the same place that
        /// GetCurrentEventStepId reads. In run mode only the level copy changes and nothing is
        /// saved here; if there is no level copy, nothing happens. Outside run mode the user event
        /// is changed and saved. When the next step is -1, the event becomes inactive and waits for
        /// its reward.
        /// </summary>
        private void UpdateStateEvent(UserHolidayEventData userEvent)
        {
            int nextEventStepId = GetNextStepIdForEvent(userEvent.eventId,GetCurrentEventStepId(userEvent));
            // A missing ScreenManager counts as being outside run mode.
            bool isRunMode = ScreenManager.Get != null && ScreenManager.Get.isRunMode;
            if (isRunMode)
            {
                HolidayEventLevelData eventLevelData = HolidayEventLevelController.Get.GetEvent(userEvent.eventId);
                if (eventLevelData == null)
                {
                    return;
                }
                eventLevelData.Step = nextEventStepId;
                if (eventLevelData.Step == -1)
                {
                    eventLevelData.isActive = false;
                    eventLevelData.needTakeReward = true;
                }
            }
            else
            {
                userEvent.Step = nextEventStepId;
                if (userEvent.Step == -1)
                {
                    userEvent.isActive = false;
                    userEvent.needTakeReward = true;
                }
                UserHolidayEventStorage.Get.SaveObject(userEvent);
            }
        }

        /// <summary>
        /// Matches the branch used in UpdateStateEvent so that both read and write the same step.
        /// In run mode, a missing level copy gives 0.
        /// </summary>
        private int GetCurrentEventStepId(UserHolidayEventData userEvent)
        {
            bool isRunMode = ScreenManager.Get != null && ScreenManager.Get.isRunMode;
            if (isRunMode)
            {
                HolidayEventLevelData eventLevelData = HolidayEventLevelController.Get.GetEvent(userEvent.eventId);
                if (eventLevelData == null)
                {
                    return 0;
                }
                return eventLevelData.Step;
            }
            return userEvent.Step;
        }
      

        private void OnHolidayEventStatusUpdate(EngineEvent eventType, EventData eventParams)
        {
            ItemAdditionLevelDrop addItemDrop = eventParams.Data as ItemAdditionLevelDrop;
            // Additional drops from any other group are ignored. Collection-progress events pass
            // this test, and so do drop events whose Data is not an ItemAdditionLevelDrop.
            if (eventType == EngineEvent.LEVEL_DROP_ADDITIONAL_ITEMS_EXIST && 
                addItemDrop != null && 
                addItemDrop.GroupType != TypeAdditionnalLevelDrop.HolidayEvent)
            {
                return;
            }

            // Only active user events are checked, each against the step that is current for the
            // present mode.
            for (int i = 0; i < UserHolidayEventStorage.Get.Size();i++)
            {
                UserHolidayEventData userEvent = UserHolidayEventStorage.Get.ObjectAt(i);
                if (!userEvent.isActive)
                {
                    continue;
                }
                // When Data is not an ItemAdditionLevelDrop, as with the boxed int a
                // collection-progress event carries, artikulId is 0. With 0, a type-2 check
                // returns false, and a type-1 check only matches a step whose value is 0.
                int artikulId = addItemDrop != null ? addItemDrop.ArtikulId : 0 ;
                // The step may be null if its id is not found in the event data; such events are
                // skipped.
                HolidayEventStepData eventStep = GetHolidayEventStepData(userEvent.eventId,GetCurrentEventStepId(userEvent));
                if (eventStep == null)
                {
                    continue;
                }
                // The check also pushes drop totals to the level controller, even when the goal is
                // not yet met.
                bool isUpdate = CheckUpdateHolidayEventDrop(eventStep,artikulId);

                // True for every event type except collection progress. Only those events fire
                // HOLIDAY_EVENTS_HAS_CHANGED and commit the sync when a goal is met.
                bool isNotResetToStartEvents = eventType != EngineEvent.GAME_COLLECTIONS_PROGRESS_HAS_CHANGED;
                if (isNotResetToStartEvents && isUpdate)
                {
                    EventManager.Get.FireEvent(EngineEvent.HOLIDAY_EVENTS_HAS_CHANGED,null);
                    EventManager.Get.CommitSyncEvents();
                }

                // A type-1 step advances as soon as its drop total reaches its count.
                if (eventStep.type == 1 && isUpdate)
                {
                    UpdateStateEvent(userEvent);
                }
                
                // A type-2 step only advances on a collection-progress event. For that event, Data
                // must be a boxed int holding a set id, and the step advances when that id equals
                // the step's value.
                if (eventStep.type == 2 && !isNotResetToStartEvents)
                {
                    int collectionId = (int)eventParams.Data;
                    if (collectionId == eventStep.value)
                    {
                        UpdateStateEvent(userEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites, rather than adds to, the saved count for an artikul under the event's saved
        /// step, creating the record if needed. It then checks the step's goal and advances when it
        /// is met. It always uses userEvent.Step and never the run-mode level copy. Unknown or
        /// inactive events are ignored.
        /// </summary>
        public void UpdateStatusAndDropFromEvent(int eventId,int artikulId, int count)
        {
            UserHolidayEventData userEvent = UserHolidayEventStorage.Get.GetUserEvent(eventId);
            if (userEvent == null)
            {
                return;
            }
            if (!userEvent.isActive)
            {
                return;
            }
            // Counts are keyed by event, step and artikul, so each step keeps its own counts and a
            // new step starts from zero.
            UserHolidayDropData userDrop = UserHolidayDropStorage.Get.GetItem(userEvent.eventId, userEvent.Step, artikulId);
            if (userDrop == null)
            {
                userDrop = UserHolidayDropStorage.Get.MakeNewObject();
                userDrop.eventId = eventId;
                userDrop.stepId  = userEvent.Step;
                userDrop.artikulId = artikulId;
                userDrop.count = count;
            }
            else
            {
                userDrop.count = count;
            }
            UserHolidayDropStorage.Get.SaveObject(userDrop);
            HolidayEventStepData eventStep = GetHolidayEventStepData(userEvent.eventId,userEvent.Step);
            bool isUpdate = CheckUpdateHolidayEventDrop(eventStep,artikulId) ;
            if (isUpdate)
            {
                UpdateStateEvent( userEvent);
            }
        }

        /// <summary>
        /// Starts or restarts a user event with the definition's id and time window and clears
        /// isForceStop. needTakeReward is set here too, but the reward checks only look at it once
        /// the event is inactive. The event is also registered for levels and then saved.
        /// </summary>
        private void SetDataForUserEvent(UserHolidayEventData userEvent, HolidayEventData eventData, bool needResetStep)
        {
            userEvent.eventId = eventData.id;
            userEvent.isActive = true;
            userEvent.needTakeReward = true;
            userEvent.isForceStop = false;
            userEvent.timeStartLife = eventData.timeStart;
            userEvent.timeLifeEnd = eventData.timeEnd;
            // The step is only moved to the first defined step when a reset is requested and the
            // event has steps. Otherwise the existing step is kept.
            if (eventData.steps.Count > 0 && needResetStep)
            {
                userEvent.Step = eventData.steps[0].id;
            }
            HolidayEventLevelController.Get.AddLevelHolidayEvent(userEvent.eventId);
            UserHolidayEventStorage.Get.SaveObject(userEvent);
        }


        /// <summary>
        /// Runs while server time is inside the event's window. An active event is left alone. A
        /// new event is created and starts at the first step. An inactive event whose reward was
        /// taken and which was not force-stopped stays finished. Any other event restarts only if
        /// it was force-stopped or its time window differs from the definition.
        /// </summary>
        private void CheckStartOrRestartUserHolidayEvent(HolidayEventData holidayEvent, UserHolidayEventData userHolidayEvent)
        {
            if (userHolidayEvent != null  && userHolidayEvent.isActive)
            {
                return;
            }

            // An event that finished with its reward still pending passes this test. It only
            // restarts if the definition's window has changed.
            if (userHolidayEvent != null && !userHolidayEvent.needTakeReward && !userHolidayEvent.isForceStop)
            {
                return;
            }

            if (userHolidayEvent == null)
            {
                UserHolidayEventData newUserEvent = UserHolidayEventStorage.Get.MakeNewObject();
                SetDataForUserEvent(newUserEvent,holidayEvent,true);
                return;
            }

            // Time fields that are still zero take the definition's values, so they do not count
            // as a changed window below.
            if (userHolidayEvent.timeStartLife == 0)
            {
                userHolidayEvent.timeStartLife = holidayEvent.timeStart;
                UserHolidayEventStorage.Get.SaveObject(userHolidayEvent);
            }

            if (userHolidayEvent.timeLifeEnd == 0)
            {
                userHolidayEvent.timeLifeEnd = holidayEvent.timeEnd;
                UserHolidayEventStorage.Get.SaveObject(userHolidayEvent);
            }
            bool isNotEqualTimeEvent = userHolidayEvent.timeStartLife != holidayEvent.timeStart;
            bool isNotEqualTimeLifeEvent = userHolidayEvent.timeLifeEnd != holidayEvent.timeEnd;

            // Progress is reset only when both the start and the end changed. Example: if only
            // timeEnd was extended, the event restarts but keeps its step. A force-stopped event
            // with an unchanged window also resumes at its saved step.
            if (isNotEqualTimeEvent || isNotEqualTimeLifeEvent || userHolidayEvent.isForceStop)
            {
                SetDataForUserEvent(userHolidayEvent,holidayEvent,isNotEqualTimeEvent && isNotEqualTimeLifeEvent);
            }
           
        }

        /// <summary>
        /// Runs while server time is outside the window or the content is blocked. An active event
        /// is stopped, needTakeReward is cleared so no reward stays pending, and isForceStop is set
        /// so a later window can revive it. Its level copy is removed and listeners are notified.
        /// Null or inactive events are left alone.
        /// </summary>
        private void CheckFinalHolidayEvent(UserHolidayEventData userEvent)
        {
            if (userEvent == null)
            {
                return;
            }
            if (!userEvent.isActive)
            {
                return;
            }
            userEvent.isActive = false;
            userEvent.needTakeReward = false;
            userEvent.isForceStop = true;
            UserHolidayEventStorage.Get.SaveObject(userEvent);
            HolidayEventLevelController.Get.DeleteLevelHolidayEvent(userEvent.eventId);
            EventManager.Get.FireEvent(EngineEvent.HOLIDAY_EVENTS_HAS_CHANGED,null);
            EventManager.Get.CommitSyncEvents();
        }

        private void OnHolidayEventTimerUpdate(EngineEvent eventType, EventData parametrs)
        {
            if (eventType != EngineEvent.TIMER_UPDATE)
            {
                return;
            }
            double currentServerTime = GameInfo.Get.systemTime;
            for (int i = 0; i < HolidayEventStorage.Get.Size(); i++)
            {
                HolidayEventData holidayEvent = HolidayEventStorage.Get.ObjectAt(i);
                UserHolidayEventData userEvent = UserHolidayEventStorage.Get.GetUserEvent(holidayEvent.id);
                // Both ends of the window are inclusive: a time equal to timeStart or timeEnd
                // counts as inside. Blocked group content is treated as outside the window.
                if (currentServerTime < holidayEvent.timeStart ||
                    currentServerTime > holidayEvent.timeEnd ||
                    holidayEvent.isBlockedGroupContent)
                {
                    CheckFinalHolidayEvent(userEvent);
                }
                else
                {
                    CheckStartOrRestartUserHolidayEvent(holidayEvent,userEvent);

                }
            }
        }

        /// <summary>
        /// Returns true only for a stored user event that is active; an event finished with a
        /// pending reward returns false.
        /// </summary>
        public bool IsHolidayEventActive(int eventId)
        {
            UserHolidayEventData userEvent = UserHolidayEventStorage.Get.GetUserEvent(eventId);
            if (userEvent == null)
            {
                return false;
            }
            return userEvent.isActive;
        }

        /// <summary>
        /// Searches the event's steps in order for the id. It gives null for an unknown event or
        /// step id.
        /// </summary>
        private HolidayEventStepData GetHolidayEventStepData(int eventId, int stepId)
        {
            HolidayEventData eventData = HolidayEventStorage.Get.GetEvent(eventId);
            if (eventData == null)
            {
                return null;
            }
            for (int i = 0; i < eventData.steps.Count; i++)
            {
                HolidayEventStepData step = eventData.steps[i];
                if (step.id == stepId)
                {
                    return step; 
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the first drop entry that matches both location and artikul, and turns its chance
        /// into a fraction: 25 becomes 0.25. -1 means this location has no drop for the artikul.
        /// </summary>
        private float GetChanceForDropItemInLocation(int eventId, int locationId,int artikulId)
        {
            HolidayEventData eventData = HolidayEventStorage.Get.GetEvent(eventId);
            if (eventData == null)
            {
                return -1;
            }
            for (int i = 0; i < eventData.drops.Count; i++)
            {
                HolidayEventDropData drop = eventData.drops[i];
                if (drop.locationId == locationId && drop.artikulId == artikulId)
                {
                    return drop.chance / 100f;    
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds the description of one extra level drop. It gives null when the current location
        /// has no chance for the artikul, or when a type-2 set is already complete.
        /// </summary>
        private ItemAdditionLevelDrop GetDropItem(HolidayEventStepData stepEvent, int artikulId)
        {
            float chance = GetChanceForDropItemInLocation(stepEvent.eventId, PlayerLevelInfo.Get.CurrentLocationId,artikulId);
            if (chance == -1)
            {
                return null;
            }

            if (stepEvent.type == 2 && CheckArtikulsCollectForSet(stepEvent, artikulId))
            {
              return null;  
            }
            
            ItemAdditionLevelDrop itemDrop = new ItemAdditionLevelDrop();
            ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
            // ObjectId keeps its default when the artikul is unknown or has no prefab.
            if (artikulData != null && artikulData.prefabId != 0)
            {
                itemDrop.ObjectId = artikulData.prefabId;
            }
            itemDrop.ArtikulId = artikulId;
            itemDrop.GroupType = TypeAdditionnalLevelDrop.HolidayEvent;
            // For type 1, CountCollected holds the step's target count. For type 2, it holds the
            // count CheckArtikulInSet returns for the set.
            if (stepEvent.type == 1)
            {
                itemDrop.CountCollected = stepEvent.count;
            }else if (stepEvent.type == 2)
            {
                int countCollected;
                PlayerCollections.Get.CheckArtikulInSet(stepEvent.value,artikulId,out countCollected);
                itemDrop.CountCollected = countCollected;
            }
            itemDrop.ChanceDrop = chance;
            itemDrop.UserItemCount =  GetCountUserDrop(stepEvent.eventId, stepEvent.id, artikulId);
            return itemDrop;
        }

        

        /// <summary>
        /// Lists the extra drops for the current level. Steps are read from the level copies in
        /// HolidayEventLevelController, so progress made during the run is reflected. Active events
        /// without a level copy or a known step are skipped.
        /// </summary>
        public List<ItemAdditionLevelDrop> GetHolidayEventsLevelDrops()
        {
            List<ItemAdditionLevelDrop> dropItems = new List<ItemAdditionLevelDrop>();
            for (int i = 0; i < UserHolidayEventStorage.Get.Size();i++)
            {
                UserHolidayEventData userEvent = UserHolidayEventStorage.Get.ObjectAt(i);
                if (!userEvent.isActive)
                {
                    continue;
                }
                HolidayEventLevelData levelEvent = HolidayEventLevelController.Get.GetEvent(userEvent.eventId);
                if (levelEvent == null)
                {
                    continue;
                }
                HolidayEventStepData eventStep = GetHolidayEventStepData(userEvent.eventId,levelEvent.Step);
                if (eventStep == null)
                {
                    continue;
                }
                ItemAdditionLevelDrop itemDrop = null;
                if (eventStep.type == 1)
                {
                    itemDrop = GetDropItem(eventStep, eventStep.value);
                    if (itemDrop != null)
                    {
                        dropItems.Add(itemDrop);
                    }
                }
                else if (eventStep.type == 2)
                {
                    // A type-2 step can give one drop for each artikul in its set; GetDropItem
                    // leaves out those with no chance here and those whose set is complete.
                    List<int> artikuls = PlayerCollections.Get.GetArtikulsInSet(eventStep.value);
                    if(artikuls == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < artikuls.Count; j++)
                    {
                        itemDrop = GetDropItem(eventStep,artikuls[j]);
                        if (itemDrop != null)
                        {
                            dropItems.Add(itemDrop);
                        }
                    }
                }
            }
            return dropItems;
        }

        /// <summary>
        /// Gives -1 when the event is neither active nor waiting for its reward, or its definition
        /// is unknown, and 100 once the step is -1. Otherwise the total is the sum of all step
        /// counts. Steps with an id below the current one count in full, and type-1 steps at or
        /// after it add their saved drops under the current step. This assumes step ids rise along
        /// the sequence. Example: step 1 needs 10 and step 2 needs 5; at step 2 with 3 saved, 13/15
        /// rounds to 87.
        /// </summary>
        public int GetPercentFinalEvent(int eventId)
        {
            UserHolidayEventData userEvent = UserHolidayEventStorage.Get.GetUserEvent(eventId);
            if (!userEvent.isActive && !userEvent.needTakeReward)
            {
                return -1;   
            }
            if (userEvent.Step == -1)
            {
                return 100; //done all event!!!
            }
            HolidayEventData holidayEvent = HolidayEventStorage.Get.GetEvent(eventId);
            if (holidayEvent == null)
            {
                return -1;
            }
            int countStepsEvent = 0;
            int successCount = 0;
            for (int i = 0; i < holidayEvent.steps.Count; i++)
            {
                HolidayEventStepData stepEvent = holidayEvent.steps[i];
                countStepsEvent += stepEvent.count;
                if (userEvent.Step > stepEvent.id)
                {
                    successCount += stepEvent.count;    
                }
                else if (stepEvent.type == 1)
                {
                    successCount += GetCountUserDrop(userEvent.eventId, userEvent.Step, stepEvent.value);
                }

            }
            float percent = ((float)successCount / (float)countStepsEvent) * 100;
            return  Mathf.RoundToInt(percent);
        }


        /// <summary>
        /// Splits the event's rewards: an artikul with typeID 33 goes to clothes, and if several
        /// match, the last one wins. All others go into the list. Unknown artikuls are skipped. An
        /// unknown event gives null, with clothes left null.
        /// </summary>
        public List<ArtikulData> GetRewardsForEvent(int eventId, out ArtikulData clothes)
        {
            clothes = null;
            HolidayEventData holidayEvent = HolidayEventStorage.Get.GetEvent(eventId);
            if (holidayEvent == null)
            {
                return null;
            }
            
            List<ArtikulData> rewards = new List<ArtikulData>();
            for (int i = 0; i < holidayEvent.rewards.Count; i++)
            {
                HolidayEventRewardData rewardData = holidayEvent.rewards[i];
                ArtikulData artikulData = ArtikulsStorage.Get.artikul(rewardData.artikulId);
                if (artikulData == null)
                {
                    continue;
                }
                if (artikulData.typeID == 33)
                {
                    clothes = artikulData;
                }
                else
                {
                    rewards.Add(artikulData);    
                }
            }
            return rewards;
        }

        //get list of locations id
        private List<int> GetLocationsDropForStep(int eventId, int stepId, int artikulId)
        {
            // Gives null for an unknown event, an event with no drops, an unknown step, or a step
            // type other than 1 or 2. A type-1 step asked about a different artikul gives an empty
            // list.
            HolidayEventData eventData = HolidayEventStorage.Get.GetEvent(eventId);
            if (eventData == null)
            {
                return null;
            }
            if (eventData.drops.Count == 0)
            {
                return null;
            }
            HolidayEventStepData eventStep = eventData.GetStepById(stepId);
            if (eventStep == null)
            {
                return null;
            }
            List<int> locations = new List<int>();
            if (eventStep.type == 1)
            {
                if (eventStep.value != artikulId)
                {
                   return  locations;
                }
                // Every drop entry for the step's artikul adds its location, so a location listed
                // twice appears twice.
                for (int i = 0; i < eventData.drops.Count; i++)
                {
                    HolidayEventDropData dropData = eventData.drops[i];
                    if (dropData.artikulId == eventStep.value)
                    {
                        locations.Add(dropData.locationId);        
                    }
                }
                return locations;
            }else if (eventStep.type == 2)
            {
                // Each matching entry repeats the set-completion check, and that check also pushes
                // drop totals to the level controller each time.
                for (int i = 0; i < eventData.drops.Count; i++)
                {
                    HolidayEventDropData dropData = eventData.drops[i];
                    if (dropData.artikulId != artikulId)
                    {
                        continue;
                    }
                    if (CheckArtikulsCollectForSet(eventStep,dropData.artikulId))//если уже собраны все по сету то нет дропа на локации
                    {
                        continue;
                    }
                    locations.Add(dropData.locationId);
                }
                return locations;
            }
            return null;
        }

        /// <summary>
        /// Picks a random location for the player to look for an artikul, and gives -1 when none is
        /// known. Closed locations that cannot be unlocked by real currency are removed. Open
        /// locations that are not locked by time or blocked by a quest become preferred. If none
        /// are preferred, the pick falls back to every remaining location, including closed ones
        /// that can be unlocked and open ones that are blocked.
        /// </summary>
        public int GetLocationForSearchItem(int eventId, int stepId, int artikulId)
        {
            List<int> locations = GetLocationsDropForStep(eventId,stepId,artikulId);
            if (locations == null || locations.Count == 0)
            {
                return -1;
            }
            List<int> locationsWhereCanMove = new List<int>();
            for (int i = 0; i < locations.Count; i++)
            {
                int locationId = locations[i];
                LocationData location = LocationsStorage.Get.getLocation(locationId);
                if (location == null)
                {
                    continue;
                }
                if (!location.IsOpened())
                {
                    if (!location.IsCanUnlockByReal())
                    {
                        // Stepping i back after RemoveAt keeps the loop on the element that moved
                        // into this index.
                        locations.RemoveAt(i);
                        i--;
                    }  
                }                
                else
                {
                   
                    
                    
                        if (PlayerLocation.instance.IsLocationLockedByTime(locationId))
                        {
                            continue;
                        }
                        // The Second field of the forcing-quest data is used as the quest id for
                        // the entry check.
                        int questId = PlayerQuest.Instance.GetForcingQuestData(locationId).Second;
                        if (PlayerQuest.Instance.IsQuestBlockedEnterByLocationCondition(questId, locationId))
                        {
                            continue;
                        }
                        locationsWhereCanMove.Add(locationId);
                   
                }
            }

            if (locationsWhereCanMove.Count == 0)
            {
                if(locations.Count == 0) return -1;

                // The int overload of Random.Range excludes its upper bound, so the index always
                // falls inside the list.
                int findSimpleIndex = UnityEngine.Random.Range(0, locations.Count);
                return locations[findSimpleIndex];
            }
            int findIndex = UnityEngine.Random.Range(0, locationsWhereCanMove.Count);
            return locationsWhereCanMove[findIndex];
        }

        /// <summary>
        /// Collects the prefab ids of artikuls that can drop in the current location for each
        /// active event. Unlike GetHolidayEventsLevelDrops, it reads the saved userEvent.Step and
        /// not the level copy. The same prefab can appear more than once across events.
        /// </summary>
        public List<int> Get3dObjectsForDropEvent()
        {
            List<int> itemsId = new List<int>();
            for (int i = 0; i < UserHolidayEventStorage.Get.Size();i++)
            {
                UserHolidayEventData userEvent = UserHolidayEventStorage.Get.ObjectAt(i);
                if (!userEvent.isActive)
                {
                    continue;
                }
                HolidayEventStepData eventStep = GetHolidayEventStepData(userEvent.eventId,userEvent.Step);
                if (eventStep == null)
                {
                    continue;
                }
                float chance = 0;
                if (eventStep.type == 1)
                {
                    chance = GetChanceForDropItemInLocation(userEvent.eventId, PlayerLevelInfo.Get.CurrentLocationId, eventStep.value );
                    ArtikulData artikulData = ArtikulsStorage.Get.artikul(eventStep.value);
                    if (artikulData != null && artikulData.prefabId != 0 && chance != -1)
                    {
                        itemsId.Add(artikulData.prefabId);
                    }
                }else if (eventStep.type == 2)
                {
                    List<int> artikuls = PlayerCollections.Get.GetArtikulsInSet(eventStep.value);
                    if (artikuls == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < artikuls.Count; j++)
                    {
                        ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikuls[j]);
                        // Artikuls whose set is already complete add no prefab; the check also
                        // pushes drop totals to the level controller.
                        if (CheckArtikulsCollectForSet(eventStep, artikulData.id))
                        {
                            continue;
                        }
                        chance = GetChanceForDropItemInLocation(userEvent.eventId, PlayerLevelInfo.Get.CurrentLocationId, artikulData.id);
                        if (artikulData.prefabId != 0 && chance != -1)
                        {
                            itemsId.Add(artikulData.prefabId);
                        }
                    }
                }
            }
            return itemsId;
        }

        /// <summary>
        /// True when any event is inactive with its reward still pending, which is the state
        /// UpdateStateEvent leaves after the last step. Force-stopped events have needTakeReward
        /// cleared, so they are not counted.
        /// </summary>
        public bool IsNeedShowRewardEvents()
        {
            for (int i = 0; i < UserHolidayEventStorage.Get.Size(); i++)
            {
                UserHolidayEventData userEvent = UserHolidayEventStorage.Get.ObjectAt(i);
                if (!userEvent.isActive && userEvent.needTakeReward)
                {
                    return true;
                }
            }
            return false;
        }

        private bool ExistActiveEvents()
        {
            for (int i = 0; i < UserHolidayEventStorage.Get.Size();i++)
            {
                UserHolidayEventData userEvent = UserHolidayEventStorage.Get.ObjectAt(i);
                if (userEvent.isActive)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True while any event is running or waiting for its reward to be taken.
        /// </summary>
        public bool HaveActiveEvent()
        {
            return ExistActiveEvents() || IsNeedShowRewardEvents();
        }

        /// <summary>
        /// Replaces the statistics map with an empty one. Until this has run, AddStatisticData
        /// records nothing.
        /// </summary>
        public void ResetStatisticInfo()
        {
            if (_statisticInfo != null)
            {
                _statisticInfo.Clear();
                _statisticInfo = null;
            }
            _statisticInfo = new Dictionary<int, Dictionary<int, int>>();
        }


        /// <summary>
        /// Records only in run mode. A new event id gets a map holding this artikul. Under an event
        /// id already present, only an artikul already listed has its count replaced; any other
        /// artikul is not added. Counts are replaced, not summed: each holds the run-bonus value
        /// from the latest check.
        /// </summary>
        private void AddStatisticData(int eventId, int artikulId, int count)
        {
            if (_statisticInfo == null)
            {
                return;
            }
            if (ScreenManager.Get == null || !ScreenManager.Get.isRunMode)
            {
                return;
            }
            Dictionary<int, int> artikulInfo = null;
            if (_statisticInfo.ContainsKey(eventId))
            {
                artikulInfo = _statisticInfo[eventId];
                if (artikulInfo.ContainsKey(artikulId))
                {
                    artikulInfo[artikulId] = count;
                }
            }
            else
            {
                artikulInfo = new Dictionary<int, int>();    
                artikulInfo.Add(artikulId,count);
                _statisticInfo.Add(eventId,artikulInfo);
            }
        }

        /// <summary>
        /// Sends one record for each event and artikul pair, with the count and the energy after
        /// the level, which is the energy inside the level plus LevelState.EnergyEnterLevel. The
        /// keys are copied into lists before the loop. The map is not cleared afterwards.
        /// </summary>
        public void SendStatisticDataForProcessing()
        {
            if (_statisticInfo == null)
            {
                return;
            }
            if (_statisticInfo.Keys.Count == 0)
            {
                return;
            }
            int energyAfterLevel = LevelState.Get.EnergyInsideLevel + LevelState.EnergyEnterLevel;
            List<int> listKeyEvents = new List<int>(_statisticInfo.Keys);
            for (int i = 0; i < listKeyEvents.Count; i++)
            {
                int eventId = listKeyEvents[i];
                List<int> listArtikuls = new List<int>(_statisticInfo[eventId].Keys);
                Dictionary<int, int> eventInfo = _statisticInfo[eventId];
                for (int j = 0; j < listArtikuls.Count; j++)
                {
                    int key = listArtikuls[j];
                   OfflineNetworkEventManager.Get.HolidayEventProcess(eventId,key,eventInfo[key],energyAfterLevel); 
                }
            }
        }

        /// <summary>
        /// True only for a stored event that has finished and still waits for its reward; this is
        /// the per-event form of IsNeedShowRewardEvents.
        /// </summary>
        public bool IsEventNeedTakeReward(int eventId)
        {
            UserHolidayEventData userEvent = UserHolidayEventStorage.Get.GetUserEvent(eventId);
            if (userEvent == null)
            {
                return false;
            }
            return !userEvent.isActive && userEvent.needTakeReward;
        }

        /// <summary>
        /// Clears the pending-reward flag and saves it. Granting the reward itself is done by
        /// ApplyHolidayEventReward.
        /// </summary>
        public void SetStateTakeReward(int eventId)
        {
            UserHolidayEventData userEvent = UserHolidayEventStorage.Get.GetUserEvent(eventId);
            if (userEvent == null)
            {
                return;
            }
            userEvent.needTakeReward = false;
            UserHolidayEventStorage.Get.SaveObject(userEvent);
        }

        

    }
}
