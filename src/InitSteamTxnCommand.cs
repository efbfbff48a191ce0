/*
 * Offline network command named steamTxnInit that carries the in-app id in its inapp field.
 */
using evbenia.network;
using evbenia;

public sealed class InitSteamTxnCommand : LgAmfOfflineNetworkCmd
{
	public InitSteamTxnCommand( string innapId ) : base("steamTxnInit")
	{
		field("inapp", innapId );
	}
}
