/*
 * Guard persecutor AI that adds nothing to the base persecutor behaviour.
 */
using UnityEngine;
using player;
using LevelObjectInformation;

public class GuardAIPersecutor : BaseEnemyAIPersecutor 
{
}
