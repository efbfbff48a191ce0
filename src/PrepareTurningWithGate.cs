/*
 * Gates a turn behind a key. The gate opens when KeyID is zero or the player's buff container
 * holds that key, which plays Opening and enables entry on direction 3 and exit on direction 1.
 * Otherwise both are disabled, and pool activation resets the gate to Closed.
 */
using UnityEngine;

public class PrepareTurningWithGate : PrepareTurning
{
    private Animation _animation;

    private void Start()
    {
        _animation = base.transform.parent.GetComponentInChildren<Animation>();
    }

    protected override void Enter()
    {
        PlayerBuffsContainer component = PlayerMotor.Get.GetComponent<PlayerBuffsContainer>();
        bool flag = false;
        if (_mazeElement.KeyID == 0)
        {
            flag = true;
        }
        else
        {
            flag = component.CheckForKey(_mazeElement.KeyID);
        }
        if (flag)
        {
            PlaySound();
            foreach (AnimationState item in _animation)
            {
                // Twice the motor's current speed increment.
                item.speed = 2f * playerMotor.getCurrentSpeedPercentageIncrement();
            }
            _animation.Play("Opening");
            _mazeElement.AvailableDirections[3].EnableEnter = true;
            _mazeElement.AvailableDirections[1].EnableExit = true;
        }
        else
        {
            _mazeElement.AvailableDirections[3].EnableEnter = false;
            _mazeElement.AvailableDirections[1].EnableExit = false;
        }
        // Runs after the flags are set, since PrepareTurning.Enter reads them.
        base.Enter();
    }

    public override void OnPoolActivate()
    {
        base.OnPoolActivate();
        _animation = base.transform.parent.GetComponentInChildren<Animation>();
        _animation.Play("Closed");
    }
}
