/*
 * Spawns a rage enemy copy at this object's maze position when it is activated from the pool while
 * CinematickNoTrick.RageMOB is set. The copy gets one CombatSimple trick and is registered in the
 * parent maze element's object list, then initialised. The shared RageMOB is then cleared, so only
 * one activation uses it.
 */
using System.Collections;
using UnityEngine;

public class RagePoint : MonoBehaviour {
    void OnPoolActivate() {
        if (CinematickNoTrick.RageMOB == null) {
            return;
        }
        StartCoroutine(Init());
    }

    IEnumerator Init() {
        // Waits one frame before reading the tracker.
        yield return null;
        var cotMotryBs = GetComponent<MazeObjTracker>();
        if (cotMotryBs == null || cotMotryBs.MObj == null) {
            yield break;
        }
        var obj = CinematickNoTrick.RageMOB.Clone();
        obj.trickHolders = new TrickHolder[1];
        obj.trickHolders[0] = new TrickHolder();
        obj.trickHolders[0].ProbabilityMin = 0;
        obj.trickHolders[0].ProbabilityMax = 100;
        obj.trickHolders[0].TrickName = "CombatSimple";
        obj.trickHolders[0].activatorZones = CinematickNoTrick.RageMOB.trickHolders[0].activatorZones;
        obj.ParentMazeElement = cotMotryBs.MObj.ParentMazeElement;
        cotMotryBs.MObj.ParentMazeElement.ObjList.Add(obj);
        obj.Position = cotMotryBs.MObj.Position;
        obj.Line = 1;
        obj.IsHideAbility = true;
        obj.InitObj();
        var cot = obj.go.GetComponentInChildren<CinematicOnTrap>();
        if (cot != null) {
            cot.IsRageCinematic = true;
        }
        CinematickNoTrick.RageMOB.isReInitOnThisLevel = false;
        CinematickNoTrick.RageMOB = null;
    }
}
