/*
 * Keeps running leaderboard totals in storage and sends them out through the integrations manager
 * from a lazily created singleton. The constructor registers the score and meters board
 * definitions and subscribes to AUTH events. A successful auth from the integration whose type
 * name is GooglePlayGameServices triggers ForceSendLeaderboards. Process adds a run's value to the
 * stored total, and ProcessScoreLeaderboard saves that total and sends it with the board's Google
 * id.
 */
using UnityEngine;
using System.Collections.Generic;
using evbenia.integrations;
using Amf;
using evbenia.network;
using player;
using BoInterface;

/**
 * class PlayerLeaderboards
 * @namespace player
 */
namespace player {
	/**
	 * Manage player leaderboards
	 * @class PlayerLeaderboards
	 */
	public sealed class PlayerLeaderboards {
		private HashSet<Leaderboard> _listLeaderboard;
		
		/// <summary>
		/// The set holds Leaderboard instances by reference. Lookups go through
		/// GetLeaderBoardByType, which scans by type.
		/// </summary>
		private PlayerLeaderboards() {
			HashSet<Leaderboard> list		= new HashSet<Leaderboard>();
			list.Add(new Leaderboard(Leaderboard.TYPE.SCORE, "LEADERBOARD_ID_SCORE", string.Empty));
			list.Add(new Leaderboard(Leaderboard.TYPE.METERS, "LEADERBOARD_ID_METERS", string.Empty));
			_listLeaderboard                 = list;
			
			IntegrationsManager.Get.AddListener(IntegrationEventType.AUTH, IntegrationCallback);
		}
		
		/**
		 * PlayerLeaderboards instance
		 * @var PlayerLeaderboards
		 */
		private static PlayerLeaderboards _instance                     = null;
		/**
		 * Manage player leaderboards
		 * static
		 * @var PlayerLeaderboards
		 */
		public static PlayerLeaderboards Get
		{
			get
			{
				if(_instance == null)
				{
					_instance = new PlayerLeaderboards();
				}
				
				return _instance;
			}
		}
		
		/// <summary>
		/// Resends every stored type's total as it stands, adding nothing to it.
		/// </summary>
		public void ForceSendLeaderboards()
		{
			UserLeaderboardsStorage collection = UserLeaderboardsStorage.Get;
			for(int i = 0; i < collection.Size(); i++)
			{
				ProcessScoreLeaderboard((Leaderboard.TYPE)collection.ObjectAt(i).type, 0);
			}
		}
		
		/**
		 * Process leaderboards
		 * @param type Leaderboard.TYPE
		 * @param score Int - if 0 the current level value is used
		 * @return void
		 */
		public void Process(Leaderboard.TYPE type, int score = 0) {
			switch (type) {

				case Leaderboard.TYPE.SCORE:
					// A score of 0 means the current level value is used, so an explicit zero
					// cannot be submitted.
					if(score == 0)
					{
						ProcessScoreLeaderboard(type, PlayerLevelInfo.Get.currentScore);
					}
					else
					{
						ProcessScoreLeaderboard(type, score);
					}
					break;
				case Leaderboard.TYPE.METERS:
					if(score == 0)
					{
						ProcessScoreLeaderboard(type, (int)PlayerLevelInfo.Get.CurrentMeters);
					}
					else
					{
						ProcessScoreLeaderboard(type, score);
					}
					break;
			}
		}

		/// <summary>
		/// Returns null for a type with no definition, such as NONE.
		/// </summary>
		private Leaderboard GetLeaderBoardByType(Leaderboard.TYPE type) {
			foreach (Leaderboard l in _listLeaderboard) {
				if (l.type == type) {
					return l;
				}
			}
			return null;
		}

		private void ProcessScoreLeaderboard(Leaderboard.TYPE type, int score) {
			Debug.Log("Processing leaderboard " + type.ToString() + "; score: " + score.ToString());
			
			UserLeaderboardData userBoard = UserLeaderboardsStorage.Get.GetLeaderboardByType(type);
			// Totals accumulate. For example, stored 500 plus 120 saves and sends 620, while
			// ForceSendLeaderboards adds 0 and resends 500.
			userBoard.score += score;
			UserLeaderboardsStorage.Get.SaveObject(userBoard);

			Leaderboard board = GetLeaderBoardByType(type);
			// The total is saved even when no definition exists; only the send is skipped.
			if (board == null) {
				return;
			}

			// The shared event object is overwritten with the total and board id before every
			// send.
			IntegrationEventLeaderboard.Get.score = System.Convert.ToInt64(userBoard.score);
			IntegrationEventLeaderboard.Get.leaderboardId = board.googleId;

			// This log line prints the added amount, not the total that is sent.
			Debug.Log("Sending leaderboard " + type.ToString() + "; score: " + score.ToString());
			IntegrationsManager.Get.SendEvent(IntegrationEventLeaderboard.Get);
		}
		
		private void IntegrationCallback(IIntegration integration, IntegrationEvent evnt)
		{
			// Matches on the runtime type name string of the integration and needs a successful
			// event.
			if(integration.GetType().ToString() == "GooglePlayGameServices" && evnt.isOk)
			{
				switch(evnt.typeEvent)
				{
					case IntegrationEventType.AUTH:
						ForceSendLeaderboards();
						break;
				}
			}
		}
	}
}
