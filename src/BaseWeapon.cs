/*
 * Holds a weapon's damage and cooldown, with empty virtual hooks for subclasses.
 */
using UnityEngine;

public class BaseWeapon : MonoBehaviour
{
	public int Damage;
	public float Cooldown;

	protected virtual void Start ()
	{
	}

	protected virtual void Update ()
	{
	}

	public virtual int GetDamageValue ()
	{
		return Damage;
	}
}
