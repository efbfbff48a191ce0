/*
 * Base for network commands stamped with an increasing sequence number, which is sent as the F_SEQ
 * field and exposed with the command name.
 */
using UnityEngine;
using Amf;
using evbenia;
using evbenia.network;

public class LgAmfOfflineNetworkCancellableCmd : LgAmfOfflineNetworkCmd
{
    /// <summary>
    /// The counter is shared across all instances: the first command gets 1, the next 2.
    /// </summary>
    static int _cmdSequenceTotalNum = 0;
    int _cmdSequenceNum;
    string _cmdName;
    public LgAmfOfflineNetworkCancellableCmd( string cmd ) : base(cmd) {
        _cmdName = cmd;
        ++_cmdSequenceTotalNum;
        _cmdSequenceNum = _cmdSequenceTotalNum;
        field(LgAmfFatClient.F_SEQ, _cmdSequenceNum);
	}

    public int CmdSequenceNum {
        get { return _cmdSequenceNum; }
    }

    public string CmdName {
        get { return _cmdName; }
    }
}
