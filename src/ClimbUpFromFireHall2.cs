/*
 * Damages the player on entry, then registers a climb-up collider and sets Pitfall only if hit
 * points remain; tutorial runs are skipped, and _isTriggered blocks repeats until exit or pool
 * reuse.
 */
using UnityEngine;

public class ClimbUpFromFireHall2 : MonoBehaviour
{
	private bool _isTriggered = false;
	private PlayerMotor pMotor;
	public int DamageValueMax = 30;
	public int DamageValueMin = 20;

	public virtual void OnPoolActivate()
	{
		_isTriggered = false;
	}


	public int GetDamageValue()
	{
		// With both bounds set, the result is random and includes the max, e.g. 20..30; a single
		// bound is used as is, and with both zero it falls back to 90.
		int dmg = 90;
		if (DamageValueMax != 0 && DamageValueMin != 0)
			dmg = Random.Range(DamageValueMin, DamageValueMax + 1);
		else if (DamageValueMax != 0)
			dmg = DamageValueMax;
		else if (DamageValueMin != 0)
			dmg = DamageValueMin;
		return dmg;
	}

	void OnTriggerEnter(Collider collider) 
	{
		if (!_isTriggered && collider.gameObject.CompareTag("Player")) 
		{
			pMotor = collider.gameObject.GetComponent<PlayerMotor>();

			if(pMotor.isTutorial || pMotor.isDuringReinitTutorial == true)
				return;

			_isTriggered = true;
			pMotor.Damage(GetDamageValue(),PlayerMotor.DamageType.Common,0, false, false);
			if (player.PlayerLevelInfo.Get.HitPoints > 0)
			{
				pMotor.addCollider(new ColliderStruct(gameObject , this , ColliderType.ClipUpFromFireHall));
				pMotor.PlayerController.State = PlayerState.Pitfall;
			}


		}
	}

	void OnTriggerExit(Collider collider) 
	{
		if (collider.gameObject.CompareTag("Player")) 
			_isTriggered = false;
	}
}
