/*
 * Routes server replies to subscribers by command name. It keeps a list of (name, INetworkEvent)
 * pairs with no duplicate pair. One callback may subscribe under several names, and one name may
 * have several callbacks. ProcessCmdOk and ProcessCmdError call every callback registered under
 * the name, in registration order.
 */
using System.Collections.Generic;

namespace evbenia.network
{
	/**
	 * The class responsible for storing and handling callback when the response to the request
	 * Reference to the interface for the implementation when the response of the command
	 */
	public sealed class LgAmfNetworkCmdReceiver
	{
		private List<Pair<string, INetworkEvent>> _networkEventDelegates = new List< Pair<string, INetworkEvent> >();
		
		public LgAmfNetworkCmdReceiver() 
		{
			
		}

		/**
			Register a pair (cmdName, interface) to trigger a response to a request
		 */
		public void AddListener(string cmdName, INetworkEvent callback)
		{
			// Linear scan: an identical pair is already registered, so adding it again does
			// nothing.
			for(int i=0; i< _networkEventDelegates.Count; i++)
			{
				Pair<string, INetworkEvent> it = _networkEventDelegates[i];
				if(it.First == cmdName && it.Second == callback) return;
			}
			_networkEventDelegates.Add( new Pair<string, INetworkEvent>(cmdName, callback) );
		}
		
		/**
			Delete the pair (cmdName, interface) to trigger a response to a request
		 */
		public void RemoveListener(string cmdName, INetworkEvent callback)
		{
			for(int i=0; i< _networkEventDelegates.Count; i++)
			{
				Pair<string, INetworkEvent> it = _networkEventDelegates[i];
				// Only the first matching pair is removed, which is enough because AddListener
				// never stores a duplicate.
				if(it.First == cmdName && it.Second == callback) 
				{
					_networkEventDelegates.Remove( it );
					return;
				}
			}
		}
		
		/**
			Show that the command was successfully
		 */
		public void ProcessCmdOk(string cmdName, Amf.Amf3Array cmdData)
		{
			// Dispatch checks names only. With two callbacks under "ping", both receive the same
			// cmdData.
			for(int i=0; i< _networkEventDelegates.Count; i++)
			{
				if(_networkEventDelegates[i].First == cmdName)
				{
					_networkEventDelegates[i].Second.onCmdOk(cmdName, cmdData);
				}
			}
		}
		
		/**
			Show that the command was Error
		 */
		public void ProcessCmdError(string cmdName, Amf.Amf3Array cmdData)
		{
			for(int i=0; i< _networkEventDelegates.Count; i++)
			{
				if(_networkEventDelegates[i].First == cmdName)
				{
					_networkEventDelegates[i].Second.onCmdError(cmdName, cmdData);
				}
			}
		}
	}
}
