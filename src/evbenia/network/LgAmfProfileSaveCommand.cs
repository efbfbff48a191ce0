/*
 * Offline command "offline_profile_save" that carries dumpTables under the "profile" key.
 */
namespace evbenia.network
{
	public sealed class LgAmfProfileSaveCommand : LgAmfOfflineNetworkCmd
	{
		public LgAmfProfileSaveCommand(Amf.Amf3Array dumpTables) : base("offline_profile_save")
		{
			field("profile", dumpTables);
		}
	}
}
