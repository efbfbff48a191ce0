/*
 * Ranged control using only slot 0, whose weapon must be a BaseDistanceWeapon. LoadWeapon loads
 * the weapon and the shell prefab by name, and Fire passes that prefab on.
 */
using UnityEngine;

public class DistanceWeaponControl : BaseWeaponControl
{
	public string ShellName;
	public GameObject ShellPrefab;	
		
	public bool Fire(GameObject iTarget, Vector3 iShift, int MainDamage = 0)
	{
		return ((BaseDistanceWeapon)weaponStruct[0].baseWeapon).Fire(iTarget,iShift,MainDamage,ShellPrefab);
	}
		
	public override void LoadWeapon ()
	{
		SetNewWeapon(WeaponManager.LoadWeapon(weaponStruct[0].WeaponName,"Distance"),0);
		ShellPrefab = WeaponManager.LoadWeapon(ShellName,"Distance/Shells");
		if (ZeroWeaponDamage) {
			// Zeroes the loaded shell prefab itself, so with the weapon also zeroed, shells carry
			// only MainDamage.
			ShellPrefab.GetComponent<BaseShell> ().Damage = 0;
		}
		getBaseWeapon ();
	}
}
