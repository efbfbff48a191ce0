/*
 * Maps a ticket's target_name to a ticket class and hands it only the target_fields sub-array.
 * Null data, a missing name or fields, or an unknown name give null.
 */
using System;
using evbenia.network;
public sealed class TicketFactory {
    #region public methods
    public TicketFactory() {
		
	}
	
	public TicketBase CreateTicket(Amf.Amf3Array data) {
		if (data == null) return null;
		
		var targetName = AmfNetworkResponse.getValue<string>(data, "target_name", string.Empty);
		var targetFields = AmfNetworkResponse.getValue<Amf.Amf3Array>(data, "target_fields", null);
		
		if (String.IsNullOrEmpty(targetName) || targetFields == null) {
			return null;
		}
		
		// Known names are "artifacts", "user_skills" and "user_money"; any other name falls
		// through to null.
		switch (targetName) {
		case "artifacts" :
			return new TicketArtikul(targetFields);
		case "user_skills" :
			return new TicketSkill(targetFields);
		case "user_money" :
			return new TicketMoney(targetFields);
		}
		
		return null;
	}
    #endregion
}
