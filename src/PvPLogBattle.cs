using System.Text;
using Amf;

/// <summary>
/// The log of PvP battles against the player's house, shown in an info window.
/// </summary>
public class PvPLogBattle
{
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

		Amf3Array log = data != null && data.AssociativeArray.ContainsKey("log") ? data.AssociativeArray["log"] as Amf3Array : null;

		for (int i = 0; log != null && i < log.DenseArray.Count; i++)
		{
			Amf3Array battle = log.DenseArray[i] as Amf3Array;

			if (battle == null)
			{
				continue;
			}

			foreach (var pair in battle.AssociativeArray)
			{
				text.Append(pair.Key).Append(": ").Append(pair.Value).Append("  ");
			}
			text.Append('\n');
		}

		InfoWindow.Show(LocalizationStorage.text("pvp_log.title"), text.ToString());
	}
}
