/*
 * Queues story dialogs triggered by quest start, quest finish and level-up events, and shows them
 * when CheckDialogsToShow is called. A singleton created by Init or Get registers the listeners in
 * its constructor. Each event is mapped to a trigger name, and fillDelayedStack adds the first
 * matching dialog id to _delayedDialogs. Showing the queue clears it, and UNLOCK_LEVELUP_GUI fires
 * only when nothing was queued and PlayerLevelup.Get.isReceived is false.
 */
using UnityEngine;
using System.Collections.Generic;
using player;
using evbenia;

namespace player {
	public sealed class PlayerDialogs{
	
		public List<int> _delayedDialogs;
		
		private PlayerDialogs() {
			_delayedDialogs = new List<int>();		
			EventManager.Get.AddListener(EngineEvent.NEWQUEST_CLOSE_DIALOG, OnEvent);
			EventManager.Get.AddListener(EngineEvent.NEWQUEST_START_DIALOG, OnEvent);
			EventManager.Get.AddListener(EngineEvent.NEWQUEST_LEVEL_DIALOG, OnEvent);
		}

		private static PlayerDialogs _instance = null;
		public static PlayerDialogs Get {
			get {			
				if( _instance == null ) 
					_instance = new PlayerDialogs();
				return _instance;
			}
		}

		public static void Init()
		{
			if( _instance == null ) 
				_instance = new PlayerDialogs();	
		}

		public static bool isQueued
		{
			get
			{
				// Reads _instance directly, so Init or Get must have run first.
				return _instance._delayedDialogs.Count > 0;	
			}		
		}
		
		public static void CheckDialogsToShow(EngineEvent eventType, EventData eventParams)
		{
			_instance.onCheckDialogs(eventType, eventParams);
		}	
			
		private void OnEvent(EngineEvent eventType, EventData eventParams)
		{
			object param = null;
			if(eventParams != null) param = eventParams.Data;			
			aggregateDialog(getTriggerTypeByEvent(eventType), param);	
		}
		
		private string getTriggerTypeByEvent(EngineEvent type)
		{
			string res = string.Empty;
			switch ( type ) {
				case EngineEvent.NEWQUEST_CLOSE_DIALOG: // ! QUEST_FIN
					res = "QUEST_FIN";
					break;
				case EngineEvent.NEWQUEST_START_DIALOG:
					res = "QUEST_START";
					break;
				case EngineEvent.NEWQUEST_LEVEL_DIALOG:
					res = "LEVEL";
					break;
				default:
					res = "NON";
				    break;
			} 
			
			return res;
		}
		
		private void aggregateDialog( string trigger, object data = null )
		{
			// Unknown events are dropped, and so are quest events without data; LEVEL events pass
			// even when their data is null.
			if ( trigger == "NON" || (data == null && trigger != "LEVEL") ) {
				return;
			}   

			fillDelayedStack(trigger, data);

		}

		private void onCheckDialogs(EngineEvent eventType, EventData eventParams)
		{
			// Dialogs are shown in the order their events arrived.
			for ( int i = 0; i < _delayedDialogs.Count; i++ ) {
				Dialog2D.ShowDialog(_delayedDialogs[i]);
			}
			if ( ! PlayerLevelup.Get.isReceived && _delayedDialogs.Count == 0 ) {
				EventManager.Get.FireEvent(EngineEvent.UNLOCK_LEVELUP_GUI);
				EventManager.Get.CommitSyncEvents();
			}
				
			_delayedDialogs.Clear();
		}
		
		// Здесь формируем стек показа диалогов
		private void fillDelayedStack(string trigger, object data = null)
		{
			List<DialogData> dialogList = null;		
			int i = 0;
			
			dialogList = DialogsStorage.Get.GetDialogsByTrigger(trigger);

			if ( dialogList == null )
			return;
			
			for( i = 0; i < dialogList.Count; ++i )
			{
				// Quest triggers match the dialog's quest_id against the event data, and other
				// triggers match triggerValue; for QUEST_FIN with data 12, the first dialog with
				// quest_id 12 is queued and the search stops.
				if((trigger == "QUEST_START" || trigger == "QUEST_FIN") && (int)data == dialogList[i].quest_id
				  || !(trigger == "QUEST_START" || trigger == "QUEST_FIN") && (int)data == dialogList[i].triggerValue)
				{
					_delayedDialogs.Add(dialogList[i].id);
					break;
				}
			}
		}
	}
}
