/*
 * Persecutor AI for the rat that adds no behaviour to BaseEnemyAIPersecutor.
 */
using UnityEngine;

public class RatAIPersecutor : BaseEnemyAIPersecutor 
{
}
