/*
 * Base for a usable battle item with a count. The constructor starts a coroutine on the player's
 * motor that waits until the run-mode screen exists, then pushes the item's type and count to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BattleItem {
	public int TotalCount;
	public int CurrentCount;
	public BattleItemType Type;
	public bool Removing;
	protected PlayerMotor pMotor;
	
	public BattleItem(BattleItemType battleItemType, PlayerMotor playerMotor, int Count){
		Type = battleItemType;
		pMotor = playerMotor;
		CurrentCount = Count;
		pMotor.StartCoroutine(SetStartCount());
	}
	IEnumerator SetStartCount() {
		while((ScreenManager.Get.runModeScreen==null))
			yield return null;
		ScreenManager.Get.runModeScreen.SetBattleItemData((int)Type, CurrentCount);
	}
	public abstract void update(float deltaTime);
	public abstract void applyEffect();
}
