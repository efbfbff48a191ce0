/*
 * Holds a camera bone and a target object as public references.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour 
{
	public GameObject CameraBone;
	public GameObject TargetObject;
}
