/*
 * Applies a money change from a ticket. The currency type id and the amount with its op ("=", "-",
 * or anything else for adding) are read as strings, converted to int, and passed to PlayerMoney
 * with false as the last argument. Any missing or empty field ends the run with no change.
 */
using System;
using player;
using evbenia;
using evbenia.network;
public sealed class TicketMoney : TicketBase {
	
    #region private variables
	private Amf.Amf3Array _moneyType;
	private Amf.Amf3Array _moneyData;
	#endregion
	
    #region public methods
    public TicketMoney(Amf.Amf3Array data) : base(data) {}
	
	public override void Run() {
		_moneyType = AmfNetworkResponse.getValue<Amf.Amf3Array>(_data, "money_type", null);
		_moneyData = AmfNetworkResponse.getValue<Amf.Amf3Array>(_data, "money", null);
		
		if (_moneyType == null || _moneyData == null) 
			return;
		
		var moneyTypeId = AmfNetworkResponse.getValue<string>(_moneyType, "value", string.Empty);
		var addMoney = AmfNetworkResponse.getValue<string>(_moneyData, "value", string.Empty);
		var typeOp = AmfNetworkResponse.getValue<string>(_moneyData, "op", string.Empty);
		
		if (String.IsNullOrEmpty(moneyTypeId) || String.IsNullOrEmpty(addMoney) || String.IsNullOrEmpty(typeOp)) {
			return;
		}
		
		int coinsType = Convert.ToInt32(moneyTypeId);
		int value = Convert.ToInt32(addMoney);
		
		// "=" sets the balance and returns before MONEY_CHANGED is fired, so only the add and
		// subtract paths fire it.
		if (typeOp == "=") {
			PlayerMoney.Get.SetMoneyTyped(coinsType, value, false);	
			return;
		} else if (typeOp == "-") {
			// Example: op "-" with value 50 passes -50 to AddMoneyTyped.
			value = -value;
		}
		
		PlayerMoney.Get.AddMoneyTyped(coinsType, value, false);
		EventManager.Get.FireEvent(EngineEvent.MONEY_CHANGED);
	}
    #endregion

    #region private methods
    #endregion
}
