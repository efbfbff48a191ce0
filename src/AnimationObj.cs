/*
 * Value-type bundle of an animated object's controller, prefab, instance, animator and placement;
 * copies share the referenced Unity objects.
 */
using UnityEngine;

public struct AnimationObj
{
	public RuntimeAnimatorController runtimeAnimationController;

	public GameObject prefab;

	public GameObject go;

	public Vector3 Position;

	public float Direction;

	public Animator animator;

	public string Name;

	public string MeleeRight;

	public string MeleeLeft;

	public Vector3 Scale;
}
