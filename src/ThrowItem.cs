/*
 * Shared logic for thrown items. applyEffect plays a sound and the throw action and sets
 * prepareFire. update then waits for the animation curve to turn positive, spawns the shell, aims
 * it and spends one item. prepareFire keeps a second throw from starting until the first shell is
 * out.
 */
using UnityEngine;
using System;

public class ThrowItem : BattleItem {
	PlayerAnimation _playerAnimation;
	bool prepareFire;
	Action action;
	string animationCurve;
	string shell;
		
	protected GameObject target;
	protected Vector3 dummyTarget;
	protected Vector3 emmiter;
	protected string animationName;
    protected string audioSorceName;
	public ThrowItem(BattleItemType battleItemType, PlayerMotor playerMotor, PlayerAnimation playerAnimation, int Count, Action _action, string _animationCurve , string _shell) : 
		base(battleItemType, playerMotor, Count) {
		_playerAnimation = playerAnimation;
		action = _action;
		animationCurve = _animationCurve;
		shell = _shell;
		
		prepareFire = false;		
	}
	virtual protected bool canApply() {
		return true;
	}
	virtual protected void findTarget() {}
	public override void applyEffect() {
		// A throw starts only when the player is idle, has items, is not already throwing or
		// playing this throw animation, and uses the Highlander model.
		if ((pMotor.PlayerController.State == PlayerState.Idle) && (CurrentCount > 0) && (!prepareFire) && (!_playerAnimation.isPlayingAnimation(animationName,1)) &&
			(pMotor.ModelView == Models.Highlander)) {
			
			if (_playerAnimation == null){
				_playerAnimation = ScreenManager.Get.runModeScreen.playerGO.GetComponent<PlayerAnimation>();
				pMotor = ScreenManager.Get.runModeScreen.playerGO.GetComponent<PlayerMotor>();
			}
			pMotor.GetComponent<AudioPointer>().Play(audioSorceName);
			_playerAnimation.PlayAction(action, string.Empty, 0);
			prepareFire = true;
		}
	}
	

	public override void update(float deltaTime) {
		if (prepareFire && _playerAnimation.animatorController.GetFloat(animationCurve) > 0) {
           
		   // The spawn point is the player's position plus the emitter offset rotated by the
		   // player's rotation, so a (0, 1, 0) emitter on an unrotated player spawns 1 unit above
		   // it.
		   GameObject bomb = UnityEngine.Object.Instantiate(WeaponManager.LoadWeapon(shell, "Distance/Shells"), pMotor.transform.TransformDirection(pMotor.transform.InverseTransformDirection(pMotor.transform.position) + emmiter), Quaternion.identity) as GameObject;
			if (target == null) {
				bomb.GetComponent<BaseShell>().Init(pMotor.transform.TransformDirection(pMotor.transform.InverseTransformDirection(pMotor.transform.position) + dummyTarget), new Vector3(0, 1f, 0));
			} else
			bomb.GetComponent<BaseShell>().Init(target, new Vector3(0, 1f, 0));
			
			ScreenManager.Get.runModeScreen.SetBattleItemData((int)Type, --CurrentCount);
			
			prepareFire = false;
		}
	}
}
