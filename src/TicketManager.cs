/*
 * Keeps ticket records that change the player's items, skills or money, and decides when to apply
 * them. Tickets in a "ticket_list" command that arrive while state is false are saved through
 * storage writer 0. Once state becomes true, stored tickets are replayed and cleared, and later
 * lists run at once through TicketFactory. Init must be called before the command is received.
 */
using evbenia;
using evbenia.network;
using UnityEngine;

[DataStorageMetaInfo("tickets", false)]
public sealed class TicketManager : AbstractWriteableStorage<TicketData>, INetworkEvent {
	
    #region private variables
	private static TicketManager _instance;
	#endregion
	
    #region public methods
    public enum INDEX {
		ID
	}
	
	private TicketManager() {
		AddIndex(new TicketDataIDIndex());
		
		// Assigning false runs nothing; only setting true triggers ProcessStoreTicket.
		state = false;
	}
	
	public static TicketManager Get {
		get {
			if (_instance == null) 
				_instance = new TicketManager();
			
			return _instance;
		}
	}
	
	public override bool IsInternal() {
		return true;
	}
	
	private bool _state = false;
	public bool state { 
		get { return _state; }
		set {
			_state = value;
			if (_state) ProcessStoreTicket();
		}
	}
	
	private TicketFactory _factory = new TicketFactory();
	
	public void Init() {
		DRNetworkClient.Get.cmdReceiver.AddListener("ticket_list", this);
	}
	
    public void onCmdOk(string cmdName, Amf.Amf3Array cmdData) {
		if (!cmdName.Equals("ticket_list")) {
			return;
		}
		
		var listData = AmfNetworkResponse.getValue<Amf.Amf3Array>(cmdData, "list", null);
		if (listData == null) {
			Debug.LogWarning("Field 'list' on ticket list not found");
			return;
		}
		
		if (!state) {
			var writer = StorageManager.Get.StorageWriters[0];
			// Begin and Commit wrap the saves so the whole list is written as one batch.
			writer.Begin();
			foreach (var it in listData.AssociativeArray) {
				TicketData data = MakeNewObject();
				data.amfTicketData = it.Value as Amf.Amf3Array;
				SaveObject(data);
			}
			writer.Commit();
		} else { 
			foreach (var it in listData.AssociativeArray) {
				var ticket = _factory.CreateTicket(it.Value as Amf.Amf3Array);
				if (ticket != null) ticket.Run();
			}
			
			// Also replays anything stored before state became true.
			ProcessStoreTicket();
		}
	}
	
	public void onCmdError(string cmdName, Amf.Amf3Array cmdData) {
		
	}
	

    #endregion

    #region private methods
    private void ProcessStoreTicket() {
		var size = this.Size();
		for (var i = 0; i < size; i++) {
			var amfTicket = this.ObjectAt(i).amfTicketData;
			// Each stored ticket is guarded, so one that throws is logged and the rest still run.
			try {
				var ticket = _factory.CreateTicket(amfTicket);
				if (ticket != null) ticket.Run();
			} catch (System.Exception e) {
				Debug.LogException(e);
			}
		}
		
		// Clearing after the loop keeps replayed tickets from running again on the next call.
		Clear(true);
	}
    #endregion
}
