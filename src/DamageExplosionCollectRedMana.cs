/*
 * Barrel variant whose positive effect grants red mana, spawns ItemsCount collect effects pulled
 * toward the player, then plays the explosion and hides itself through the inherited HidePrefab
 * coroutine. Activation fills the shared static score from settings and copies it into this
 * object's cost.
 */
using UnityEngine;
using player;

public class DamageExplosionCollectRedMana : DamageExplosion
{
    public int ItemsCount;
    public int RedMana;
    public Object CollectManaVisualEffect;
    #region Private or protected methods

    protected override void positiveEffect()
    {
        if (IsEffectComplete)
        {
            return;
        }

        base.positiveEffect();

        playerMotor.RedMana += RedMana;
        playerMotor.State = PlayerMotor.StateType.None;

        for (int i = 0; i < ItemsCount; ++i)
        {
            GameObject effObj = (GameObject)Instantiate(CollectManaVisualEffect, transform.position + playerMotor.transform.TransformDirection(Vector3.left), Quaternion.identity);
            ScoreItem scrItem = effObj.GetComponentInChildren<ScoreItem>();
            // Local push is MoveVector.x times 10 sideways with a random -30 to 30 spread along z,
            // turned into world space.
            scrItem.startMagnet(5.0f, playerMotor.transform.TransformDirection( new Vector3(playerMotor.MoveVector.x * 10, 0, Random.Range(-30f, 30f))));
        }

        Instantiate(explosion, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        renderer.enabled = false;

        StartCoroutine(HidePrefab());
    }

    protected override void OnObjectActivate()
    {
        base.OnObjectActivate();

        // A failed parse leaves ScoreCost at zero, so a later activation tries again.
        if (ScoreCost == 0)
        {
            int.TryParse(SettingsStorage.Get.getString(SETTING.BARREL_SCORE), out ScoreCost);
        }

        ScoreCostObject = ScoreCost;
        // Re-arms the proximity check in Update so a reused barrel can add to the total score
        // again.
        isScoreAddToTotal = false;
    }

    #endregion
}
