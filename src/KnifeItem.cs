/*
 * Throw item for knives, released 1 unit above the player.
 */
using UnityEngine;
using System;

public class KnifeItem : ThrowItem {
	public KnifeItem(BattleItemType battleItemType, PlayerMotor playerMotor, PlayerAnimation playerAnimation, int Count, Action _action, string _animationCurve , string _shell) : 
		base(battleItemType, playerMotor, playerAnimation, Count, _action, _animationCurve, _shell) {
		emmiter = new Vector3(0, 1f, 0f);
		animationName = "TopBodyLayer.KnieThrow";
        audioSorceName = "Dagger_Throw";
	}
	public override void applyEffect() {;
		// Aims at the first enemy if it exists; otherwise the knife flies toward a point 100 units
		// along the player's negative local x axis.
		if ((pMotor.Enemies != null) && (pMotor.Enemies.Count>0) && (pMotor.Enemies[0]!=null) && (pMotor.Enemies[0].gameObject!=null))
				target = pMotor.Enemies[0].gameObject;
	    else 
		{
				target = null;
				dummyTarget = new Vector3(-100, 0, 0);
		}
		base.applyEffect();
	}
}
