namespace evbenia.network
{
	/// <summary>
	/// Once entered, keeps the server in touch with the client: a ping command goes out every PING_INTERVAL
	/// seconds, and its answer comes back through the loopback.
	/// </summary>
	public sealed class PingLoopbackManager
	{
		private const double PING_INTERVAL = 60d;

		private static PingLoopbackManager _instance;

		private bool _started;
		private double _elapsed;

		private PingLoopbackManager()
		{
		}

		public static PingLoopbackManager Get
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PingLoopbackManager();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Called on each devices_update_info answer; the timer is started once.
		/// </summary>
		public void Init()
		{
			_elapsed = 0;
			if (_started)
			{
				return;
			}
			_started = true;
			NetworkClient.addTimeActions(OnTime);
		}

		private void OnTime(double dTime)
		{
			_elapsed += dTime;
			if (_elapsed < PING_INTERVAL)
			{
				return;
			}
			_elapsed = 0;
			new LgAmfPingCommand().run();
		}
	}
}
