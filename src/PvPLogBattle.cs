/*
 * Turns the server's PvP battle log into text and shows it in an info window. Each battle fills
 * the localized win or loss pattern with the names of both sides, the honor reward and the money,
 * and becomes one line of the text.
 */
using System.Collections.Generic;
using System.Text;
using Amf;
using evbenia.network;

/// <summary>
/// The log of PvP battles against the player's house, shown in an info window.
/// </summary>
public class PvPLogBattle
{
	private const string WON_CODE = "#pvp_log_won#";
	private const string LOST_CODE = "#pvp_log_lost#";

	private static PvPLogBattle _instance;

	public static PvPLogBattle Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PvPLogBattle();
			}
			return _instance;
		}
	}

	public void ShowLogPvpWindow(Amf3Array data)
	{
		StringBuilder text = new StringBuilder();

		// A missing data array, a missing "log" key or a log that is not an array all leave log
		// null. The loop then adds nothing, and the window still opens with empty text.
		Amf3Array log = data != null && data.AssociativeArray.ContainsKey("log") ? data.AssociativeArray["log"] as Amf3Array : null;

		for (int i = 0; log != null && i < log.DenseArray.Count; i++)
		{
			Amf3Array battle = log.DenseArray[i] as Amf3Array;

			// Entries that are not arrays are skipped.
			if (battle == null)
			{
				continue;
			}

			// 1 is the attacker's win.
			string pattern = TextPatternStorage.Get.GetPattern(AmfNetworkResponse.getValue(battle, "result", 0) == 1 ? WON_CODE : LOST_CODE);
			List<Pair<string, string>> tokens = new List<Pair<string, string>>();
			tokens.Add(new Pair<string, string>("%attacker%", AmfNetworkResponse.getValue(battle, "attacker_name", string.Empty)));
			tokens.Add(new Pair<string, string>("%defender%", AmfNetworkResponse.getValue(battle, "defender_name", string.Empty)));
			// Missing fields fall back to an empty name or 0, so the pattern's tokens are always
			// replaced.
			tokens.Add(new Pair<string, string>("%honor%", AmfNetworkResponse.getValue(battle, "reward_honor", 0).ToString()));
			tokens.Add(new Pair<string, string>("%money%", AmfNetworkResponse.getValue(battle, "money", 0).ToString()));
			text.Append(LocalizationStorage.tokenText(pattern, tokens)).Append('\n');
		}

		// Every line, including the last, ends with a newline.
		InfoWindow.Show(LocalizationStorage.text("pvp_log.title"), text.ToString());
	}
}
