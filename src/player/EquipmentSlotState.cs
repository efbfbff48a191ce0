/*
 * Plain data holder for one equipment slot: current and previous item ids, equip permissions and
 * state.
 */
using UnityEngine;
using player;
using evbenia;
using Ntyg;

namespace player {
	public class EquipmentSlotState {
		public int prevEquipId=0;
		public int artikulId=0;
		public int equipmentId=0;
		public bool canEquip=false;
		public bool canUnequip=false;
		public bool equipped=false;
		public int slotId=0;
	}
}
