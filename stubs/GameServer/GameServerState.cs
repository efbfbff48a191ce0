// Stand-in part of the game server: its small in-memory state (players, their saved profile, house floors and cards, PvP rating, battles and backups, sessions).
using System.Collections.Generic;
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
	public Amf3Array profile;
	public Amf3Array device;
	public List<Amf3Array> events = new List<Amf3Array>();
	public List<Amf3Array> payments = new List<Amf3Array>();
	public List<Amf3Array> levelStats = new List<Amf3Array>();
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
