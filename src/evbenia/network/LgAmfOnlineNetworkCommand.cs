/*
 * Persistable command kept in LgAmfNetworkStorage. Its AMF payload is stored as a base64 string
 * through dataCommand, and requestId and sendTime sit beside it. run assigns the request id, marks
 * the command as new, saves it and notifies LgNetworking, which places it in the storage queue
 * described there.
 */
using System;
using UnityEngine;
using Amf;

namespace evbenia.network
{
	/**
	 * Represents a command object, to key:value description of the command for subsequent execution
	 * Stores the state and type of data for the contained arguments
	 */
	public class LgAmfOnlineNetworkCommand : AbstractWriteableStorageData, ILgNetworkCommand
	{
		public static long STATE_NEW = 0L;
		public static long STATE_SELECTED = 1L;
		/// <summary>
		/// Seconds after sending before storage treats the command as overdue.
		/// </summary>
		public static long CMD_ROTTEN_TIME = 180L;		// Max time that command should be executed
		private int _requestId;
		[DataStorageMetaInfo("", false)]
		public int requestId
		{
			get { return this._requestId; }
			set { this._requestId = value; }
		}

		/// <summary>
		/// Holds the send state: 0 means new, 1 means selected, and any larger value is the send
		/// time.
		/// </summary>
		private double _sendTime;		// 0 = new, >1 = time
		[DataStorageMetaInfo("", false)]
		public double sendTime
		{
			get { return this._sendTime; }
			set { this._sendTime = value; }
		}
		
		private ObjectWriter _cmdData = new ObjectWriter();
		private string _dataCommand = null;
		[DataStorageMetaInfo("", false)]
		public string dataCommand
		{
			// Rebuilds the payload from its base64 AMF form. Any decoding failure is rethrown as
			// an ArgumentException. The cached string is not set here, so the getter re-encodes it
			// from the decoded data.
			set
			{
				System.IO.MemoryStream tMem = null;
				try
				{
					tMem = new System.IO.MemoryStream(Convert.FromBase64String(value));
					Amf3Parser ps = new Amf3Parser(tMem);
					_cmdData = ps.ReadNextObject() as ObjectWriter;
				}
				catch(Exception e)
				{
					throw new ArgumentException(string.Format("Error convert base64 string to amf data! {0}",e.ToString()));
				}
				finally
				{
					if(tMem != null)
					{
						tMem.Close();
						tMem.Dispose();
						tMem = null;
					}
				}
				
				// send again the commands that were selected but not sent
				sendTime = (sendTime == STATE_SELECTED) ? STATE_NEW : sendTime;
			}
			get
			{
				// Encodes once and caches the result, so every payload field, request_id included,
				// must be written before the first read.
				if(string.IsNullOrEmpty(_dataCommand))
				{
					System.IO.MemoryStream tMem = new System.IO.MemoryStream();
					try
					{
						Amf3Writer aw = new Amf3Writer(tMem);
						aw.Write(_cmdData);
						_dataCommand = Convert.ToBase64String(tMem.ToArray());
					}
					catch(Exception e)
					{
						throw new ArgumentException(string.Format("Error convert amf data to base64 string! {0}",e.ToString()));
					}
					finally
					{
						tMem.Close();
						tMem.Dispose();
						tMem = null;
					}	
				}
				
				return _dataCommand;
			}
		}
		
		
		public LgAmfOnlineNetworkCommand()
		{
			
		}
		
		public LgAmfOnlineNetworkCommand(string cmd)
		{
			_cmdData.field("cmd", cmd);
			_cmdData.field("ts", GameInfo.Get.systemTime.ToString());
			_cmdData.field("deploy_version", LgAmfFatClient.Get.deployManager.version);
		}

		public ObjectWriter getCmdData()
		{
			return _cmdData;
		}

		public void run()
		{
			// The request id is written into the payload before saving, so the stored data already
			// carries it.
			_requestId = LgAmfFatClient.Get.nextRequestId();
			_cmdData.field("request_id", _requestId);
			_sendTime = STATE_NEW;
			LgAmfNetworkStorage.Get.SaveObject(this);
			LgNetworking.Get.newCommand();
		}

		public bool canWait()
		{
			return true;
		}

	}
}
