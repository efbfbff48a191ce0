namespace evbenia
{
	/// <summary>
	/// Platform ids sent as "pf" and kept in GameInfo.platformId.
	/// </summary>
	public static class PLATFOM_TYPE
	{
		public const string ANDROID = "android";
		public const string STEAM = "steam";
	}
}
