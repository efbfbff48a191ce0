/*
 * Builds and drives the quest missions for the current level. CreateMissions takes the forcing
 * quest for the current location and turns each goal into a Mission subclass through
 * GetMissionTypeByGoalType and CreateMission. It then sorts the missions by priority and makes the
 * first one current. Gameplay callbacks such as kills, ability use, destroyed objects, cinematics,
 * dialogs, collected points, score updates and distance run go through GetCurrentMissionByType or
 * GetCurrentMissionByParams, so only the current mission, and only when its type and parameters
 * match, advances. SetNextMission walks the sorted list, while level objects are marked, unmarked
 * or skipped at init by testing them against the current and previous missions. FinalQuest closes
 * the quest once every non-dialog mission is complete, and all of this needs Start to have run
 * first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionsManager : MonoBehaviour
{
    /// <summary>
    /// Name passed to LevelResourcePool.GetItemPrefabByType to fetch the marker that
    /// MarkedQuestObject parents to quest objects.
    /// </summary>
    private const string MarkerPrefabName                   = "1582";

	/// <summary>
	/// Missions of the current quest, sorted ascending by priority after CreateMissions; the list
	/// order, not the goal order, is what SetNextMission walks.
	/// </summary>
	private List<Mission> _missions;
    /// <summary>
    /// Assigned in Start, so instance returns null until this component's Start has run.
    /// </summary>
    private static MissionsManager _instance;
	/// <summary>
	/// Id of the quest whose missions are loaded; FinalQuest does nothing while it is 0, and
	/// CompleteQuest overwrites it with the id it is given.
	/// </summary>
	private int _currentQuestId;
    /// <summary>
    /// Reset to -1 by CreateMissions and set from outside through SetHystoryForcingLocationId;
    /// FinalQuest compares it with the current location id to decide whether to roll the location's
    /// quest.
    /// </summary>
    private int _lastHistoryForcingLocationId;
	/// <summary>
	/// The only mission that gameplay events can advance; null when no missions were built or the
	/// last one in the list has been passed.
	/// </summary>
	private Mission _currentMission;
	/// <summary>
	/// Mission that was current before the last successful SetNextMission;
	/// IsSkipQuestObjectByComplete uses it to keep objects of an already finished goal out of the
	/// level.
	/// </summary>
	private Mission _lastMission;
    /// <summary>
    /// Marker GameObjects currently parented to quest objects, kept so they can be hidden one at a
    /// time or destroyed all together.
    /// </summary>
    private List<GameObject> _markedQuestObject;
    private GameManager _gameManager;
    /// <summary>
    /// Prefab ids resolved for COLLECT_QUEST_OBJECT missions; emptied at every CreateMissions call.
    /// </summary>
    private List<int> _objectsForCollectMission;

    public static MissionsManager instance
    {
        get
        {
            return _instance;
        }
    }

	/// <summary>
	/// Because the lists are created here, methods that touch _missions or _markedQuestObject
	/// before Start would hit null lists.
	/// </summary>
	void Start ()
	{
		_instance = this;
		_missions = new List<Mission> ();
        _markedQuestObject = new List<GameObject>();
        _gameManager = GameManager.Get;
        _objectsForCollectMission = new List<int>();
        // Every UPDATE_SCORE event re-checks the current mission through OnCollectScore; the
        // event's type and data arguments are ignored.
        evbenia.EventManager.Get.AddListener(evbenia.EngineEvent.UPDATE_SCORE, (type, data) => OnCollectScore());
	}

    /// <summary>
    /// An empty list counts as not complete, so FinalQuest never closes a quest that produced no
    /// missions. Dialog missions pass whether complete or not. For example, [FIND_EXIT complete,
    /// PLAY_USER_DIALOG open] gives true, and [KILL_ENEMIES open, FIND_EXIT complete] gives false
    /// at the first mission.
    /// </summary>
    public bool IsMissionsComplete()
    {
        if (_missions.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < _missions.Count; i++) 
        {
            Mission item = _instance._missions[i];
            if (item.isComplete() || item.getType() == MissionType.PLAY_USER_DIALOG)
                continue;
            return false;
        }
        return true;
    }

	/// <summary>
	/// Rebuilds all mission state for levelId in the player's current location. If the location is
	/// missing, the previous missions stay in place, because nothing has been cleared yet. If the
	/// quest is missing, the missions have already been cleared, so the current mission is null and
	/// FinalQuest stops at IsMissionsComplete.
	/// </summary>
	public void CreateMissions(int levelId)
	{
        LocationData location = LocationsStorage.Get.getLocation(player.PlayerLevelInfo.Get.CurrentLocationId);
        if (location == null)
        {
            Debug.LogWarning("Not found location!");
            return;
        }
        // Clearing happens only after the location lookup succeeds; the marker list is cleared
        // without destroying its objects, unlike UnmarkedAllQuestObject.
        ClearMissions();
        _markedQuestObject.Clear();
        _objectsForCollectMission.Clear();

        // The quest is looked up by both location and level, so the same location can give a
        // different quest per level.
        QuestData quest = player.PlayerQuest.Instance.GetForcingQuestForLocation(player.PlayerLevelInfo.Get.CurrentLocationId, levelId);
		if (quest == null)
		{
			Debug.LogWarning("Quest not found in location: " + location.title + " on level: " + levelId);
			return;
		}
        // After this reset, FinalQuest will roll the location's quest unless
        // SetHystoryForcingLocationId is called with the current location before the quest is
        // finished.
        _lastHistoryForcingLocationId = -1;
        _currentQuestId = quest.id;
        // The gold, experience and energy drop controllers are started for this quest or level
        // before any mission exists, and they run even if no goal produces a mission.
        GoldDropManager.Get.StartQuest(_currentQuestId, location.id);
        ExperienceDropController.Get.StartQuest(_currentQuestId, location.id);
        EnergyDropController.Get.StartLevel(location.id, levelId);
        Mission missionQuest = null;
        {
            MissionType missionType;
            // Each goal's sequence becomes the mission priority. Goals whose type maps to
            // NOT_FOUND give null from CreateMission and are dropped without a warning.
            for (int i = 0; i < quest.goalsList.Count; i++)
            {
                QuestGoalData goal = quest.goalsList[i];
                missionType = GetMissionTypeByGoalType((QuestGoalType)goal.GetGoalType());
                missionQuest = CreateMission(missionType, goal.sequence, goal);
                if (missionQuest != null)
                {
                    _missions.Add(missionQuest);
                    // COLLECT_QUEST_OBJECT object ids are replaced with prefab ids here, before
                    // any caller reads them.
                    CheckAddIdObjectsForCollectMission(missionQuest);
                }
            }
        }

		// After sorting, a goal with sequence 1 runs before one with sequence 2 whatever their
		// order in goalsList. List.Sort is not stable, so goals with equal sequence may end up in
		// any order.
		SortMissionsList ();
		if (_missions.Count > 0)
		{
			// The first mission becomes current directly, without SetNextMission, so _lastMission
			// stays null from ClearMissions and no markers are cleared here.
			_currentMission = _missions[0];
            _currentMission.ExecuteEventsByType(MissionEvents.MissionEventType.BEFORE);
            // Relative-count missions take their starting value now, when they become current, and
            // not when they are created.
            CheckMissionCollectByRelative();
        }
	}

    /// <summary>
    /// Looks up a COLLECT_QUEST_OBJECT mission's goal value in the LUTS prefab group. When found,
    /// it overwrites the mission's object id with the prefab's Id and records that id. When no
    /// prefab is found, the mission keeps the raw goal value and nothing is recorded.
    /// </summary>
    private void CheckAddIdObjectsForCollectMission(Mission mission)
    {
        if (mission.getType() != MissionType.COLLECT_QUEST_OBJECT)
        {
            return;
        }
        MissionCollectObject missionCollectObj = mission as MissionCollectObject;
        if (missionCollectObj == null)
        {
            return;
        }

        PrefabData prefabData = ObjectPrefabsStorage.Get.GetPrefabById((int)ObjectPrefabsStorage.ObjectsGroups.LUTS, missionCollectObj.getObjectId());
        if (prefabData == null)
        {
            return;
        }
        missionCollectObj.setObjectId(prefabData.Id);
        _objectsForCollectMission.Add(prefabData.Id);
    }

    /// <summary>
    /// Returns the live list and not a copy; callers see it emptied and refilled by the next
    /// CreateMissions.
    /// </summary>
    public List<int> GetIdObjectsForMissionCollect()
    {
        return _objectsForCollectMission;
    }

	private void  SortMissionsList ()
	{
		if (_missions.Count > 1)
		{
			_missions.Sort (GetMinPriorytyMission);
		}
	}

	/// <summary>
	/// Advances from lastMission to the mission after it in the sorted list. With [A, B, C],
	/// SetNextMission(B) sets last to B and current to C, then runs C's BEFORE events, destroys all
	/// markers and sets C's relative counters. SetNextMission(C) sets current to null but leaves
	/// _lastMission as it was. A mission not in the list clears both fields.
	/// </summary>
	public void SetNextMission(Mission lastMission)
    {
        int index = _missions.IndexOf(lastMission);

        if (index == -1)
        {
            _lastMission    = null;
            _currentMission = null;
            return;
        }
        int nextMissionInList = index + 1;
        if (nextMissionInList >= _missions.Count)
        {
            _currentMission = null;
            return;
        }

        _lastMission    = _missions[index];
        _currentMission = _missions[nextMissionInList];
        _currentMission.ExecuteEventsByType(MissionEvents.MissionEventType.BEFORE);

        // Markers from the previous mission are destroyed before the new mission can mark its own
        // objects.
        UnmarkedAllQuestObject();
        CheckMissionCollectByRelative();
        // The completion text is shown only when the next mission is a find-exit one and the run
        // screen exists.
        if (_currentMission is MissionFindExit && RunModeScreen.Get != null)
        {
            RunModeScreen.Get.ShowTrickText(LocalizationStorage.text("mission.complete"), 3, 1f, 0.5f);
        }
	}

    /// <summary>
    /// Applies the current quest's start bonus through BonusesStorage. It returns early when there
    /// are no missions, no quest data, or startBonusId is 0, so 0 means the quest has no start
    /// bonus. Each call applies the bonus again.
    /// </summary>
    public void CheckApplyStartBonus()
    {
        if (_missions == null)
        {
            return;
        }
        if (_missions.Count == 0)
        {
            return;
        }
        QuestData data = player.PlayerQuest.Instance.GetQuestData(_currentQuestId);
        if (data == null)
        {
            return;
        }
        if (data.startBonusId == 0)
        {
            return;
        }

        BonusesStorage.Get.apply(data.startBonusId);
    }

	/// <summary>
	/// Ascending comparator for List.Sort: priorities 3 and 1 return 1, so the priority-3 mission
	/// goes after the priority-1 one. Equal priorities return 0.
	/// </summary>
	private int GetMinPriorytyMission (Mission missionOne, Mission missionTwo)
	{
		if (missionOne.getPriority () > missionTwo.getPriority ())
			return 1;
		
		if (missionOne.getPriority () == missionTwo.getPriority ())
			return 0;

		return -1;
	}

	/// <summary>
	/// Creates the Mission subclass for one goal. currentCounter is the player's saved progress for
	/// this goal and seeds most mission types. The goal's value1 to value5 fields are routed
	/// differently per type, so the same field feeds different setters depending on the case.
	/// </summary>
	private Mission CreateMission(MissionType typeMission, int  priorityId , QuestGoalData goal)
	{
        // The counter is read once for every type, even for those that do not pass it on, such as
        // FIND_EXIT and COLLECT_POINT_OBJECT.
        int currentCounter = player.PlayerQuest.Instance.GetCurrentCounterForQuestGoal(goal);

		switch (typeMission)
		{
		    case MissionType.FIND_EXIT:
		    {
			    MissionFindExit missionExit  = new MissionFindExit(goal.id, priorityId);
                missionExit.setMessage(goal.description);
                missionExit.SetBonusId(goal.bonusId);

                    return missionExit;
		    }

		    case MissionType.COLLECT_ITEM:
		    {
                // COLLECT_ITEM builds the same class with the same setters as COLLECT_QUEST_OBJECT
                // below; only the type passed to the constructor differs.
                MissionCollectObject missionCollect = new MissionCollectObject(goal.id, priorityId, currentCounter, MissionType.COLLECT_ITEM);
                missionCollect.setMessage(goal.description);
                missionCollect.SetBonusId(goal.bonusId);
                missionCollect.setObjectId(goal.value1);
                missionCollect.SetProbabilityObject(goal.probability);
                missionCollect.SetCountMetersForShow(goal.value3);

                    return missionCollect;
		    }

            case MissionType.KILL_ENEMIES:
		    {
                MissionKillEnemy missionKillEnemy = new MissionKillEnemy(goal.id, priorityId, currentCounter, MissionType.KILL_ENEMIES);
                missionKillEnemy.setMessage(goal.description);
                missionKillEnemy.setGameObjectId(goal.value1);
                // value4 becomes the kill ability that IsKillAbility checks against the ability
                // passed to onKillEnemyMission.
                missionKillEnemy.SetAbilityIdKill(goal.value4);
                missionKillEnemy.SetBonusId(goal.bonusId);
                missionKillEnemy.SetProbabilityObject(goal.probability);
                missionKillEnemy.SetCountMetersForShow(goal.value3);

                    return missionKillEnemy;
		    }

            case MissionType.RUN_DISTANCE:
            { 
                MissionRunDistance missionRunDistance = new MissionRunDistance(goal.id, priorityId);
                missionRunDistance.setMessage(goal.description);
                missionRunDistance.SetBonusId(goal.bonusId);
                // A PvP load distance above zero takes precedence; otherwise the saved counter is
                // used as the meters to run. For example, Distance 500 gives 500, and no PvP info
                // or Distance 0 gives currentCounter.
                missionRunDistance.SetCountMetersNeedRun(
                    MazeGenerator.Get.PvPLoadInfo != null && MazeGenerator.Get.PvPLoadInfo.Distance > 0 ? MazeGenerator.Get.PvPLoadInfo.Distance : currentCounter);

                    return missionRunDistance;
            }

            case MissionType.DESTROY_OBJECT:
            {
                MissionDestroyObject missionDestroyObject = new MissionDestroyObject(goal.id, priorityId, currentCounter);
                missionDestroyObject.setMessage(goal.description);
                missionDestroyObject.SetBonusId(goal.bonusId);
                // The two ids come from different fields: value3 goes to setObjectId, while value1
                // goes to SetDestroyObjectId, which is the id that GetCurrentMissionByParams
                // matches destroyed objects against.
                missionDestroyObject.setObjectId(goal.value3);
                missionDestroyObject.SetDestroyObjectId(goal.value1);
                missionDestroyObject.SetProbabilityObject(goal.probability);

                    return missionDestroyObject;
            }

            case MissionType.EXECUTE_ABILITY:
            {
                MissionExecuteAbility missionExecuteAbility = new MissionExecuteAbility(goal.id, priorityId, currentCounter);
                missionExecuteAbility.setMessage(goal.description);
                missionExecuteAbility.SetBonusId(goal.bonusId);
                // An abilityId or abilityQuality of 0 acts as "any" in GetCurrentMissionByParams.
                missionExecuteAbility.abilityId = goal.value1;
                missionExecuteAbility.abilityQuality = goal.value2;

                    return missionExecuteAbility;
            }


            case MissionType.COLLECT_POINT_OBJECT:
            {
                // Collect-point missions start from the goal's saved point count instead of the
                // generic counter.
                int currentPointCount = player.PlayerQuest.Instance.GetCountPointForQuestGoal(goal);
                MissionCollectPoint missionCollectPoints = new MissionCollectPoint(goal.id, priorityId, currentPointCount);
                missionCollectPoints.setMessage(goal.description);
                missionCollectPoints.SetBonusId(goal.bonusId);
                missionCollectPoints.setObjectId(goal.value1);
                // absCounter selects relative count mode; such missions get their baseline in
                // CheckMissionCollectByRelative when they become current.
                missionCollectPoints.SetRelativeCountMode(goal.absCounter);
                missionCollectPoints.IsIgnoreCurrentPoint = goal.IsIgnoreCurrentPoint();
    
                    return missionCollectPoints;
            }

            case MissionType.EXECUTE_CINEMATIC:
            {
                MissionExecuteCinematic missionExecuteCinematic = new MissionExecuteCinematic(goal.id, priorityId, currentCounter);
                missionExecuteCinematic.setMessage(goal.description);
                missionExecuteCinematic.SetBonusId(goal.bonusId);
                missionExecuteCinematic.SetCinematicId(goal.value1);
                missionExecuteCinematic.SetProbabilityObject(goal.probability);
                missionExecuteCinematic.SetCountMetersForShow(goal.value3);

                return missionExecuteCinematic;
            }

		    case MissionType.KILL_TYPED_ENEMIES:
		    {
                MissionKillTypedEnemies missionKillTypedEnemy = new MissionKillTypedEnemies(goal.id, priorityId, currentCounter, MissionType.KILL_TYPED_ENEMIES);
                missionKillTypedEnemy.setMessage(goal.description);
                // value2, value1 and value3 are passed in that order; IsNeedComputeMarkObject
                // later checks enemies through IsEnemyCorrespondsParams with difficulty, setting
                // and attack class.
                missionKillTypedEnemy.SetParamsForCheckEnemies(goal.value2, goal.value1, goal.value3);
                missionKillTypedEnemy.SetAbilityIdKill(goal.value4);
                missionKillTypedEnemy.SetBonusId(goal.bonusId);

			    return missionKillTypedEnemy;
		    }

            case MissionType.FIND_OBJECT_IN_TYPED_ENEMY:
            {
                // Despite the variable name, this is a MissionFindArtikulInTypedEnemy; it takes
                // the same enemy parameters plus value5 as the object id and a probability.
                MissionFindArtikulInTypedEnemy missionKillTypedEnemy = new MissionFindArtikulInTypedEnemy(goal.id, priorityId, currentCounter);
                missionKillTypedEnemy.setMessage(goal.description);
                missionKillTypedEnemy.SetParamsForCheckEnemies(goal.value2, goal.value1, goal.value3);
                missionKillTypedEnemy.SetAbilityIdKill(goal.value4);
                missionKillTypedEnemy.setObjectId(goal.value5);
                missionKillTypedEnemy.SetProbabilityObject(goal.probability);
                missionKillTypedEnemy.SetBonusId(goal.bonusId);

                return missionKillTypedEnemy;
            }

            case MissionType.COLLECT_SCORE_POINTS:
            {
                MissionCollectScore missionCollectScore = new MissionCollectScore(goal.id, priorityId, currentCounter);
                missionCollectScore.setMessage(goal.description);
                missionCollectScore.SetBonusId(goal.bonusId);
                // value1 feeds SetRelative; the starting point is taken later by
                // InitCountWithRelative when the mission becomes current.
                missionCollectScore.SetRelative(goal.value1);

                    return missionCollectScore;
            }

            case MissionType.COLLECT_QUEST_OBJECT:
            {
                MissionCollectObject missionCollect = new MissionCollectObject(goal.id, priorityId, currentCounter, MissionType.COLLECT_QUEST_OBJECT);
                missionCollect.setMessage(goal.description);
                missionCollect.SetBonusId(goal.bonusId);
                missionCollect.setObjectId(goal.value1);
                missionCollect.SetProbabilityObject(goal.probability);
                missionCollect.SetCountMetersForShow(goal.value3);

                    return missionCollect;
            }

            case MissionType.PLAY_USER_DIALOG:
            {
                MissionPlayDialog missionCollect = new MissionPlayDialog(goal.id, priorityId, currentCounter, MissionType.PLAY_USER_DIALOG);
                missionCollect.setMessage(goal.description);
                missionCollect.SetBonusId(goal.bonusId);
                missionCollect.SetProbabilityObject(goal.probability);
                missionCollect.SetCountMetersForShow(goal.value3);
                // value1 is the dialog id that OnDialog3DPlayed and GetDialogIdForCurrentMission
                // compare against.
                missionCollect.SetDialogId(goal.value1);

                    return missionCollect;
            }

		    // NOT_FOUND and any type without a case give null, which CreateMissions skips.
		    default: return null;
		}
	}

    /// <summary>
    /// Only the current mission can match, so events meant for a later mission of the same type are
    /// ignored until it becomes current.
    /// </summary>
    public Mission GetCurrentMissionByType(MissionType missionType)
    {
        if (_currentMission == null)
        {
            return null;
        }
        if (_currentMission.getType() != missionType)
        {
            return null;
        }
        return _currentMission;
    }
    /// <summary>
    /// Reaching the exit completes the current mission only when it is a FIND_EXIT mission;
    /// otherwise nothing changes.
    /// </summary>
    public void CheckMissionFindExit()
    {
        Mission mission =GetCurrentMissionByType(MissionType.FIND_EXIT);
        if (mission == null)
        {
            return;
        }
        mission.complete();
    }

    /// <summary>
    /// This for progress mission run distance.
    /// </summary>
    private void IncreaserRunMetersInMission(float deltaRun)
    {
        if (_currentMission == null)
        {
            return;
        }
        _currentMission.IncreaserCountRunMetersInMission(deltaRun);
    }
    
    /// <summary>
    /// Order matters: the level's total meters grow first, then the current mission's run meters,
    /// then the RUN_DISTANCE state check, so the check sees the updated count.
    /// </summary>
    public void CheckRunDistanceInMission(float runMeters)
    {
        player.PlayerLevelInfo.Get.CurrentMeters+=runMeters;
        IncreaserRunMetersInMission(runMeters);
        OnMissionRunDistance();
    }

    private void OnMissionRunDistance()
    {
        Mission mission = GetCurrentMissionByType(MissionType.RUN_DISTANCE);
        if (mission == null)
        {
            return;
        }
        MissionRunDistance missionRunDistance = mission as MissionRunDistance;
        if (missionRunDistance == null)
        {
            return;
        }
        missionRunDistance.ChangeState();
    }

    /// <summary>
    /// True when the quest's main goal id equals the current mission's id; a quest without a main
    /// goal gives false.
    /// </summary>
    public bool IsCurrentMissionMain()
    {
        QuestGoalData questGoalData = player.PlayerQuest.Instance.GetMainGoalFromQuest(_currentQuestId);
        if (questGoalData == null)
        {
            return false;
        }

        return questGoalData.id == _currentMission.getID();
    }

    public Mission GetCurrentMission()
    {
        return _currentMission;
    }

    /// <summary>
    /// Returns the current mission as a MissionCollectObject for both COLLECT_ITEM and
    /// COLLECT_QUEST_OBJECT, or null for any other type.
    /// </summary>
    public MissionCollectObject GetMissionCollectQuestObject()
    {
        if (_currentMission == null)
        {
            return null;
        }
        if (_currentMission.getType() != MissionType.COLLECT_ITEM && _currentMission.getType() != MissionType.COLLECT_QUEST_OBJECT)
        {
            return null;
        }
        MissionCollectObject missionCollect = _currentMission as MissionCollectObject;
        if (missionCollect == null)
        {
            return null;
        }

        return missionCollect;
    }

    /// <summary>
    /// Returns the current mission only when its type is missionType and the event parameters match
    /// it. paramOne is the enemy, ability, destroy-object, point-object, cinematic or dialog id,
    /// depending on type; paramTwo is the kill ability or ability stage. Types without a case, such
    /// as FIND_EXIT, RUN_DISTANCE, COLLECT_ITEM and the typed-enemy types, always give null.
    /// </summary>
    public Mission GetCurrentMissionByParams(MissionType missionType, int paramOne , int paramTwo = 0)
    {
        if (_currentMission == null)
        {
            return null;
        }
        if (_currentMission.getType() != missionType)
        {
            return null;
        }

        switch (missionType)
        {
            case MissionType.KILL_ENEMIES:
            {
                MissionKillEnemy killEnemyMission = _currentMission as MissionKillEnemy;
                if (killEnemyMission == null)
                {
                    return null;
                }
                if (killEnemyMission.getGameObjectId() != paramOne)
                {
                    return null;
                }
                // The ability check is left to the mission; callers that omit paramTwo pass 0.
                if (!killEnemyMission.IsKillAbility(paramTwo))
                {
                    return null;
                }
                return killEnemyMission;
            }
            
            case MissionType.EXECUTE_ABILITY:
            {
                MissionExecuteAbility executeAbilityMission = _currentMission as MissionExecuteAbility;
                if (executeAbilityMission == null)
                {
                    return null;
                }
                // Ability ids of 0 or below never count, even when the mission accepts any
                // ability.
                if (paramOne <= 0)
                {
                    return null;
                }
                
                // Zero on the mission acts as a wildcard. With abilityId 0 and abilityQuality 2,
                // AbilityUsed(7, 2) matches and AbilityUsed(7, 1) does not.
                if (executeAbilityMission.abilityId != 0 && executeAbilityMission.abilityId != paramOne)
                {
                    return null;
                }
                if (executeAbilityMission.abilityQuality != 0 && executeAbilityMission.abilityQuality != paramTwo)
                {
                    return null;
                }
                return executeAbilityMission;
            }

            case MissionType.DESTROY_OBJECT:
            {
                MissionDestroyObject destroyObject = _currentMission as MissionDestroyObject;
                if (destroyObject == null)
                {
                    return null;
                }

                // Compared against the id set by SetDestroyObjectId (goal value1), not against
                // getObjectId.
                if (destroyObject.GetDestroyObjectId() != paramOne)
                {
                    return null;
                }


                return destroyObject;
            }

            case MissionType.COLLECT_POINT_OBJECT:
            {
                MissionCollectPoint collectPoint = _currentMission as MissionCollectPoint;
                if (collectPoint == null)
                {
                    return null;
                }

                // Matched by getObjectId, which CreateMission set from goal value1.
                if (collectPoint.getObjectId() != paramOne)
                {
                    return null;
                }

                return collectPoint;
            }

            case MissionType.EXECUTE_CINEMATIC:
            {
                MissionExecuteCinematic executeCinematic = _currentMission as MissionExecuteCinematic;
                if (executeCinematic == null)
                {
                    return null;
                }

                // Whether the cinematic counts is decided by the mission's own IsCinematicExecute.
                if (!executeCinematic.IsCinematicExecute(paramOne))
                {
                    return null;
                }

                return executeCinematic;
            }

            case MissionType.PLAY_USER_DIALOG:
            {
                MissionPlayDialog playDialog = _currentMission as MissionPlayDialog;
                if (playDialog == null)
                {
                    return null;
                }

                if (playDialog.GetDialogId() != paramOne)
                {
                    return null;
                }

                return playDialog;
            }
        }
        return null;
    }

    /// <summary>
    /// Maps a quest goal type to a mission type. ARTIFACT, ARTIFACT_RELATIVE and FIND_ARTIKUL all
    /// become COLLECT_ITEM. Any unlisted goal type returns NOT_FOUND, which CreateMission turns
    /// into null.
    /// </summary>
    private MissionType GetMissionTypeByGoalType(QuestGoalType goalType)
	{
        switch (goalType)
        {
            case QuestGoalType.FIND_OUT:
            {
                return MissionType.FIND_EXIT;
            }
            case QuestGoalType.ARTIFACT:
            case QuestGoalType.ARTIFACT_RELATIVE:
            case QuestGoalType.FIND_ARTIKUL:
            {
                return MissionType.COLLECT_ITEM;
            }
            case QuestGoalType.KILL_ENEMY:
            {
                return MissionType.KILL_ENEMIES;
            }
            case QuestGoalType.RUNNING_X_METERS:
            {
                return MissionType.RUN_DISTANCE;
            }
            case QuestGoalType.DESTROY_GAME_OBJECT:
            {
                return MissionType.DESTROY_OBJECT;
            }
            case QuestGoalType.EXECUTE_ABILITY:
            {
                return MissionType.EXECUTE_ABILITY;
            }
            case QuestGoalType.COLLECT_POINT_OBJECT:
            {
                return MissionType.COLLECT_POINT_OBJECT;
            }
            case QuestGoalType.EXECUTE_CINEMATIC:
            {
                return MissionType.EXECUTE_CINEMATIC;
            }
            case QuestGoalType.KILL_TYPED_ENEMIES:
            {
                return MissionType.KILL_TYPED_ENEMIES;
            }
            case QuestGoalType.FIND_ARTIKUL_FOR_TYPED_ENEMY:
            {
                return MissionType.FIND_OBJECT_IN_TYPED_ENEMY;
            }
            case QuestGoalType.SCORE_X_POINTS:
            {
                return MissionType.COLLECT_SCORE_POINTS;
            }
            case QuestGoalType.FIND_QUEST_OBJECT:
            {
                return MissionType.COLLECT_QUEST_OBJECT;
            }
            case QuestGoalType.PLAY_DIALOG:
            {
                return MissionType.PLAY_USER_DIALOG;
            }
        }
        return MissionType.NOT_FOUND;
    }

    public void OnCinematicComplete(int cinematicId)
    {
        MissionExecuteCinematic missionCinematic = GetCurrentMissionByParams(MissionType.EXECUTE_CINEMATIC, cinematicId) as MissionExecuteCinematic;
        if (missionCinematic == null)
        {
            return;
        }
        missionCinematic.ChangeState();
    }

    /// <summary>
    /// The marker check runs before the mission match. A marked enemy with the mission's object id
    /// loses its marker even when the kill does not count, for example because the ability differs,
    /// since IsNeedComputeMarkObject does not check the ability.
    /// </summary>
    public void onKillEnemyMission(MazeObj enemyObject, int abilityId)
    {
        MissionKillEnemy mission = GetCurrentMissionByParams(MissionType.KILL_ENEMIES, enemyObject.ObjectId, abilityId) as MissionKillEnemy;
        CheckUnmarkedQuestObject(enemyObject);
        if (mission == null)
        {
            return;
        }
        mission.ChangeState();
    }

    public void AbilityUsed(int abilityId, int stage)
    {
        // The ability stage is passed as paramTwo and checked against abilityQuality.
        MissionExecuteAbility mission = GetCurrentMissionByParams(MissionType.EXECUTE_ABILITY, abilityId, stage) as MissionExecuteAbility;
        if (mission == null)
        {
            return;
        }
        mission.ChangeState();
    }

    /// <summary>
    /// Unlike enemy kills, the marker is removed only after the destroyed object has matched the
    /// current mission.
    /// </summary>
    public void OnDestroyGameObject(MazeObj destroyedObject)
    {
        MissionDestroyObject mission = GetCurrentMissionByParams(MissionType.DESTROY_OBJECT, destroyedObject.ObjectId) as MissionDestroyObject;
        if (mission == null)
        {
            return;
        }


        CheckUnmarkedQuestObject(destroyedObject);
        mission.ChangeState();
    }

    public void OnCollectPoint(int objectId)
    {
        MissionCollectPoint mission = GetCurrentMissionByParams(MissionType.COLLECT_POINT_OBJECT, objectId) as MissionCollectPoint;
        if (mission == null)
        {
            return;
        }
        mission.ChangeState();
    }

    /// <summary>
    /// Sends a typed-enemy kill to the handler for the current mission's type; other mission types
    /// ignore it.
    /// </summary>
    public void CheckMissionKillTypedEnemy(int difficult, int setting, int typeAttack, int abilityId)
    {
        if (_currentMission == null)
        {
            return;
        }
        switch (_currentMission.getType())
        {
            case MissionType.KILL_TYPED_ENEMIES:
            {
                OnKillTypedEnemies(difficult, setting, typeAttack, abilityId);
                break;
            }
            case MissionType.FIND_OBJECT_IN_TYPED_ENEMY:
            {
                OnFindObjectInTypedEnemy(difficult, setting, typeAttack, abilityId);
                break;
            }
        }
    }

    /// <summary>
    /// Callable directly as well; it does nothing unless the current mission is KILL_TYPED_ENEMIES.
    /// </summary>
    public void OnKillTypedEnemies(int difficult, int setting, int typeAttack, int abilityId)
    {
        MissionKillTypedEnemies mission = GetCurrentMissionByType(MissionType.KILL_TYPED_ENEMIES) as MissionKillTypedEnemies;
        if (mission == null)
        {
            return;
        }
        mission.CheckKillEnemy(difficult, setting, typeAttack, abilityId);
    }

    public void OnFindObjectInTypedEnemy(int difficult, int setting, int typeAttack, int abilityId)
    {
        MissionFindArtikulInTypedEnemy mission = GetCurrentMissionByType(MissionType.FIND_OBJECT_IN_TYPED_ENEMY) as MissionFindArtikulInTypedEnemy;
        if (mission == null)
        {
            return;
        }
        mission.CheckKillEnemy(difficult, setting, typeAttack, abilityId);
    }

    /// <summary>
    /// Also called for every UPDATE_SCORE event through the listener registered in Start.
    /// </summary>
    public void OnCollectScore()
    {
        MissionCollectScore mission = GetCurrentMissionByType(MissionType.COLLECT_SCORE_POINTS) as MissionCollectScore;
        if (mission == null)
        {
            return;
        }
        mission.ChangeState();
    }

    /// <summary>
    /// Keeps the list instance and only empties it, so references returned earlier stay valid.
    /// </summary>
    private void ClearMissions()
    {
        if (_missions != null && _missions.Count != 0)
        {
            _missions.Clear();
        }
        _currentMission = null;
        _lastMission    = null;
    }

    /// <summary>
    /// Disables enemy hints once the finished quest's id equals the DISABLE_ENEMY_HINTS setting;
    /// once the flag is set it is never turned back off here.
    /// </summary>
    private void CheckDisableShowHintsForAttackEnemy()
    {
        if (player.PlayerSettings.IsDisableEnemyHints)
        {
            return;
        }

        if (_currentQuestId != player.PlayerSettings.GetIntParamByName(SETTING.DISABLE_ENEMY_HINTS))
        {
            return;
        }
        player.PlayerSettings.IsDisableEnemyHints = true;
    }

    /// <summary>
    /// Closes the current quest when the quest id is non-zero and IsMissionsComplete is true. For
    /// example, with _lastHistoryForcingLocationId at -1 after CreateMissions and current location
    /// 4, the quest in location 4 is rolled or recovered and locked locations are checked. After
    /// SetHystoryForcingLocationId(4), both steps are skipped.
    /// </summary>
    public void FinalQuest()
    {
        if (_currentQuestId == 0)
        {
            return;
        }
        if (!IsMissionsComplete())
        {
            return;
        }
        player.PlayerQuest.Instance.FinalUserQuest(_currentQuestId);

        if (_lastHistoryForcingLocationId != player.PlayerLevelInfo.Get.CurrentLocationId)
        {
            player.PlayerQuest.Instance.RollOrRecoverQuestInLocation(_currentQuestId, player.PlayerLevelInfo.Get.CurrentLocationId);
            player.PlayerLocation.instance.CheckStartLockedLocation(player.PlayerLevelInfo.Get.CurrentLocationId, _currentQuestId);
        }

        // The hint setting is checked only after a quest has actually been finalized.
        CheckDisableShowHintsForAttackEnemy();
    }

    public void SetHystoryForcingLocationId(int locationId)
    {
        _lastHistoryForcingLocationId = locationId;
    }

    /// <summary>
    /// Rebuilds missions for levelId from the location's forcing quest, not from questId, marks
    /// every mission complete, then finalizes under questId. If no forcing quest exists, the list
    /// is empty, IsMissionsComplete returns false and nothing is finalized.
    /// </summary>
    public void CompleteQuest(int questId, int levelId)
    {
        CreateMissions(levelId);

        if (_missions == null)
        {
            return;
        }
        for (int i = 0; i < _missions.Count; i++)
        {
            _missions[i].complete();
        }
        // Set after CreateMissions, because CreateMissions would otherwise overwrite it with the
        // forcing quest's id.
        _currentQuestId = questId;
        FinalQuest();
    }

    /// <summary>
    /// Checks every mission in the list, not only the current one, for a LOAD_PART_LEVEL event;
    /// missions without stored events are skipped.
    /// </summary>
    public bool IsExistEventLoadGroupPart()
    {
        if (_missions == null)
        {
            return false;
        }

        for (int i = 0; i < _missions.Count; i++)
        {
            List<QuestGoalEventsData> eventsData = QuestGoalEventsStorage.Get.GetQuestEvents(_missions[i].getID());
            if (eventsData == null)
            {
                continue;
            }
            QuestGoalEventsData findEvent = eventsData.Find(IsExistEventLoadGroupPart);
            if (findEvent != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Predicate overload with the same name, used by List.Find above.
    /// </summary>
    private bool IsExistEventLoadGroupPart(QuestGoalEventsData goalEvent)
    {
        return goalEvent.Type == (int) MissionEvents.EventType.LOAD_PART_LEVEL;
    }

    /// <summary>
    /// Returns the current mission only when it is a collect-point mission in relative count mode.
    /// </summary>
    private MissionCollectPoint GetMissionCollectPointInRelativeMode()
    {
        if (_currentMission == null)
        {
            return null;
        }
        if (_currentMission.getType() != MissionType.COLLECT_POINT_OBJECT)
        {
            return null;
        }
        MissionCollectPoint mission = _currentMission as MissionCollectPoint;
        if (mission == null)
        {
            return null;
        }
        if (!mission.IsRelativeCountMode())
        {
            return null;
        }
        return mission;
    }

    /// <summary>
    /// Runs whenever a mission becomes current, so relative missions count from the value at that
    /// moment. Collect-point missions are set up only in relative mode, while score missions are
    /// always set up.
    /// </summary>
    private void CheckMissionCollectByRelative()
    {
        if (_currentMission == null)
        {
            return;
        }

        switch (_currentMission.getType())
        {
            case MissionType.COLLECT_POINT_OBJECT:
            {
                MissionCollectPoint mission = _currentMission as MissionCollectPoint;
                if (mission == null)
                {
                    return;
                }
                if (!mission.IsRelativeCountMode())
                {
                    return;
                }
                mission.InitCountByRelativeType();
                break;
            }
            case MissionType.COLLECT_SCORE_POINTS:
            {
                MissionCollectScore mission = _currentMission as MissionCollectScore;
                if (mission == null)
                {
                    return;
                }
                mission.InitCountWithRelative();
                break;
            }
        }
    }

    /// <summary>
    /// Non-relative collect-point missions are not checked here; they advance through
    /// OnCollectPoint.
    /// </summary>
    public void CheckCompleteMissionCollectPoints()
    {
        MissionCollectPoint mission = GetMissionCollectPointInRelativeMode();
        if (mission == null)
        {
            return;
        }
        mission.CheckComplete();
    }

    public int GetCurrentQuestId()
    {
        return _currentQuestId;
    }

    /// <summary>
    /// Attaches a marker to the object only when it belongs to the current mission. Each call
    /// attaches a new marker, because nothing checks whether the object already has one.
    /// </summary>
    public void CheckMarkedQuestObject(MazeObj markObject)
    {
        if (_missions.Count == 0)
        {
            return;
        }
        if (_currentMission == null)
        {
            return;
        }
        if (!IsNeedComputeMarkObject(_currentMission.getType(), markObject))
        {
            return;
        }

        MarkedQuestObject(markObject);
    }

    /// <summary>
    /// Takes a pooled marker, parents it to the object's GameObject at its local origin and records
    /// it. If no GameManager was found in Start, nothing is marked.
    /// </summary>
    private void MarkedQuestObject(MazeObj markObject)
    {
        if (_gameManager == null)
        {
            return;
        }

        var item = LevelResourcePool.GetItemPrefabByType(MarkerPrefabName);
        if (item == null)
        {
            return;
        }
        item.SetActive(true);
        // Assigning transform.parent keeps the world position, so the local position is reset
        // afterwards to put the marker on the object.
        item.transform.parent = markObject.go.transform;
        item.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        _markedQuestObject.Add(item.gameObject);
    }

    /// <summary>
    /// Uses the same membership test as marking, so an object is unmarked only while it still
    /// belongs to the current mission; markers left over when the mission changes are destroyed by
    /// UnmarkedAllQuestObject instead.
    /// </summary>
    public void CheckUnmarkedQuestObject(MazeObj markObject)
    {
        if (markObject == null)
        {
            return;
        }
        if (_missions.Count == 0)
        {
            return;
        }
        if (_currentMission == null)
        {
            return;
        }
        if (!IsNeedComputeMarkObject(_currentMission.getType(), markObject))
        {
            return;
        }
        UnmarkedQuestObject(markObject);
    }

    /// <summary>
    /// Finds the tracked marker that sits under this object, matched first by name and then by
    /// identity, since pooled markers can share a name. It removes that marker from the list and
    /// returns it to the pool. The loop stops right after the removal, so the shifted indexes are
    /// never read, and at most one marker goes per call.
    /// </summary>
    private void UnmarkedQuestObject(MazeObj markObject)
    {
        for (int i = 0; i < _markedQuestObject.Count; i++)
        {
            GameObject markQuestObject = _markedQuestObject[i];
            if (markQuestObject == null)
            {
                continue;
            }

            if (markObject.go == null)
            {
                continue;
            }
            var findChild = markObject.go.transform.FindChild(markQuestObject.name);
            if (findChild != null && findChild.gameObject == markQuestObject)
            {
                _markedQuestObject.Remove(markQuestObject);
                LevelResourcePool.HideItemPrefab(markQuestObject);
                break;
            }
        }
    }

    /// <summary>
    /// True for a non-enemy whose GameObject or any child, including inactive ones, has a
    /// QuestObjectItem. The object id is not compared with the mission's.
    /// </summary>
    private bool IsObjectFromMissionCollectObject(MazeObj questObject)
    {
        if (questObject.go == null || questObject.isEnemy)
        {
            return false;
        }

        QuestObjectItem[] bonus = questObject.go.GetComponentsInChildren<QuestObjectItem>(true);
        if (bonus == null)
        {
            return false;
        }
        if (bonus.Length == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when the current mission is a kill mission for this object id and the object is an
    /// enemy.
    /// </summary>
    private bool IsObjectFromMissionKillEnemy(MazeObj questObject)
    {
        MissionKillEnemy killEnemyMission = _currentMission as MissionKillEnemy;
        if (killEnemyMission == null)
        {
            return false;
        }

        if (killEnemyMission.getGameObjectId() != questObject.ObjectId)
        {
            return false;
        }
        if (!questObject.isEnemy)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns -1 when the object has no GameObject or no CinematicManager; callers treat -1 as "no
    /// cinematic".
    /// </summary>
    private int GetCinematicIdFromObject(MazeObj questObject)
    {
        if (questObject.go == null)
        {
            return -1;
        }
        CinematicManager cinematic = questObject.go.GetComponent<CinematicManager>();
        if (cinematic == null)
        {
            return -1;
        }
        return cinematic.CinematicInsideId;
    }

    /// <summary>
    /// A non-enemy object counts when its cinematic id matches the current mission through
    /// GetCurrentMissionByParams.
    /// </summary>
    private bool IsObjectFromMissionExecuteCinematic(MazeObj questObject, MissionType type)
    {
        int cinematicId = GetCinematicIdFromObject(questObject);
        if (cinematicId == -1)
        {
            return false;
        }
        if (questObject.isEnemy)
        {
            return false;
        }
        Mission mission = GetCurrentMissionByParams(type, cinematicId);
        return mission != null;
    }

    /// <summary>
    /// Decides whether an object belongs to the current mission, for marking and unmarking. Destroy
    /// missions need a matching destroy id on a non-enemy. Typed-enemy missions need enemy data, a
    /// GuardAI and matching difficulty, setting and attack class. Any type without a case gives
    /// false.
    /// </summary>
    private bool IsNeedComputeMarkObject(MissionType type, MazeObj questObject)
    {
        switch (type)
        {
            case MissionType.COLLECT_ITEM:
            case MissionType.COLLECT_QUEST_OBJECT:
            {
                return IsObjectFromMissionCollectObject(questObject);
            }
            case MissionType.KILL_ENEMIES:
            {
                return IsObjectFromMissionKillEnemy(questObject);
            }
            case MissionType.DESTROY_OBJECT:
            {
                Mission mission = GetCurrentMissionByParams(type, questObject.ObjectId);
                if (mission == null)
                {
                    return false;
                }
                if (questObject.isEnemy)
                {
                    return false;
                }
                return true;
            }
            case MissionType.EXECUTE_CINEMATIC:
            {
                return IsObjectFromMissionExecuteCinematic(questObject, type);
            }
            case MissionType.KILL_TYPED_ENEMIES:
            case MissionType.FIND_OBJECT_IN_TYPED_ENEMY:
            {
                if (questObject.go == null)
                {
                    return false;
                }
                if (!questObject.isEnemy)
                {
                    return false;
                }

                EnemiesData data = EnemiesStorage.Get.GetEnemiesDataById(questObject.ObjectId);
                if (data == null)
                {
                    return false;
                }
                GuardAI guardAi = questObject.go.GetComponent<GuardAI>();
                if (guardAi == null)
                {
                    return false;
                }

                MissionKillTypedEnemies missionKillTypedEnemy = _currentMission as MissionKillTypedEnemies;
                if (missionKillTypedEnemy == null)
                {
                    return false;
                }
                // The attack class comes from the enemy's GuardAI for the difficulty stored in the
                // enemy data.
                return missionKillTypedEnemy.IsEnemyCorrespondsParams(data.Difficulty, data.SettingId, guardAi.GetAttackClassEnemy(data.Difficulty));
            }
            // Collect-point objects are marked only when the mission reports IsCollectRage. Such
            // an object is then either a non-enemy whose ObjectId equals LUTS_GROUP_ID, or an
            // object with BaseEnemyAI whose enemyType is COMPANION.
            case MissionType.COLLECT_POINT_OBJECT:
            {
                MissionCollectPoint mission = _currentMission as MissionCollectPoint;
                if (!mission.IsCollectRage())
                {
                    return false;
                }

                if (questObject.go == null)
                {
                    return false;
                }
                const int LUTS_GROUP_ID = 12;
                if (questObject.ObjectId == LUTS_GROUP_ID && !questObject.isEnemy)
                {
                    return true;
                }

                BaseEnemyAI enemy = questObject.go.GetComponent<BaseEnemyAI>();
                if (enemy == null)
                {
                    return false;
                }

                int COMPANION_TYPE = (int) EnemiesData.ObjectType.COMPANION;
                if (questObject.enemyType == COMPANION_TYPE)
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys all markers instead of returning them to the pool, then empties the list. Each
    /// marker is unparented first, because Destroy takes effect at the end of the frame and the
    /// marker would otherwise still appear under the quest object until then. With no missions,
    /// markers are left in place.
    /// </summary>
    private void UnmarkedAllQuestObject()
    {
        if (_missions.Count == 0)
        {
            return;
        }
        if (_markedQuestObject.Count == 0)
        {
            return;
        }

        for (int i = 0; i < _markedQuestObject.Count; i++)
        {
            GameObject markQuestObject = _markedQuestObject[i];
            if (markQuestObject == null)
            {
                continue;
            }

            if (markQuestObject.transform == null)
            {
                continue;
            }
            markQuestObject.transform.parent = null;
            Destroy(markQuestObject);
        }
        _markedQuestObject.Clear();
    }

    /// <summary>
    /// Probability applies only to COLLECT_ITEM, KILL_ENEMIES and EXECUTE_CINEMATIC objects; other
    /// types never skip by chance, even when their goal sets a probability.
    /// </summary>
    private bool IsNeedProbabilityForQuestObject(MazeObj levelObject)
    {
        if (_currentMission == null)
        {
            return false;
        }

        switch (_currentMission.getType())
        {
            case MissionType.COLLECT_ITEM:
            {
                return IsObjectFromMissionCollectObject(levelObject);
            }
            case MissionType.KILL_ENEMIES:
            {
                return IsObjectFromMissionKillEnemy(levelObject);
            }
            case MissionType.EXECUTE_CINEMATIC:
            {
                return IsObjectFromMissionExecuteCinematic(levelObject, _currentMission.getType());
            }
        }
        return false;
    }

    /// <summary>
    /// Skips objects that belong to the previous mission once it is complete. If the last kill
    /// mission for id 10 is complete and the current mission is FIND_EXIT, enemies with id 10 are
    /// skipped. If the current mission also kills id 10, they are kept. Cinematic objects whose
    /// cinematic the completed last mission already ran are skipped too.
    /// </summary>
    private bool IsSkipQuestObjectByComplete(MazeObj levelObject)
    {
        if (_lastMission == null)
        {
            return false;
        }
        if (_currentMission == null)
        {
            return false;
        }

        switch (_lastMission.getType())
        {
            case MissionType.KILL_ENEMIES:
            {
                MissionKillEnemy lastMissionKillEnemy = _lastMission as MissionKillEnemy;
                if (lastMissionKillEnemy == null)
                {
                    return false;
                }

                MissionKillEnemy currentMissionLillEnemy = _currentMission as MissionKillEnemy;
                if (lastMissionKillEnemy.getGameObjectId() == levelObject.ObjectId && lastMissionKillEnemy.isComplete())
                {
                    if ((currentMissionLillEnemy == null) || ((currentMissionLillEnemy != null) && (currentMissionLillEnemy.getGameObjectId() != levelObject.ObjectId)))
                    {
                        return true;
                    }
                }
                return false;
            }
            case MissionType.EXECUTE_CINEMATIC:
            {
                MissionExecuteCinematic lastMissionExecuteCinematic = _lastMission as MissionExecuteCinematic;
                if (lastMissionExecuteCinematic == null)
                {
                    return false;
                }

                int cinematicId = GetCinematicIdFromObject(levelObject);
                if (cinematicId == -1)
                {
                    return false;
                }
                if (lastMissionExecuteCinematic.IsCinematicExecute(cinematicId) && lastMissionExecuteCinematic.isComplete())
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps a matching object when Random.value falls below the mission's probability. With 0.3,
    /// about 30% of such objects are kept; with 0, every one is skipped, since Random.value is
    /// never below 0.
    /// </summary>
    private bool IsSkipQuestObjectByProbability(MazeObj levelObject)
    {
        if (!IsNeedProbabilityForQuestObject(levelObject))
        {
            return false;
        }

        float currentProbability = _currentMission.GetProbabilityObject();
        if (UnityEngine.Random.value < currentProbability)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Probability is tested before completion, and either test alone is enough to skip the object
    /// during init.
    /// </summary>
    public bool CheckSkipInitQuestObject(MazeObj questObject)
    {
        if (IsSkipQuestObjectByProbability(questObject))
        {
            return true;
        }

        if (IsSkipQuestObjectByComplete(questObject))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the current dialog mission's dialog id, or -1 when the current mission is not a
    /// dialog mission.
    /// </summary>
    public int GetDialogIdForCurrentMission()
    {
        Mission mission = GetCurrentMissionByType(MissionType.PLAY_USER_DIALOG);
        if (mission == null)
        {
            return -1;
        }
        MissionPlayDialog missionPlayDialog = mission as MissionPlayDialog;
        if (missionPlayDialog == null)
        {
            return -1;
        }

        return missionPlayDialog.GetDialogId();
    }

    /// <summary>
    /// A played dialog advances the mission only when it is the current mission's dialog; any other
    /// dialog is ignored.
    /// </summary>
    public void OnDialog3DPlayed(int dialogId)
    {
        Mission mission = GetCurrentMissionByParams(MissionType.PLAY_USER_DIALOG, dialogId);
        if (mission == null)
        {
            return;
        }
        MissionPlayDialog missionPlayDialog = mission as MissionPlayDialog;
        missionPlayDialog.ChangeState();
    }
}
