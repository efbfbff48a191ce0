/*
 * Fires shells from a limited supply: each successful Fire spends one shell, spawns the given
 * prefab at the launch point and hands it the target, offset and combined damage.
 */
using UnityEngine;

public class BaseDistanceWeapon: BaseWeapon
{
	public int  ShellCount;
	public int  CurrentShellCount;
	public bool AttackOnRoad;
	public bool AutoAttack;
	public GameObject StartPointDistanceAttack;

	public bool Fire(GameObject iTarget, Vector3 iShift, int iMainDamage, GameObject iShellPrefab)
	{
		if(CurrentShellCount <= 0)
			return false;
		
		if(iShellPrefab == null)
		{
			Debug.LogError("Check Shell in DistanceWeaponControl script");
			return false;
		}
		
		CurrentShellCount--;
			
		GameObject shellObj = (GameObject) Instantiate(iShellPrefab, StartPointDistanceAttack.transform.position, Quaternion.identity);		
		BaseShell  shellScript = shellObj.GetComponent<BaseShell>();			
		// Adds to the damage already on the shell: shell 5, weapon 10 and iMainDamage 3 give 18.
		shellScript.Damage += Damage + iMainDamage;
		shellScript.Init(iTarget, iShift);
		return true;
	}
}
