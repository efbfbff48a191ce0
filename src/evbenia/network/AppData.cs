/*
 * Holds the endpoint URLs, the app secret and the deploy paths for one build of the app, so that
 * released and demo builds can share the same code and differ only in these values. Every field
 * starts as an empty string, never null, so the signed requests can read any field before it is
 * set.
 */
namespace evbenia.network
{
	public sealed class AppData
	{
		// App data - for different versions (released, demo) - one app
		public string authUrl = string.Empty;	// Url for authorization
		public string fbSignUrl = string.Empty;	// Url for facebook login
		public string backupUrl = string.Empty;	// Url for backup resources
		public string crashReportUrl = string.Empty;	// Crash reporter
		public string appSecret = string.Empty;
		/// <summary>
		/// Deploy path inside the app package, for builds that ship a default city.
		/// </summary>
		public string gameDeployPathInApp = string.Empty;	// via local (for app that have default city in from box).
		public string gameDeployPathExt = string.Empty;	// Url for deploy path
		// Used when session not available
		public string checkDeployUrl = string.Empty;
		
		public AppData()
		{
		}

		/// <summary>
		/// The arguments come in a different order from the fields: checkDeployUrl is first. Match
		/// call sites to this parameter list, not to the field layout.
		/// </summary>
		public AppData(	string checkDeployUrl,
						string authUrl,
						string fbSignUrl,
						string backupUrl,
						string crashReportUrl,
						string appSecret,
						string gameDeployPathInApp,
						string gameDeployPathExt
					)
		{
			this.checkDeployUrl = checkDeployUrl;
			this.authUrl = authUrl;
			this.fbSignUrl = fbSignUrl;
			this.backupUrl = backupUrl;
			this.appSecret = appSecret;
			this.crashReportUrl = crashReportUrl;
			this.gameDeployPathInApp = gameDeployPathInApp;
			this.gameDeployPathExt = gameDeployPathExt;
		}
	};
}
