/*
 * Applies a server-sent change to the count of one item. Run pulls the item id and change
 * sub-arrays from the ticket data and resolves the item through ArtikulsStorage.
 * ProcessArtikulData then turns the op and value into a delta for PlayerInventory and fires
 * ARTIFACTS_CHANGED with the item id. Missing fields, empty strings or an unknown item end the run
 * with no change.
 */
using System;
using player;
using evbenia;
using evbenia.network;

public sealed class TicketArtikul : TicketBase {
	

    #region private variables
	private Amf.Amf3Array _artikulData;
	private Amf.Amf3Array _changeData;
	#endregion
	
	
    #region public methods
    public TicketArtikul(Amf.Amf3Array data) : base(data) {
	}
	
	public override void Run() {
		_artikulData = AmfNetworkResponse.getValue<Amf.Amf3Array>(_data, "artikul_id", null);
		_changeData = AmfNetworkResponse.getValue<Amf.Amf3Array>(_data, "cnt", null);
		
		if (_artikulData == null || _changeData == null) 
			return;
		
		var artikulData = GetArtiulData();
		if (artikulData == null) return;
		
		ProcessArtikulData(artikulData);
	}
    #endregion

	
    #region private methods
	private ArtikulData GetArtiulData() {
		var artikulId = AmfNetworkResponse.getValue<string>(_artikulData, "value", string.Empty);
		if (String.IsNullOrEmpty(artikulId)) 
			return null;
		
		// Convert.ToInt32 throws FormatException for a non-numeric id.
		var nArtikulId = Convert.ToInt32(artikulId);
		return ArtikulsStorage.Get.artikul(nArtikulId);
	}
	
	private void ProcessArtikulData(ArtikulData artikulData) {
		var op = AmfNetworkResponse.getValue<string>(_changeData, "op", string.Empty);
		var val = AmfNetworkResponse.getValue<string>(_changeData, "value", string.Empty);
		if (String.IsNullOrEmpty(op) || String.IsNullOrEmpty(val)) return;
		var amount = Convert.ToInt32(val);
		
		// Any op other than "+" gives a negative delta, so "-" subtracts.
		var result = (op == "+") ? amount : -amount;
		
		// For "=" the delta is the target minus the current count: with 5 held and value 3, result
		// is -5 + 3 = -2.
		if (op == "=")
			result = -PlayerInventory.Get.ItemCount(artikulData.id) + amount;
		
		PlayerInventory.Get.AddArtikul(artikulData.id, result);
		
		var eventData = new EventData(artikulData.id);
		EventManager.Get.FireEvent(EngineEvent.ARTIFACTS_CHANGED, eventData);
	}
	#endregion
}
