// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 that answers what the client sends (deploy, auth, enter, multicall through the loopback frames, backups, crash reports) from its own small state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Amf;

public sealed partial class GameServer
{
	public const int STATUS_OK = 0;
	public const int STATUS_NEED_REAUTH = 1005;
	public const int STATUS_USER_BANNED = 1007;
	public const int STATUS_IN_LOGIC_ERROR = 1102;
	public const int STATUS_BAD_DEPLOY = 1122;
	public const int STATUS_VERSION_TOO_OLD = 2016;

	private HttpListener _listener;
	private string _baseUrl;
	private GameServerDeploy _deploy;
	private readonly object _lock = new object();
	private Dictionary<int, GameServerPlayer> _players = new Dictionary<int, GameServerPlayer>();
	private Dictionary<string, GameServerSession> _sessions = new Dictionary<string, GameServerSession>();
	private List<string> _crashReports = new List<string>();
	private Random _random = new Random(1);
	private int _nextUid = 1001;
	private int _nextBattleId = 1;
	private int _nextBackupId = 1;

	public GameServer()
	{
		AddPlayer("Ragnar", 3, 3);
		AddPlayer("Freya", 5, 4);
		AddPlayer("Bjorn", 8, 5);
	}

	// The catalogue the deploy is written from; by default data/catalogue.json of the nearest folder above the program that has one.
	public string CataloguePath { get; set; }

	// The client's shared secret for the request signatures and the salt of the deploy's integrity value; by default read from the game's own classes.
	public string AppSecret { get; set; }
	public string InitSalt { get; set; }

	// Client versions below this are told to update (2016); banned users get 1007.
	public int MinVercode { get; set; }
	public HashSet<int> BannedUids = new HashSet<int>();
	public HashSet<string> BannedUdids = new HashSet<string>();

	// How long the loopback request is held open when there is nothing to send.
	public TimeSpan LoopbackHold = TimeSpan.FromSeconds(20);

	// While set, the deploy files are not found (a broken download).
	public bool DeployFilesMissing;

	public int BankVersion = 1;
	public double ContentGroupOverrideTime = -1;
	public List<Amf3Array> ContentGroupOverrides = new List<Amf3Array>();

	// Seconds the server's clock runs ahead of the real one.
	public double ClockShift;

	// The JSON file the state is kept in: loaded at start when it is there, written after each request; none keeps it in memory only.
	public string StatePath { get; set; }

	private static readonly JsonSerializerOptions StateJson = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Converters = { new Amf3JsonConverter() } };

	public string BaseUrl
	{
		get { return _baseUrl; }
	}

	public List<string> CrashReports
	{
		get { lock (_lock) return new List<string>(_crashReports); }
	}

	// Starts listening on a free port of 127.0.0.1 and returns the base URL, ending with '/'.
	public string Start()
	{
		return Start(0);
	}

	// The same, on the given port when it is free (the game keeps the server's address in its own checks, as a device's is fixed).
	public string Start(int preferredPort)
	{
		lock (_lock)
		{
			LoadState();
			SaveState();
		}
		for (int attempt = 0; ; attempt++)
		{
			int port = preferredPort;
			if (attempt != 0 || port <= 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			string url = string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", port);
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url);
			try
			{
				listener.Start();
			}
			catch (HttpListenerException)
			{
				if (attempt > 10)
					throw;
				continue;
			}
			_listener = listener;
			_baseUrl = url;
			break;
		}
		HttpListener running = _listener;
		Task.Run(() => Listen(running));
		return _baseUrl;
	}

	public void Stop()
	{
		if (_listener == null)
			return;
		HttpListener listener = _listener;
		_listener = null;
		lock (_lock)
		{
			foreach (GameServerSession session in _sessions.Values)
				session.signal.Release();
		}
		try
		{
			listener.Stop();
			listener.Close();
		}
		catch (Exception)
		{
		}
	}

	private void LoadState()
	{
		if (string.IsNullOrEmpty(StatePath) || !File.Exists(StatePath))
			return;
		GameServerSaved saved = JsonSerializer.Deserialize<GameServerSaved>(File.ReadAllText(StatePath), StateJson);
		BannedUids = new HashSet<int>(saved.bannedUids);
		BannedUdids = new HashSet<string>(saved.bannedUdids);
		MinVercode = saved.minVercode;
		BankVersion = saved.bankVersion;
		ContentGroupOverrideTime = saved.contentGroupOverrideTime;
		ContentGroupOverrides = saved.contentGroupOverrides;
		ClockShift = saved.clockShift;
		_players = saved.players.ToDictionary(p => p.uid);
		_nextUid = saved.nextUid;
		_nextBattleId = saved.nextBattleId;
		_nextBackupId = saved.nextBackupId;
	}

	private void SaveState()
	{
		if (string.IsNullOrEmpty(StatePath))
			return;
		GameServerSaved saved = new GameServerSaved();
		saved.bannedUids.AddRange(BannedUids);
		saved.bannedUdids.AddRange(BannedUdids);
		saved.minVercode = MinVercode;
		saved.bankVersion = BankVersion;
		saved.contentGroupOverrideTime = ContentGroupOverrideTime;
		saved.contentGroupOverrides = ContentGroupOverrides;
		saved.clockShift = ClockShift;
		saved.players.AddRange(_players.Values);
		saved.nextUid = _nextUid;
		saved.nextBattleId = _nextBattleId;
		saved.nextBackupId = _nextBackupId;
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(StatePath)));
		File.WriteAllText(StatePath + ".tmp", JsonSerializer.Serialize(saved, StateJson));
		File.Move(StatePath + ".tmp", StatePath, true);
	}

	// A stored player that others can meet in PvP.
	public GameServerPlayer AddPlayer(string name, int level, int floorGrade)
	{
		lock (_lock)
		{
			GameServerPlayer p = new GameServerPlayer();
			p.uid = _nextUid++;
			p.udid = "server-" + p.uid.ToString(CultureInfo.InvariantCulture);
			p.name = name;
			p.level = level;
			for (int floor = 4; floor < 4 + Math.Max(1, floorGrade / 2); floor++)
				p.floors[floor] = floorGrade;
			p.honor = level * 10;
			p.scores = level * 100;
			p.lastCollect = Now();
			_players[p.uid] = p;
			return p;
		}
	}

	public GameServerPlayer GetPlayer(int uid)
	{
		lock (_lock)
		{
			GameServerPlayer p;
			return _players.TryGetValue(uid, out p) ? p : null;
		}
	}

	public GameServerPlayer GetPlayerByUdid(string udid)
	{
		lock (_lock)
			return _players.Values.FirstOrDefault(p => p.udid == udid);
	}

	// A ticket (the server's change to the player's data) that the next ticket_list hands out.
	public void AddTicket(int uid, Amf3Array ticket)
	{
		lock (_lock)
			_players[uid].tickets.Add(ticket);
	}

	private double Now()
	{
		return Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds) + ClockShift;
	}

	private async Task Listen(HttpListener listener)
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			Task handling = Task.Run(() => Handle(context));
		}
	}

	private async Task Handle(HttpListenerContext context)
	{
		try
		{
			byte[] body;
			using (MemoryStream ms = new MemoryStream())
			{
				await context.Request.InputStream.CopyToAsync(ms);
				body = ms.ToArray();
			}
			string path = context.Request.Url.AbsolutePath.TrimStart('/');
			byte[] reply;
			string contentType = "application/x-amf";
			if (path.StartsWith("srv/", StringComparison.Ordinal))
			{
				reply = await Session(path.Substring(4), body);
			}
			else if (path.StartsWith("deploy/", StringComparison.Ordinal))
			{
				reply = DeployFile(path.Substring(7));
				contentType = "application/octet-stream";
			}
			else
			{
				NameValueCollection form = ReadForm(context.Request, body, out byte[] file);
				switch (path)
				{
					case "":
						reply = Encoding.UTF8.GetBytes("ok");
						contentType = "text/plain";
						break;
					case "deploy_check.php":
						reply = DeployCheck(form);
						break;
					case "auth.php":
						reply = Auth(form);
						break;
					case "backup.php":
						reply = Backup(form, file, ref contentType);
						break;
					case "crash_report.php":
						reply = CrashReport(form);
						break;
					case "fb_sign.php":
						reply = Answer(STATUS_IN_LOGIC_ERROR, "social sign-in is not served", null);
						break;
					default:
						reply = null;
						break;
				}
			}
			if (!path.StartsWith("deploy/", StringComparison.Ordinal))
			{
				lock (_lock)
					SaveState();
			}
			if (reply == null)
			{
				context.Response.StatusCode = 404;
			}
			else
			{
				context.Response.ContentType = contentType;
				context.Response.ContentLength64 = reply.Length;
				await context.Response.OutputStream.WriteAsync(reply, 0, reply.Length);
			}
			context.Response.Close();
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("GameServer: " + e);
			try
			{
				context.Response.StatusCode = 500;
				context.Response.Close();
			}
			catch (Exception)
			{
			}
		}
	}

	// The query string and the URL-encoded or multipart body; a multipart file part is returned apart.
	private static NameValueCollection ReadForm(HttpListenerRequest request, byte[] body, out byte[] file)
	{
		file = null;
		NameValueCollection form = HttpUtility.ParseQueryString(request.Url.Query);
		string type = request.ContentType ?? string.Empty;
		if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
		{
			string boundary = type.Substring(type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Trim('"');
			byte[] mark = Encoding.ASCII.GetBytes("--" + boundary);
			int pos = IndexOf(body, mark, 0);
			while (pos >= 0)
			{
				int start = pos + mark.Length;
				if (start + 2 > body.Length || (body[start] == '-' && body[start + 1] == '-'))
					break;
				start += 2;
				int next = IndexOf(body, mark, start);
				if (next < 0)
					break;
				int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
				string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
				int dataStart = headerEnd + 4;
				int dataLength = next - 2 - dataStart;
				string name = HeaderValue(headers, "name");
				if (HeaderValue(headers, "filename") != null)
				{
					file = new byte[dataLength];
					Array.Copy(body, dataStart, file, 0, dataLength);
				}
				else if (name != null)
				{
					form[name] = Encoding.UTF8.GetString(body, dataStart, dataLength);
				}
				pos = next;
			}
		}
		else if (body.Length != 0)
		{
			NameValueCollection posted = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
			foreach (string key in posted.AllKeys)
			{
				if (key != null)
					form[key] = posted[key];
			}
		}
		return form;
	}

	private static string HeaderValue(string headers, string name)
	{
		string mark = name + "=";
		int i = 0;
		while ((i = headers.IndexOf(mark, i, StringComparison.OrdinalIgnoreCase)) >= 0)
		{
			if (i == 0 || headers[i - 1] == ' ' || headers[i - 1] == ';')
			{
				int start = i + mark.Length;
				if (start < headers.Length && headers[start] == '"')
				{
					int end = headers.IndexOf('"', start + 1);
					return headers.Substring(start + 1, end - start - 1);
				}
				int stop = headers.IndexOfAny(new[] { ';', '\r', '\n' }, start);
				return (stop < 0 ? headers.Substring(start) : headers.Substring(start, stop - start)).Trim();
			}
			i += mark.Length;
		}
		return null;
	}

	private static int IndexOf(byte[] data, byte[] pattern, int from)
	{
		for (int i = from; i <= data.Length - pattern.Length; i++)
		{
			int j = 0;
			while (j < pattern.Length && data[i + j] == pattern[j])
				j++;
			if (j == pattern.Length)
				return i;
		}
		return -1;
	}

	private static int IntParam(NameValueCollection form, string name)
	{
		int value;
		return int.TryParse(form[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	// A single (not multipack) answer: {status, ts, error, responce: [data]}; responce always has one element.
	private byte[] Answer(int status, string error, Amf3Array data)
	{
		Amf3Array answer = new Amf3Array();
		answer.AssociativeArray["status"] = status;
		answer.AssociativeArray["ts"] = Now();
		if (!string.IsNullOrEmpty(error))
			answer.AssociativeArray["error"] = error;
		Amf3Array responce = new Amf3Array();
		if (data == null)
		{
			data = new Amf3Array();
			if (!string.IsNullOrEmpty(error))
				data.AssociativeArray["error"] = error;
		}
		responce.DenseArray.Add(data);
		answer.AssociativeArray["responce"] = responce;
		return GameServerDeploy.Write(answer);
	}

	private string ReadGameString(string typeName, string field)
	{
		try
		{
			Type type = Type.GetType(typeName + ", Game", false);
			FieldInfo info = type == null ? null : type.GetField(field, BindingFlags.Public | BindingFlags.Static);
			return info == null ? null : info.GetValue(null) as string;
		}
		catch (Exception)
		{
			return null;
		}
	}

	private bool SignatureOk(NameValueCollection form, string udid)
	{
		if (AppSecret == null)
			AppSecret = ReadGameString("DRNetworkClient", "APP_SECRET");
		if (AppSecret == null)
			return true;
		string sig = GameServerDeploy.Md5Hex(Encoding.UTF8.GetBytes(udid + AppSecret + (form["ts"] ?? string.Empty)));
		return sig == form["sig"];
	}

	private GameServerDeploy Deploy()
	{
		lock (_lock)
		{
			if (CataloguePath == null)
				CataloguePath = FindCatalogue();
			if (InitSalt == null)
				InitSalt = ReadGameString("evbenia.network.LgAmfDeployManager", "APP_INIT_SOLT");
			DateTime time = File.Exists(CataloguePath) ? File.GetLastWriteTimeUtc(CataloguePath) : DateTime.MinValue;
			if (_deploy == null || _deploy.sourceTime != time)
				_deploy = GameServerDeploy.Build(CataloguePath, InitSalt);
			return _deploy;
		}
	}

	private static string FindCatalogue()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			string path = Path.Combine(dir.FullName, "data", "catalogue.json");
			if (File.Exists(path))
				return path;
		}
		return string.Empty;
	}

	private byte[] DeployCheck(NameValueCollection form)
	{
		string udid = form["udid"] ?? string.Empty;
		if (!SignatureOk(form, udid))
			return Answer(STATUS_NEED_REAUTH, "bad signature", null);
		GameServerDeploy deploy = Deploy();
		Amf3Array data = new Amf3Array();
		data.AssociativeArray["deploy_url"] = _baseUrl + "deploy/";
		data.AssociativeArray["last_version"] = deploy.version;
		// -1 asks for the update now; the client's own deploy matching the server's needs none (no dtime, which the client reads as both int and double).
		if ((form["deploy_version"] ?? string.Empty) != deploy.version)
			data.AssociativeArray["dtime"] = -1;
		return Answer(STATUS_OK, null, data);
	}

	private byte[] DeployFile(string path)
	{
		GameServerDeploy deploy = Deploy();
		int slash = path.IndexOf('/');
		if (DeployFilesMissing)
			return null;
		if (slash < 0 || path.Substring(0, slash) != deploy.version)
			return null;
		byte[] bytes;
		return deploy.files.TryGetValue(path.Substring(slash + 1), out bytes) ? bytes : null;
	}

	private byte[] Auth(NameValueCollection form)
	{
		string udid = form["udid"] ?? string.Empty;
		if (!SignatureOk(form, udid))
			return Answer(STATUS_NEED_REAUTH, "bad signature", null);
		if (IntParam(form, "vercode") < MinVercode)
			return Answer(STATUS_VERSION_TOO_OLD, "client version is too old", null);
		int uid = IntParam(form, "uid");
		lock (_lock)
		{
			GameServerPlayer player = null;
			int udidChange = 0;
			int backupRestore = 0;
			if (uid != 0 && _players.TryGetValue(uid, out player) && player.udid != udid)
			{
				// The profile is known on another device: it moves here, after a restore when it has backups.
				udidChange = 1;
				if (player.backups.Count != 0 && form["backup_restored"] != "1")
					backupRestore = 1;
				else
					player.udid = udid;
			}
			if (player == null)
				player = _players.Values.FirstOrDefault(p => p.udid == udid);
			if (player == null)
			{
				player = new GameServerPlayer();
				player.uid = _nextUid++;
				player.udid = udid;
				player.name = "Player" + player.uid.ToString(CultureInfo.InvariantCulture);
				player.lastCollect = Now();
				_players[player.uid] = player;
			}
			if (BannedUids.Contains(player.uid) || BannedUdids.Contains(udid))
				return Answer(STATUS_USER_BANNED, "user is banned", null);

			GameServerSession session = new GameServerSession();
			session.sid = Guid.NewGuid().ToString("N");
			session.key = Guid.NewGuid().ToString("N");
			session.clientKey = Guid.NewGuid().ToString("N");
			session.uid = player.uid;
			_sessions[session.sid] = session;

			Amf3Array data = new Amf3Array();
			data.AssociativeArray["sid"] = session.sid;
			data.AssociativeArray["client_key"] = session.clientKey;
			data.AssociativeArray["key"] = session.key;
			data.AssociativeArray["deploy_url"] = _baseUrl + "deploy/";
			data.AssociativeArray["srv_url"] = _baseUrl + "srv/";
			data.AssociativeArray["env"] = 1;
			data.AssociativeArray["sn_uid"] = string.Empty;
			data.AssociativeArray["support_id"] = "S" + player.uid.ToString(CultureInfo.InvariantCulture);
			data.AssociativeArray["uid"] = player.uid;
			data.AssociativeArray["last_request_id"] = player.lastRequestId;
			data.AssociativeArray["udid_change"] = udidChange;
			data.AssociativeArray["backup_restore"] = backupRestore;
			data.AssociativeArray["flags"] = player.flags;
			Amf3Array settings = new Amf3Array();
			settings.AssociativeArray["MOBILE_PROFILE_SAVE_TIMEOUT"] = 15 * 60;
			settings.AssociativeArray["SN_REG_GEMS"] = 0;
			data.AssociativeArray["settings"] = settings;
			return Answer(STATUS_OK, null, data);
		}
	}

	private byte[] Backup(NameValueCollection form, byte[] file, ref string contentType)
	{
		string udid = form["udid"] ?? string.Empty;
		if (!SignatureOk(form, udid))
			return Answer(STATUS_NEED_REAUTH, "bad signature", null);
		lock (_lock)
		{
			GameServerPlayer player;
			if (!_players.TryGetValue(IntParam(form, "uid"), out player))
				player = _players.Values.FirstOrDefault(p => p.udid == udid);
			if (player == null)
				return Answer(STATUS_IN_LOGIC_ERROR, "unknown user", null);
			switch (form["cmd"])
			{
				case "save":
					{
						if (file == null || file.Length == 0)
							return Answer(STATUS_IN_LOGIC_ERROR, "no backup file", null);
						GameServerBackup backup = new GameServerBackup();
						backup.backupId = _nextBackupId++;
						backup.ctime = Now();
						backup.meta = form["meta"] ?? string.Empty;
						backup.data = file;
						player.backups.Add(backup);
						Amf3Array data = new Amf3Array();
						data.AssociativeArray["backup_id"] = backup.backupId.ToString(CultureInfo.InvariantCulture);
						return Answer(STATUS_OK, null, data);
					}
				case "list":
					{
						Amf3Array list = new Amf3Array();
						foreach (GameServerBackup backup in player.backups.OrderByDescending(b => b.backupId))
						{
							Amf3Array item = new Amf3Array();
							item.AssociativeArray["backup_id"] = backup.backupId.ToString(CultureInfo.InvariantCulture);
							item.AssociativeArray["ctime"] = backup.ctime.ToString(CultureInfo.InvariantCulture);
							item.AssociativeArray["meta"] = backup.meta;
							list.DenseArray.Add(item);
						}
						Amf3Array data = new Amf3Array();
						data.AssociativeArray["list"] = list;
						return Answer(STATUS_OK, null, data);
					}
				case "restore":
					{
						// The reply is the gzipped dump itself.
						int id = IntParam(form, "backup_id");
						GameServerBackup backup = player.backups.FirstOrDefault(b => b.backupId == id);
						if (backup == null)
							return null;
						contentType = "application/octet-stream";
						return backup.data;
					}
			}
			return Answer(STATUS_IN_LOGIC_ERROR, "unknown backup command", null);
		}
	}

	private byte[] CrashReport(NameValueCollection form)
	{
		lock (_lock)
		{
			if (form["type"] == "device_log")
			{
				_crashReports.Add("device_log step " + form["step"] + ": " + form["log"]);
				return Encoding.UTF8.GetBytes("ok");
			}
			if (!SignatureOk(form, form["udid"] ?? string.Empty))
				return Answer(STATUS_NEED_REAUTH, "bad signature", null);
			if (form["cmd"] == "report_save")
				_crashReports.Add(form["info"] ?? string.Empty);
			GameServerPlayer player;
			_players.TryGetValue(IntParam(form, "uid"), out player);
			Amf3Array answer = new Amf3Array();
			answer.AssociativeArray["status"] = STATUS_OK;
			answer.AssociativeArray["ts"] = Now();
			Amf3Array responce = new Amf3Array();
			responce.AssociativeArray["udid_change"] = player != null && player.udid != form["udid"] ? 1 : 0;
			responce.AssociativeArray["backup_restore"] = player != null && player.udid != form["udid"] && player.backups.Count != 0 ? 1 : 0;
			answer.AssociativeArray["responce"] = responce;
			return GameServerDeploy.Write(answer);
		}
	}
}
