/*
 * Applies a skill change from a ticket. The skill id and a value with its op are read, and the
 * value is parsed as a 64-bit integer. PlayerSkills then either sets it ("=") or adds it, negated
 * for "-". SKILLS_CHANGED fires only after an add.
 */
using System;
using player;
using evbenia;
using evbenia.network;
public sealed class TicketSkill : TicketBase {
	
    #region private variables
	private Amf.Amf3Array _skillData;
	private Amf.Amf3Array _valueData;
	
	#endregion
	
    #region public methods
    
	public TicketSkill(Amf.Amf3Array data) : base(data) {
	}
	
	public override void Run() {
		_skillData = AmfNetworkResponse.getValue<Amf.Amf3Array>(_data, "skill_id", null);
		_valueData = AmfNetworkResponse.getValue<Amf.Amf3Array>(_data, "value", null);
		
		if (_skillData == null || _valueData == null) 
			return;
		
		var skillId = AmfNetworkResponse.getValue<string>(_skillData, "value", string.Empty);
		var val = AmfNetworkResponse.getValue<string>(_valueData, "value", string.Empty);
		var op = AmfNetworkResponse.getValue<string>(_valueData, "op", string.Empty);
		
		// Only the value and op are checked; the skill id goes to PlayerSkills as read, even if
		// empty.
		if (String.IsNullOrEmpty(val) || String.IsNullOrEmpty(op)) {
			return;
		}
		
		long res = Convert.ToInt64(val);
		if (op == "=") {
			PlayerSkills.Get.SetSkill(skillId, res);
			return;
		} else if (op == "-") {
			res = -res;
		}
		
		PlayerSkills.Get.AddSkill(skillId, res);
		EventManager.Get.FireEvent(EngineEvent.SKILLS_CHANGED);
	}
    #endregion

    #region private methods
    #endregion
}
