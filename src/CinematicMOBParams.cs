/*
 * Stores one public hit point count, zero by default.
 */
using UnityEngine;

public class CinematicMOBParams : MonoBehaviour 
{
	public int HitPoints = 0;
}
