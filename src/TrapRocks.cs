/*
 * Plays a rock-fall particle effect and animation on the parent's pitfall_S child when Enter
 * fires, unless the maze element is marked EnterOnce.
 */
using UnityEngine;

public class TrapRocks : CommonCollider
{
    private Animation _animation;

    private ParticleSystem _particleSystem;

    private MazeElement _mazeElement;

    private void Start()
    {
        Transform transform = base.transform.parent.FindChild("pitfall_S");
        _animation = transform.GetComponent<Animation>();
        _particleSystem = transform.FindChild("HitEffect_rock_top").GetComponent<ParticleSystem>();
    }

    protected override void Enter()
    {
        if (!_mazeElement.EnterOnce)
        {
            base.Enter();
            _particleSystem.Play();
            _animation.Play("HitEffect_rock_top");
        }
    }

    public override void OnPoolActivate()
    {
        // Must run before Enter, which reads _mazeElement.
        _mazeElement = base.transform.parent.GetComponent<MazeElementTracker>().MElement;
    }
}
