/*
 * Holds one leaderboard definition: its kind and its Google and Apple board identifiers. Either
 * identifier is an empty string when not given.
 */
using UnityEngine;
using evbenia.integrations;

namespace player {
	public sealed class Leaderboard {
		public enum TYPE {
			NONE = 0,
			SCORE = 1,
			METERS = 2,
		}
		public TYPE type;

		public string googleId= string.Empty;
		public string appleId = string.Empty;

		public Leaderboard(TYPE type, string googleId = "", string appleId = "") {
			this.type = type;
			this.googleId = googleId;
			this.appleId = appleId;
		}
	}
}
