/*
 * Plays the animation on the parent's hall_trap child when the trigger is entered; if that child
 * or its Animation is absent, Enter runs only the base behavior.
 */
using UnityEngine;

public class TrapSword : CommonCollider
{
    private Animation _animation;

    private void Start()
    {
        Transform transform = base.transform.parent.FindChild("hall_trap");
        if (transform != null)
        {
            _animation = transform.GetComponent<Animation>();
        }
    }

    protected override void Enter()
    {
        base.Enter();
        if (_animation != null)
        {
            _animation.Play();
        }
    }
}
