/*
 * Absorbs damage as a shield sized as a percentage of the player's maximum hit points and cancels
 * itself once that amount is used up.
 */
using UnityEngine;
using System.Collections;
using evbenia;
using player;

public class Shield : Buff
{
	public int ShieldValue
	{
		get;
		private set;
	}

	public Shield(int armorValue = 0, float lifeParametr = 0, BuffType type = BuffType.Cooldown) : base(lifeParametr, type)
	{
		// Converts a percentage into hit points: armorValue 20 with HitPointMax 500 gives 100.
		ShieldValue = Mathf.RoundToInt(armorValue * PlayerLevelInfo.Get.HitPointMax * 0.01f);
	}

	public void AbsorbDamage(int damage)
	{
		ShieldValue -= damage;
		// Damage at or beyond the remaining value ends the shield.
		if (ShieldValue <= 0)
		{
			Cancel(false);
		}
	}

	public override void PlayerSound()
	{
		SoundController.Play("ShieldLoop", -1);
	}

	public void AddShieldValue(int value)
	{
		int addValue = Mathf.RoundToInt(value * PlayerLevelInfo.Get.HitPointMax * 0.01f);

		if (TypeStack == BuffStackType.Addition)
		{
			ShieldValue += addValue;
		}
		else if (TypeStack == BuffStackType.Replace)
		{
			ShieldValue = addValue;
		}
	}

	private EventData _eventData = new EventData(null);

	/// <summary>
	/// Sends a BONUS_END event tagged "Shield" and commits synced events before the base cancel
	/// runs.
	/// </summary>
	public override void Cancel(bool isRecreate)
	{
		PlayerSound();
		_eventData.Data = "Shield";
		EventManager.Get.FireEvent(EngineEvent.BONUS_END, _eventData);
		EventManager.Get.CommitSyncEvents();
		base.Cancel(isRecreate);
	}

	public override void Stack(Buff stackBuff)
	{
		base.Stack(stackBuff);

		Shield burstBonusBuff = stackBuff as Shield;

		if (burstBonusBuff == null)
		{
			return;
		}

		// With Addition the values add up, for example 100 + 60 = 160; with Replace the value
		// becomes 60.
		if (TypeStack == BuffStackType.Addition)
		{
			ShieldValue += burstBonusBuff.ShieldValue;
		}
		else if (TypeStack == BuffStackType.Replace)
		{
			ShieldValue = burstBonusBuff.ShieldValue;
		}
	}
}
