/*
 * Keeps the player's list of battle items. It starts with one health item of count 3 and value 50,
 * merges counts for repeated types, and ticks every item each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleItemsManager : MonoBehaviour {
	public List<BattleItem> battleItems;
	PlayerMotor _playerMotor;
	PlayerAnimation _playerAnimation;
	
	/// <summary>
	/// Any type other than Health or Knife is built as a bomb item; val is used only by the health
	/// item.
	/// </summary>
	public void Add(BattleItemType type, int count, int val) {
		BattleItem battleItem;
		if (type == BattleItemType.Health) {
			battleItem = new HealthItem(type, _playerMotor, count, val,"qwe");
		} else if (type == BattleItemType.Knife) {
            battleItem = new KnifeItem(type, _playerMotor, _playerAnimation, count, Action.KnifeThrow, "Knife", "CrossbowArrow");
		} else {
			battleItem = new BombItem(type, _playerMotor, _playerAnimation, count, Action.BombThrow, "Bomb", "CrossbowArrow");
		}
		
		bool isNewItem = true;
		// If an item of the same type is already held, only its count grows, so 3 held plus 2
		// added gives 5, and the new object is not kept.
		foreach(BattleItem existItem in battleItems) {
			if (existItem.Type == battleItem.Type) {
				existItem.CurrentCount += battleItem.CurrentCount;
				isNewItem = false;
				break;
			}
		}
		if (isNewItem)
            battleItems.Add(battleItem);
		
	}
	public BattleItem Get(BattleItemType type) {
		foreach(BattleItem battleItem in battleItems) {
			if (battleItem.Type == type) {
				return battleItem;
			}
		} 
		return null;
	}
	
	void Start () {	
		battleItems = new List<BattleItem>();
		GameObject playerGO = PlayerMotor.Get;
		_playerMotor = playerGO.GetComponent<PlayerMotor>();
		_playerAnimation = playerGO.GetComponent<PlayerAnimation>();
	
		BattleItem startBattleItem = new HealthItem(BattleItemType.Health, _playerMotor, 3, 50, "qwe");
		battleItems.Add(startBattleItem);
	}
	
	void Update () {
		if (battleItems == null){
			return;
		}
		// Walks backwards so RemoveAt does not shift items that have not been visited yet.
		for (int i = battleItems.Count - 1; i>=0; i--) {
			battleItems[i].update(Time.deltaTime);
			if (battleItems[i].Removing) {
				battleItems.RemoveAt(i);
			}
		}
	}	
}
