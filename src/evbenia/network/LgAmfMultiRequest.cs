/*
 * Wraps commands into one AMF "multicall" request for the session's server URL. Each command's
 * data goes into the dense part of a "request" list, next to the authKey and vercode.
 */
using System.Collections.Generic;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	public sealed class LgAmfMultiRequest : AmfNetworkRequest
	{
		/// <summary>
		/// Commands are added in list order, and each keeps the request_id it was given when it was
		/// run.
		/// </summary>
		public LgAmfMultiRequest(LgAmfSession session, List<ILgNetworkCommand> commands) : base(session.srvUrl)
		{
			ObjectWriter obj = new ObjectWriter();
			obj.field("cmd", "multicall");
			obj.field("key", session.authKey);
			obj.field("vercode" ,GameInfo.Get.vercode);
			ObjectWriter list = new ObjectWriter();
			foreach(ILgNetworkCommand cmd in commands)
			{
				list.push(cmd.getCmdData());
			}
			obj.field("request", list);
			Debug.Log(string.Format("Send multicall cmd url = {0}, type {1}, content type = {2}", getUrl(), type, ctype));
			DebugNetworkInfo.debugInfo(obj, "MULTI CMD");
			setData(obj);
		}

		/// <summary>
		/// Single-command form. The given requestId overwrites request_id in the command's own data
		/// before that data is pushed. For both command types shown, getCmdData returns the same
		/// object on every call, so the second call sees the new id.
		/// </summary>
		public LgAmfMultiRequest(LgAmfSession session, ILgNetworkCommand subCommand, int requestId) : base(session.srvUrl)
		{
			ObjectWriter obj = new ObjectWriter();
			obj.field("cmd", "multicall");
			obj.field("key", session.authKey);
			obj.field("vercode" ,GameInfo.Get.vercode);
			ObjectWriter list = new ObjectWriter();
			subCommand.getCmdData().field("request_id", requestId);
			list.push(subCommand.getCmdData());
			obj.field("request", list);
			Debug.Log(string.Format("Send multicall cmd url = {0}, type {1}, content type = {2}", getUrl(), type, ctype));
			DebugNetworkInfo.debugInfo(obj, "MULTI CMD");
			setData(obj);
		}
	}
}
