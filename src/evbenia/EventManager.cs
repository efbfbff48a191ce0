/*
 * Queues engine events and dispatches them to listeners once per update. FireEvent only records
 * the event type and any data. update uses Unity's frame delta, so it should run each frame: it
 * first fires due timer events directly, then CommitSyncEvents delivers the queue if anything is
 * pending. Events carrying data are delivered once per FireEvent, while repeats without data
 * collapse into one delivery.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace evbenia {
    public class EventData {
        public object Data { get; set; }
        
        public EventData(object data = null){
            Data = data;
        }
    }
	
	public sealed class EventManager {
		#region Singleton
        private static EventManager _instance = null;
		
		public static EventManager Get{
			get {
				if (_instance == null) _instance = new EventManager();
				return _instance;
			}
        }
		
		private EventManager(){
			// Registers TIMER_UPDATE to fire about once a second.
			AddTimerEvent(1,EngineEvent.TIMER_UPDATE);
		}
		#endregion
		
		// Flag for syncrobus call events...
		private bool flagSyncCommit;
		
		/// <summary>
		/// Listeners per event type; AddListener ignores duplicates.
		/// </summary>
		private Dictionary<EngineEvent, List<Action<EngineEvent, EventData>>> _listeners = new Dictionary<EngineEvent, List<Action<EngineEvent, EventData>>>();
		
		private List<EngineEvent> _listFireEvents = new List<EngineEvent>();
		private List<EngineEvent> _listFireEventsClone = new List<EngineEvent>();
		
		/// <summary>
		/// Pending data per event type, used oldest first.
		/// </summary>
		private Dictionary<EngineEvent, List<EventData>> _listEventsParams = new Dictionary<EngineEvent, List<EventData>>();
		
		private void copyDictonary(IDictionary source, IDictionary destination) {
			foreach (var item in source.Keys) {
				// Add throws if a key is already in the destination.
				destination.Add(item, source[item]);
			}
		}
		
        /// <summary>
        /// Timer event types keyed by their interval in seconds, with elapsed time accumulated per
        /// interval.
        /// </summary>
        Dictionary<float, List<EngineEvent>> timerEvents = new Dictionary<float, List<EngineEvent>>();
        Dictionary<float, float> timerInterval = new Dictionary<float, float>();
        
		public void AddListener(EngineEvent eventType, Action<EngineEvent, EventData> listener) {
			if (!_listeners.ContainsKey(eventType)){
				_listeners[eventType] = new List<Action<EngineEvent, EventData>>();	
			}
			
			List<Action<EngineEvent, EventData>> listListeners = _listeners[eventType];
			if (!listListeners.Contains(listener)) {
				listListeners.Add(listener);
			}
		}
		
		public void RemoveListener(EngineEvent eventType, Action<EngineEvent, EventData> listener) {
			if (!_listeners.ContainsKey(eventType) || _listeners[eventType].Count == 0){
				return;
			}
			
			_listeners[eventType].Remove(listener);
		}
		
		public bool HasListener(EngineEvent eventType, Action<EngineEvent, EventData> listener) {
			return _listeners.ContainsKey(eventType) && _listeners[eventType].IndexOf(listener) != -1;
		}
		
		public void AddTimerEvent(float timeSec, EngineEvent eventType) {
            if (!timerEvents.ContainsKey(timeSec)) {
                timerEvents[timeSec] = new List<EngineEvent>();
                // A new interval starts with no accumulated time.
                timerInterval[timeSec] = 0;
            }
			
			List<EngineEvent> listListeners = timerEvents[timeSec];
			
            if (!listListeners.Contains(eventType)) {
                listListeners.Add(eventType);
            }
		}
		
		public void RemoveTimerEvent(float timeSec, EngineEvent eventType) {
            if (!timerEvents.ContainsKey(timeSec)) return;
            timerEvents[timeSec].Remove(eventType);
           
            // An interval and its accumulator are dropped once no event uses it.
            if (timerEvents[timeSec].Count == 0) {
                timerEvents.Remove(timeSec);
                timerInterval.Remove(timeSec);
            }
		}
		
		public void FireEvent(EngineEvent eventType, EventData eventData){
			if (eventData == null) {
				FireEvent(eventType);
				return;
			}
			
			// Events with data are queued every time, even if already pending, so each data item
			// gets its own dispatch.
			_listFireEvents.Add(eventType);
			
			if (!_listEventsParams.ContainsKey(eventType)) {
				_listEventsParams[eventType] = new List<EventData>();
			}
			
			_listEventsParams[eventType].Add(eventData);
		}
		
		public void FireEvent(EngineEvent eventType){
			// Without data, an event that is already pending is not queued twice.
			if (!_listFireEvents.Contains(eventType)){
				_listFireEvents.Add(eventType);				
			}
		}
		
		public void CommitSyncEvents(){
			// Stops re-entry: a listener that calls CommitSyncEvents during dispatch returns at
			// once, leaving new events for a later commit.
			if (flagSyncCommit) return;
			flagSyncCommit = true;	
			
			CommitEventsInternal();
			
			flagSyncCommit = false;
		}
		
		private void CommitEventsInternal(){
			// The queue is moved to a clone first, so events fired by listeners during dispatch go
			// into the emptied queue for the next commit.
			_listFireEventsClone.AddRange(_listFireEvents.ToArray());
			_listFireEvents.Clear();
			
			for (int i = 0; i < _listFireEventsClone.Count; i++) {
				CommitEventsByType(_listFireEventsClone[i]);
			}
			
			_listFireEventsClone.Clear();
			
			// Pending data is wiped only if no new events were queued during dispatch; this also
			// drops data for types that had no listeners.
			if (_listFireEvents.Count == 0) {
				_listEventsParams.Clear();
			}
		}
		
		private void CommitEventsByType(EngineEvent eventType){
			if (!_listeners.ContainsKey(eventType)) return;
			
			List<Action<EngineEvent, EventData>> listListeners =  _listeners[eventType];
			EventData data = null;
			
			// Example: FireEvent(X) followed by FireEvent(X, d) queues X twice; the first dispatch
			// gets d and the second gets null.
			if (_listEventsParams.ContainsKey(eventType) && _listEventsParams[eventType].Count > 0) {
				data = _listEventsParams[eventType][0];
			}
			
			// Looping over a copy lets listeners add or remove listeners during dispatch, and the
			// Contains check skips any removed in the meantime.
			foreach (var listener in listListeners.ToArray()) {
				if (listListeners.Contains(listener)) {
					listener(eventType, data);
				}
			}
			
			if (data != null) {
				_listEventsParams[eventType].RemoveAt(0);
			}
		}
		
		public void update(){
            behCommitTimeEvents();
			if (_listFireEvents.Count > 0){
				CommitSyncEvents();
			}
		}

        private List<EngineEvent> _listTimeEvent;
        private void behCommitTimeEvents() {
            float deltaTime = Time.deltaTime;

            for (int i = 0; i < timerInterval.Keys.Count; i++) {                
                float time = timerInterval.Keys.ElementAt(i);                     
                timerInterval[time] += deltaTime;

                if (timerInterval[time] >= time) {

                    if (timerEvents.ContainsKey(time)) {
                        // The guard avoids dividing by zero; an interval of 0 fires on every
                        // update.
                        if (time > 0) {
                            // Whole elapsed intervals are subtracted and the remainder is carried:
                            // with interval 1 and 2.3 seconds accumulated, 0.3 remains and the
                            // events fire once, not twice.
                            int intPartsCount = (int)(timerInterval[time] / time);
                            timerInterval[time] -= (time * intPartsCount);
                        }

                        _listTimeEvent = timerEvents[time];                        
                        for (int j = 0; j < _listTimeEvent.Count; j++) {                                                        
                            // Timer events skip the queue and reach listeners at once, taking
                            // queued data for their type if there is any.
                            CommitEventsByType(_listTimeEvent[j]);
                        }
                    }

                }
            }
        }
	}
}
