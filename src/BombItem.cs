/*
 * Throw item for bombs, released 0.7 up and 0.4 forward of the player and aimed at the pursuer;
 * with no pursuer it aims at a point 4 units along the player's local x axis.
 */
using UnityEngine;
using System;

public class BombItem : ThrowItem {
	public BombItem(BattleItemType battleItemType, PlayerMotor playerMotor, PlayerAnimation playerAnimation, int Count, Action _action, string _animationCurve , string _shell) : 
			base(battleItemType, playerMotor, playerAnimation, Count, _action, _animationCurve, _shell) {
			emmiter = new Vector3(0, 0.7f, 0.4f);
			animationName = "TopBodyLayer.BombThrow";
            audioSorceName = "Bomb_Throw";
	}
	public override void applyEffect() {;
		target = pMotor.Persecutor;
		if (target == null)
			dummyTarget = new Vector3(4, 0, 00);
		base.applyEffect();
	}
}
