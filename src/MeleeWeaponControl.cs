/*
 * Melee weapon controller: showing the weapon re-fetches base weapons when any slot lacks one,
 * loading fills each slot from WeaponManager under "Melee", and DealDamage routes a hit by the
 * target's tag to its PlayerMotor or BaseEnemyAI component.
 */
using UnityEngine;
public class MeleeWeaponControl : BaseWeaponControl {
    public MeleeWeaponControl() {}
    public override void ShowWeapon() {
        base.ShowWeapon();
        bool result = true;
        // Stops at the first slot with no baseWeapon, so getBaseWeapon runs once, and only if some
        // slot is missing one.
        for(int ii=0; ii<weaponStruct.Length; ii++) {
            if(weaponStruct[ii].baseWeapon == null) {
                result = false;
                break;
            }
        }
        
        if(!result) {
            getBaseWeapon();
        }
    }
    
    public override void HideWeapon() {
        base.HideWeapon();
    }
    
    public override void LoadWeapon() {
        for(int ii=0; ii<weaponStruct.Length; ii++) {
            SetNewWeapon(WeaponManager.LoadWeapon(weaponStruct[ii].WeaponName, "Melee"), ii);
        }//end of for loop
    }
    
    public bool DealDamage(GameObject iTarget, int iMainDamage) {
        // A null target counts as no hit, and any target not tagged "Player" is treated as a mob.
        if(iTarget == null) {
            return false;
        }
        if(iTarget.tag == "Player") {
            return DealDamageToPlayer(iTarget,iMainDamage);
        }
        else {
            return DealDamageToMOB(iTarget, iMainDamage);
        }
    }
    protected bool DealDamageToMOB(GameObject iTarget, int iDamage) {
        // A target without a BaseEnemyAI component takes no damage and yields false.
        BaseEnemyAI ai = iTarget.GetComponent<BaseEnemyAI>();
        if(ai != null) {
            return ai.Damage(iDamage, PlayerDamageType.Sword);
        }
        return false;
    }
    protected bool DealDamageToPlayer(GameObject iTarget, int iDamage) {
        PlayerMotor pm = iTarget.GetComponent<PlayerMotor>();
        if(pm != null ) {
            // The hit counts as dealt only when PlayerMotor.Damage returns a positive value.
            return pm.Damage(iDamage, PlayerMotor.DamageType.MOBTop, gameObject, true, 0, true, false) > 0;
        }
        return false;
    }
}
