using System.Collections;
using clientConstants;
using holders;
using InapplePurchases;
using UnityEngine;
using player;

public class DamageExplosion : Damage
{
    public Object explosion;

    protected bool isScoreAddToTotal;

    public static int ScoreCost = 0;

    protected int ScoreCostObject;

    private MazeObjTracker MObjTracker;

    private MazeObj _mazeObj;

    private void Update()
    {
        if (isScoreAddToTotal || PlayerMotor.Get == null)
        {
            return;
        }

        float dX = Mathf.Abs(transform.position.x - PlayerMotor.Get.transform.position.x);
        float dZ = Mathf.Abs(transform.position.z - PlayerMotor.Get.transform.position.z);

        if (dX + dZ <= LevelState.RADIUS_TOTAL_SCORE)
        {
            isScoreAddToTotal = true;
            PlayerLevelInfo.Get.AddTotalScoreBySource(ScoreCostObject, PlayerLevelInfo.ScoreSource.BARREL);
            LevelState.Get.TotalScore += ScoreCostObject;
        }
    }

    protected override void positiveEffect()
    {
        if (IsEffectComplete)
        {
            return;
        }

        base.positiveEffect();

        PlayerLevelInfo.Get.AddScoreBySource(ScoreCostObject, PlayerLevelInfo.ScoreSource.BARREL);
    }

    protected override void negativeEffect()
    {
        if (IsEffectComplete)
        {
            return;
        }

        base.negativeEffect();

        PlayerLevelInfo.Get.AddScoreBySource(ScoreCostObject, PlayerLevelInfo.ScoreSource.BARREL);

        if(explosion != null)
        {
#if UNITY_3_5
            GameObject expl = EffectManager.GetEffect(explosion);
#else
            GameObject expl = EffectManager.GetEffect((explosion as GameObject));
#endif

            EffectManager.ActivateEffect(expl, transform.position + new Vector3(0, 1, 0), Quaternion.identity, 0.8f, true);
        }

        renderer.enabled = false;
        StartCoroutine(HidePrefab());
        playerMotor.State = PlayerMotor.StateType.None;
    }

    protected override void reinitMaze()
    {
        if (_mazeObj != null)
        {
            if(!playerMotor.isTutorial && !playerMotor.isDuringReinitTutorial)
                _mazeObj.isReInitOnThisLevel = false;

         }
    }

    private IEnumerator ReinitObj()
    {
        while (playerMotor.isTutorial || playerMotor.isDuringReinitTutorial)
        {
            yield return null;
        }

        _mazeObj.DeInitObj(false);
        _mazeObj.InitObj();
    }


    protected virtual void OnObjectActivate()
    {
        ScoreCostObject = 0;

        MazeObjTracker temp = transform.parent.GetComponent<MazeObjTracker>();
        if (temp != null)
        {
            _mazeObj = temp.MObj;
        }
    }

    protected IEnumerator HidePrefab()
    {
        bool tutorial = (playerMotor.isTutorial || playerMotor.isDuringReinitTutorial);

        if (tutorial && TutorialGesture.LastTutorialGesture != null && !TutorialGesture.LastTutorialGesture.isComplete)
        {
            while (playerMotor.isTutorial || playerMotor.isDuringReinitTutorial)
            {
                yield return null;
            }
            renderer.enabled = true;
        }
        else
        {
            yield return new WaitForSeconds(2.0f);

            renderer.enabled = true;

            LevelResourcePool.HideItemPrefab(gameObject.transform.parent.gameObject);
        }
    }
}
