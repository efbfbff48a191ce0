using System.Collections.Generic;
using UnityEngine;

namespace evbenia.network
{
	/// <summary>
	/// Table-driven state machine. rule records fromState, event and toState. evnt looks up the
	/// current state's table, falls back to EVENT_ANY when the exact event has no rule, and ignores
	/// unknown states and events. stateChanged runs after every taken transition and receives the
	/// event that was actually passed in.
	/// </summary>
	public abstract class StateMachine
	{
		
		public enum EVENT_TYPE : int
		{
			EVENT_ANY = 0,				// Default event on pass
			EVENT_USER = 1,				// Use evnt(EVENT_USER) to artificial update state machine
		}
	   
	   	// ~~~ PUBLIC METHODS ~~~
	   
		// Virtual function called when corrent state changed
	   	public abstract void stateChanged(int prevState, int stateChanged, int evnt);
		protected int _state;
		
		private Dictionary< int, Dictionary<int, int> > _rules = new Dictionary< int, Dictionary<int, int> >();	// fromState -> evnt -> toState
		public StateMachine(int initialState = 0)
		{
			_state = initialState;
		}
		
		protected void rule(int state, int evnt, int toState)	// if <state> obtains <evnt> it turns to <toState>
		{
			if(!_rules.ContainsKey(state))
				_rules.Add(state, new Dictionary<int, int>());
			// A second rule for the same state and event replaces the first.
			_rules[state][evnt] = toState;
		}
		
		public void evnt(int evnt)
		{
			// A state with no rules accepts no events, so it acts as a terminal state.
			if(!_rules.ContainsKey(_state))				// unknown state (terminating)
				return;
			
			int queryEvent = evnt;
			if(!_rules[_state].ContainsKey(evnt))
			{
				if(!_rules[_state].ContainsKey((int)EVENT_TYPE.EVENT_ANY))
					return;									// unknown event (forbidden mode)
	
				// Fallback example: in state 1 with only rule(1, EVENT_ANY, 2), evnt(5) moves to 2
				// and calls stateChanged(1, 2, 5).
				queryEvent = (int)EVENT_TYPE.EVENT_ANY;
			}

			int prevState = _state;
			_state = _rules[_state][queryEvent];
			// This is called even when the rule leads back to the same state.
			stateChanged(prevState, _state, evnt);		
		}
		
		public int state
		{
			get {return _state;}
		}
	}
}
