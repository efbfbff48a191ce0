/*
 * Loads weapon prefabs from Resources and caches them by "category/name". For category "Bow" and
 * name "Long" it loads PC/Weapon/Bow/Long/Prefabs/Long. Failed loads are not cached, so they are
 * retried on each call.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponManager : MonoBehaviour
{
    private static Dictionary<string, GameObject> WeaponDict;
	
	/// <summary>
	/// Discards the whole cache.
	/// </summary>
	public static void InitDict()
	{
		if (WeaponDict != null)
		{
			WeaponDict.Clear();
		}
		
		WeaponDict = new Dictionary<string, GameObject>();
	}
	
	public static GameObject LoadWeapon(string iWeaponName, string iCategory)
	{
		if (iWeaponName == null || iCategory == null)
		{
			return null;
		}
		
		GameObject weapon;
		string key = iCategory + "/" + iWeaponName;
		
		if (WeaponDict == null)
		{
			InitDict();
		}
		
		if (WeaponDict.ContainsKey (key))
		{
			weapon = WeaponDict[key];
		}
		else
		{
			weapon = Resources.Load("PC/Weapon/" + key + "/Prefabs/" + iWeaponName) as GameObject;
			
			if (weapon != null)
			{
				WeaponDict.Add(key, weapon);
			}
		}
		
		return weapon;
	}
}
