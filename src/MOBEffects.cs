/*
 * Shows an elite aura on pooled enemies. Each pool activation restarts a coroutine that waits
 * three frames and reads the enemy type from the AI component. For an elite enemy it creates the
 * effect once under eliteFxParent, or reactivates the one it already has. Pool deactivation hides
 * the effect.
 */
using System.Collections;
using UnityEngine;

public class MOBEffects : MonoBehaviour
{
    public GameObject eliteFxPrefab;
    public Transform eliteFxParent;

    public GameObject killedByRageFx;

    /// <summary>
    /// Kept across pool cycles, so the effect object is created only once per enemy.
    /// </summary>
    private GameObject _eliteFx;

    private void OnPoolActivate()
    {
        // Stops a wait left over from an earlier activation before starting a new one.
        StopAllCoroutines();
        StartCoroutine(ActivateEliteEffect());
    }

    private IEnumerator ActivateEliteEffect()
    {
        yield return null;
        yield return null;
        yield return null;

        EnemiesStorage.EnemyType enemyType = (EnemiesStorage.EnemyType) GetComponent<BaseEnemyAI>().enemyType;
        bool isEliteEnemy = (enemyType == EnemiesStorage.EnemyType.ELITE);
        if (isEliteEnemy && eliteFxPrefab != null && _eliteFx == null)
        {
            _eliteFx = EffectManager.GetEffect(eliteFxPrefab);
            _eliteFx.transform.parent = eliteFxParent;
            _eliteFx.transform.localPosition = Vector3.zero;
            _eliteFx.transform.localRotation = Quaternion.identity;
            EffectManager.ActivateEffect(_eliteFx, transform.position, transform.rotation, 20f, true);
        }
        else if (isEliteEnemy && _eliteFx != null)
        {
            // Reuses the effect from an earlier activation.
            EffectManager.ActivateEffect(_eliteFx, transform.position, transform.rotation, 20f, true);
        }

        yield break;
    }

    private void OnPoolDeactivate()
    {
        if (_eliteFx != null)
        {
            _eliteFx.SetActive(false);
        }
    }
}
