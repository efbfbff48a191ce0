/*
 * Trigger whose Enter does nothing and whose Exit only runs the CommonCollider base; hideLabel
 * only waits two seconds.
 */
using System.Collections;
using UnityEngine;

public class Trick : CommonCollider
{
    private float progressFactor;

    protected override void Enter()
    {
    }

    protected override void Exit()
    {
        base.Exit();
    }

    private void showLabel(string text)
    {
    }

    private IEnumerator hideLabel()
    {
        yield return new WaitForSeconds(2f);
    }
}
