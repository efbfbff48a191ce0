using UnityEngine;

/// <summary>
/// One weapon of a character: the object in hand, the object on the back, and its weapon
/// script.
/// </summary>
[System.Serializable]
public class WeaponStruct
{
	public string WeaponName;
	public GameObject PreparedWeapon;
	public GameObject HiddenWeapon;
	public BaseWeapon baseWeapon;
}
