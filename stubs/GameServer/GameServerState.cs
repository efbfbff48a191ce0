// Stand-in part of the game server: its small state (players, their saved profile, house floors and cards, PvP rating, battles and backups, sessions), and the readable JSON file it is kept in across starts.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Amf;

public sealed class GameServerPlayer
{
	public int uid;
	public string udid = string.Empty;
	public string name = string.Empty;
	public int avatarId;
	public int level = 1;
	public int flags;
	public int lastRequestId;
	[JsonIgnore] public Amf3Array profile;
	public Amf3Array device;
	[JsonIgnore] public List<Amf3Array> events = new List<Amf3Array>();
	[JsonIgnore] public List<Amf3Array> payments = new List<Amf3Array>();
	[JsonIgnore] public List<Amf3Array> levelStats = new List<Amf3Array>();
	public List<Amf3Array> tickets = new List<Amf3Array>();
	public Dictionary<int, int> floors = new Dictionary<int, int>();
	public Dictionary<int, int> cards = new Dictionary<int, int>();
	public HashSet<int> unlockedCards = new HashSet<int>();
	public List<int> gears = new List<int>();
	public int honor;
	public int honorWeek;
	public int scores;
	public int scoresWeek;
	public double shieldEnd;
	public double lastCollect;
	public int moneyStolen;
	public int opponentUid;
	public List<GameServerBattle> battleLog = new List<GameServerBattle>();
	public List<GameServerBackup> backups = new List<GameServerBackup>();
}

public sealed class GameServerBattle
{
	public int battleId;
	public int attackerUid;
	public int defenderUid;
	public int floorId;
	public double startTs;
	public bool finished;
	public int result;
	public int money;
	public int rewardHonor;
	public int rewardScore;
}

public sealed class GameServerBackup
{
	public int backupId;
	public double ctime;
	public string meta = string.Empty;
	public byte[] data;
}

internal sealed class GameServerSession
{
	public string sid;
	public string key;
	public string clientKey;
	public int uid;
	public List<Amf3Array> frames = new List<Amf3Array>();
	public System.Threading.SemaphoreSlim signal = new System.Threading.SemaphoreSlim(0);
}

// What the state file holds: the answers a user may set (ban, oldest client, bank version, content-group overrides, the clock) and the players; the logs the server only collects are left out.
public sealed class GameServerSaved
{
	public List<int> bannedUids = new List<int>();
	public List<string> bannedUdids = new List<string>();
	public int minVercode;
	public int bankVersion = 1;
	public double contentGroupOverrideTime = -1;
	public List<Amf3Array> contentGroupOverrides = new List<Amf3Array>();
	public double clockShift;
	public int nextUid;
	public int nextBattleId;
	public int nextBackupId;
	public List<GameServerPlayer> players = new List<GameServerPlayer>();
}

// An AMF3 array as JSON: its dense part as a JSON array when it has nothing else, else its associative part as an object.
internal sealed class Amf3JsonConverter : JsonConverter<Amf3Array>
{
	public override Amf3Array Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
			return GameServerDeploy.ToAmf(doc.RootElement) as Amf3Array;
	}

	public override void Write(Utf8JsonWriter writer, Amf3Array value, JsonSerializerOptions options)
	{
		if (value.AssociativeArray.Count == 0 && value.DenseArray.Count != 0)
		{
			JsonSerializer.Serialize(writer, value.DenseArray, options);
			return;
		}
		writer.WriteStartObject();
		foreach (KeyValuePair<string, object> pair in value.AssociativeArray)
		{
			writer.WritePropertyName(pair.Key);
			JsonSerializer.Serialize(writer, pair.Value, options);
		}
		writer.WriteEndObject();
	}
}
