/*
 * Holds the settings for one PvP run: target floor, enemy, distance, speed ramp, pursuer time and
 * damage, and skills keyed by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPLoadInfo
{
	public int TargetFloor;
	public int EnemyID;
	
	public int Distance;
	
	public float SpeedStart;
	public float SpeedMax;
	public float SpeedIncrement;
	public float SpeedIncrementDistance;
	
	public float PersecutorTime;
	public int PersecutorDamage;
	
	public Dictionary<string, int> pvpSkills;
	public bool isTutorFake = false;
	public bool isAttackSelf = false;
}
