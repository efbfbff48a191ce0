/*
 * Holds the start and end position tweens for a score star.
 */
using UnityEngine;

public class ExitLocationScoreStar : MonoBehaviour
{
    public TweenPosition from;
    public TweenPosition to;
}
