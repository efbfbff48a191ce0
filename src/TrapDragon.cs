/*
 * Shows one of two trap variants, TopObject or BottomObject, each time the object is activated.
 * The choice is a weighted random pick: each value of the ObjectsBehaviors enum takes its weight
 * from the maze object's matching behavior, and every value gets weight 1 when there are no
 * behaviors. The first enum value shows the top object and the second the bottom one; any later
 * index falls back to top. Pool deactivation hides both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrapDragon : MonoBehaviour
{
    public GameObject TopObject;

    public GameObject BottomObject;

    private MazeObj _mazeObj;

    /// <summary>
    /// Static scratch arrays shared by all instances; _sequence is zeroed at the start of every
    /// pick.
    /// </summary>
    private static int[] _sequence;

    private static Array _allNeededBehaviors = null;

    private void OnObjectActivate()
    {
        _mazeObj = transform.GetComponent<MazeObjTracker>().MObj;
        SetOffObjects();
        SetDamagePosition();
    }

    private void FreeMazeObject()
    {
        if (_mazeObj != null)
        {
            _mazeObj.isReInitOnThisLevel = false;
            _mazeObj.go = null;
        }
    }

    private void OnPoolDeactivate()
    {
        SetOffObjects();
    }

    private void SetOffObjects()
    {
        LevelResourcePool.DeactivateMessage(TopObject);
        LevelResourcePool.DeactivateMessage(BottomObject);

        TopObject.SetActive(false);
        BottomObject.SetActive(false);
        // The bottom object's parent is hidden too, and the bottom case reactivates it before the
        // object itself.
        BottomObject.transform.parent.gameObject.SetActive(false);
    }

    private void SetDamagePosition()
    {
        List<RunnerLevelBlockElementBehaviorData> behaviors = _mazeObj.Behaviors;
        if (_allNeededBehaviors == null)
        {
            _allNeededBehaviors = Enum.GetValues(typeof(RunnerLevelBlockElementBehaviorData.ObjectsBehaviors));
        }
        if (_sequence == null)
        {
            _sequence = new int[_allNeededBehaviors.Length];
        }
        for (int i = 0; i < _sequence.Length; i++)
        {
            _sequence[i] = 0;
        }
        if (behaviors == null || behaviors.Count == 0)
        {
            for (int j = 0; j < _allNeededBehaviors.Length; j++)
            {
                _sequence[j] = 1;
            }
        }
        else
        {
            for (int k = 0; k < behaviors.Count; k++)
            {
                for (int l = 0; l < _allNeededBehaviors.Length; l++)
                {
                    if (behaviors[k].BehaviorId == (int)_allNeededBehaviors.GetValue(l))
                    {
                        // Weight is parsed as an integer; enum values with no matching behavior
                        // keep weight 0.
                        _sequence[l] = int.Parse(behaviors[k].Weight);
                        break;
                    }
                }
            }
        }
        int num = 0;
        for (int m = 0; m < _sequence.Length; m++)
        {
            num += _sequence[m];
        }
        // The integer range excludes num. With weights [3,1], num is 4: rolls 0 to 2 land on index
        // 0 (top) and roll 3 on index 1 (bottom). If every weight is 0, the roll is 0 and num4
        // stays 0.
        int num2 = UnityEngine.Random.Range(0, num);
        int num3 = 0;
        int num4 = 0;
        for (int n = 0; n < _sequence.Length; n++)
        {
            num3 += _sequence[n];
            if (num2 < num3)
            {
                num4 = n;
                break;
            }
        }
        switch (num4 + 1)
        {
            case 1:
                TopObject.SetActive(true);
                break;
            case 2:
                BottomObject.transform.parent.gameObject.SetActive(true);
                BottomObject.SetActive(true);
                break;
            default:
                TopObject.SetActive(true);
                break;
        }
    }
}
