/*
 * Potion item that heals the player by Value when used.
 */
using UnityEngine;
using com.F4.RunMode.RunGUISystem;

public class HealthItem : BattleItem {
	public int Value;
	public HealthItem(BattleItemType battleItemType, PlayerMotor playerMotor, int Count, int Val, string effect) : 
		base(battleItemType, playerMotor, Count) {	
       
		Value = Val;
	
	}
	public override void applyEffect() {
		// Works only while the player is alive, has potions left and uses the Highlander model;
		// the count is decremented before the slot shows it, so 3 potions display 2 after one use.
		if ((pMotor.PlayerController.State != PlayerState.Dead) && (CurrentCount > 0) && (pMotor.ModelView == Models.Highlander))
        {
			RunModeScreen.runHUD.GetComponent<RunSlotButton>().UpdateAmount(--CurrentCount);
			player.PlayerLevelInfo.Get.HitPoints += Value;
			pMotor.healthBatlleItemEffect();
			pMotor.GetComponent<AudioPointer>().Play("UseHealthPotion");
			if ( ScreenManager.Get.isRunMode ) {
				ScreenManager.Get.runModeScreen.ShowHealing( Value );
			}
		}

	}
	public override void update (float deltaTime) {
	}
}
