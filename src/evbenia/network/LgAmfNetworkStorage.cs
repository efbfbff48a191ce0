/*
 * Persistent singleton queue of online commands, stored under "user_network_commands". The
 * sendTime field doubles as a state. STATE_NEW (0) is queued, STATE_SELECTED (1) is picked for the
 * next request, and any larger value is the system time the command was sent. getCommands moves
 * new commands to selected, cmdsSended stamps them or returns them to new, and processCommands
 * removes the ones the server acknowledged. These calls must run in that order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace evbenia.network
{
	[DataStorageMetaInfo("user_network_commands", false)]
	public class LgAmfNetworkStorage : AbstractWriteableStorage<LgAmfOnlineNetworkCommand>
	{
		private LgAmfNetworkStorage()
		{
		}

		private static LgAmfNetworkStorage _instance = null;

		/// <summary>
		/// Lazily created on first access, without locking.
		/// </summary>
		public static LgAmfNetworkStorage Get
		{
			get {
				if(_instance == null)
				{
					_instance = new LgAmfNetworkStorage();
				}
				return _instance;
			}
		}

		public override bool IsInternal()
		{
			return true;
		}

		public void minMaxRequests(ref int minR, ref int maxR)
		{
			// A requestId of 0 counts as not set yet. For ids 5, 3 and 9: the first gives min 5
			// and max 5, then 3 lowers min to 3, then 9 raises max to 9. An empty store yields 0
			// and 0.
			minR =  maxR = 0;
			int reqId = 0;
			foreach(LgAmfOnlineNetworkCommand cmd in objects)
			{
				reqId = cmd.requestId;
				minR = (minR == 0 || reqId < minR) ? reqId : minR;
				maxR = (maxR == 0 || reqId > maxR) ? reqId : maxR;
			}
		}

		public bool hasSended()
		{
			foreach(LgAmfOnlineNetworkCommand cmd in objects)
			{
				if(cmd.sendTime != LgAmfOnlineNetworkCommand.STATE_NEW)
				{
					return true;
				}
			}
			return false;
		}

		public void cmdsSended(bool sended)
		{
			// Each changed command is saved between Writer.Begin and Writer.Commit, so the updates
			// are written as one batch.
			Writer.Begin();
			double nowTime = GameInfo.Get.systemTime;
			foreach(LgAmfOnlineNetworkCommand cmd in objects)
			{
				if(cmd.sendTime == LgAmfOnlineNetworkCommand.STATE_SELECTED)
				{
					// On success, selected commands get the current time. On failure, they go back
					// to STATE_NEW, so the next getCommands picks them up again.
					cmd.sendTime = sended ? nowTime : LgAmfOnlineNetworkCommand.STATE_NEW;
					SaveObject(cmd);
				}
			}
			Writer.Commit();
		}

		/// <summary>
		/// Returns only STATE_NEW commands and marks each as selected, so a second call before
		/// cmdsSended returns nothing new.
		/// </summary>
		public List<ILgNetworkCommand> getCommands()
		{
			List<ILgNetworkCommand> commands = new List< ILgNetworkCommand >();
			Writer.Begin();
			foreach(LgAmfOnlineNetworkCommand cmd in objects)
			{
				if(cmd.sendTime == LgAmfOnlineNetworkCommand.STATE_NEW)
				{
					commands.Add( cmd );
					cmd.sendTime = LgAmfOnlineNetworkCommand.STATE_SELECTED;
					SaveObject(cmd);
				}
			}
			Writer.Commit();
			return commands;
		}

		/// <summary>
		/// rIds is changed in place: acknowledged ids are removed from it. It returns true only
		/// when every id matched a sent command and no remaining sent command is older than
		/// CMD_ROTTEN_TIME.
		/// </summary>
		public bool processCommands(HashSet<int> rIds)
		{
			Debug.Log(string.Format("processCommands: size {0}, rIds {1}", Size(), rIds.Count));
			HashSet< LgAmfOnlineNetworkCommand > toDelete = new HashSet<LgAmfOnlineNetworkCommand>();
			
			foreach(LgAmfOnlineNetworkCommand cmd in objects)
			{
				if(rIds.Contains(cmd.requestId))
				{
					// An acknowledgement for a command still marked new makes the method return
					// before anything is deleted.
					if(cmd.sendTime == LgAmfOnlineNetworkCommand.STATE_NEW)		// not sended - ignore it
					{
						return false;
					}

					rIds.Remove(cmd.requestId);
					toDelete.Add( cmd );
				}
			}

			foreach(LgAmfOnlineNetworkCommand cmd in toDelete)
			{
				RemoveObject(cmd);
			}

			double nowTime = GameInfo.Get.systemTime;
			foreach(LgAmfOnlineNetworkCommand cmd in objects)
			{
				// For example, a command sent at 1000 with the current time 1200: 1000 + 180 <
				// 1200, so the method returns false.
				if(cmd.sendTime > LgAmfOnlineNetworkCommand.STATE_SELECTED &&	( cmd.sendTime + LgAmfOnlineNetworkCommand.CMD_ROTTEN_TIME < nowTime ) )
					return false;
			}

			return rIds.Count == 0;
		}
	}
}
