/*
 * Movement states from None to Complete, numbered implicitly from zero in order.
 */
using UnityEngine;
using AnimationOrTween;

public enum State
{
		None,
		Move,
		Wait,
		MoveAfterWait,
		MoveForward,
		Complete
}
