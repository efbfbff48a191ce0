/*
 * Remembers which objects carrying a Damage component with HideAllDamage set are touching this
 * trigger. Each such OnTriggerStay refreshes the object's entry to a life of 10 and raises its
 * count. Every LateUpdate lowers each life by one and drops entries that reach zero, and
 * CheckCollider looks entries up.
 */
using UnityEngine;
using System.Collections.Generic;

public class SideDamageTimeStruct
{
	public int LifeTime;
	public int ColliderFrameCount; //Счетчик колизий с объектом в текущем фрейме
}

public class SideDamageChecker : MonoBehaviour
{
	
	public Dictionary<GameObject, SideDamageTimeStruct> damageColliderDict;

	private List<GameObject> listForRemove;
	private Damage damage;
	private SideDamageTimeStruct sideDamageTimeStruct;
	private SideDamageTimeStruct sideDamageTimeStructOld;
	private SideDamageTimeStruct sideDamageTimeStructNew;
	
	void OnTriggerStay(Collider collider) 
	{
		damage = (collider.gameObject.GetComponent(typeof(Damage)) as Damage);
		if (damage == null || !damage.HideAllDamage)
			return;
		if (damageColliderDict == null)
			damageColliderDict = new Dictionary<GameObject, SideDamageTimeStruct>();
		
		if (!damageColliderDict.ContainsKey(collider.gameObject))
		{
			sideDamageTimeStruct = new SideDamageTimeStruct();
			sideDamageTimeStruct.ColliderFrameCount = 1;
			// After the last stay, that frame's LateUpdate leaves 9, and the entry is removed
			// after nine more LateUpdates.
			sideDamageTimeStruct.LifeTime = 10;  
            damageColliderDict.Add(collider.gameObject, sideDamageTimeStruct);
		}
		else
		{
			sideDamageTimeStruct = damageColliderDict[collider.gameObject];
			sideDamageTimeStruct.ColliderFrameCount ++;
			sideDamageTimeStruct.LifeTime = 10;
			damageColliderDict[collider.gameObject] = sideDamageTimeStruct;
		}
	}
	
	private void LateUpdate()
	{
		ClearList();
	}
	
	public SideDamageTimeStruct CheckCollider(GameObject iGameObject)
	{
		if (damageColliderDict == null)
			return null;
		return damageColliderDict.ContainsKey(iGameObject) ? damageColliderDict[iGameObject] : null;
	}
	
	private List <GameObject> keyList;
	private void ClearList()
	{
		if (damageColliderDict == null)
			return;
		// The keys are copied first because the dictionary is changed inside the loop.
		keyList = new List<GameObject>(damageColliderDict.Keys);
		for (int i=0; i < keyList.Count; i++)
		{
			GameObject iGameObject = keyList[i];
			sideDamageTimeStructOld = damageColliderDict[(iGameObject)];
			// Each entry is replaced by a new object, so a value returned earlier by CheckCollider
			// no longer reflects updates. ColliderFrameCount is carried over unchanged and keeps
			// adding up until the entry is removed.
			sideDamageTimeStructNew = new SideDamageTimeStruct();
			sideDamageTimeStructNew.ColliderFrameCount = sideDamageTimeStructOld.ColliderFrameCount;
			sideDamageTimeStructNew.LifeTime = sideDamageTimeStructOld.LifeTime - 1;
			if (sideDamageTimeStructNew.LifeTime <= 0)
				damageColliderDict.Remove(iGameObject);
			else
				damageColliderDict[iGameObject] = sideDamageTimeStructNew;
		}
	}
}
