// Stand-in part of the game server: the session requests (enter, multicall and the long-lived loopback whose reply is 4-byte big-endian length-prefixed AMF3 frames) and each command's answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Amf;

public sealed partial class GameServer
{
	private const int HOUR = 3600;
	private const int SHIELD_TIME = 24 * HOUR;
	private const int LOST_BATTLE_SHIELD_TIME = 8 * HOUR;

	private async Task<byte[]> Session(string sid, byte[] body)
	{
		GameServerSession session;
		lock (_lock)
		{
			if (!_sessions.TryGetValue(sid, out session))
				return Frames(new List<Amf3Array> { Frame(STATUS_NEED_REAUTH, "unknown session", null) });
		}
		// The loopback's body is the single AMF3 undefined marker; an empty body (the sync request) asks for nothing.
		if (body.Length == 1 && body[0] == 0)
			return await Loopback(session);
		if (body.Length == 0)
			return new byte[] { 0 };

		Amf3Array request;
		using (MemoryStream ms = new MemoryStream(body))
			request = new Amf3Parser(ms, true).ReadNextObject() as Amf3Array;
		if (request == null)
			return new byte[] { 0 };
		lock (_lock)
		{
			GameServerPlayer player = _players[session.uid];
			string cmd = Str(request, "cmd");
			Amf3Array frame;
			if (Str(request, "key") != session.key)
			{
				frame = Frame(STATUS_NEED_REAUTH, "bad key", player);
			}
			else if (BannedUids.Contains(player.uid) || BannedUdids.Contains(player.udid))
			{
				frame = Frame(STATUS_USER_BANNED, "user is banned", player);
			}
			else if (Int(request, "vercode") < MinVercode)
			{
				frame = Frame(STATUS_VERSION_TOO_OLD, "client version is too old", player);
			}
			else
			{
				Amf3Array total = new Amf3Array();
				if (cmd == "multicall")
				{
					Amf3Array list = request.AssociativeArray.ContainsKey("request") ? request.AssociativeArray["request"] as Amf3Array : null;
					if (list != null)
					{
						foreach (object item in list.DenseArray)
						{
							if (item is Amf3Array)
								total.DenseArray.Add(Command(player, (Amf3Array)item));
						}
					}
				}
				else
				{
					total.DenseArray.Add(Command(player, request));
				}
				frame = Frame(STATUS_OK, null, player);
				frame.AssociativeArray["total"] = total;
			}
			session.frames.Add(frame);
			session.signal.Release();
		}
		return new byte[] { 0 };
	}

	// Held until the session has frames to send, or LoopbackHold passes (then one frame with no commands).
	private async Task<byte[]> Loopback(GameServerSession session)
	{
		List<Amf3Array> frames = new List<Amf3Array>();
		DateTime until = DateTime.UtcNow + LoopbackHold;
		while (frames.Count == 0 && _listener != null)
		{
			lock (_lock)
			{
				frames.AddRange(session.frames);
				session.frames.Clear();
			}
			if (frames.Count != 0)
				break;
			TimeSpan left = until - DateTime.UtcNow;
			if (left <= TimeSpan.Zero)
				break;
			await session.signal.WaitAsync(left);
		}
		if (frames.Count == 0)
		{
			lock (_lock)
			{
				GameServerPlayer player = _players[session.uid];
				bool banned = BannedUids.Contains(player.uid) || BannedUdids.Contains(player.udid);
				frames.Add(banned ? Frame(STATUS_USER_BANNED, "user is banned", player) : Frame(STATUS_OK, null, player));
			}
		}
		return Frames(frames);
	}

	private static byte[] Frames(List<Amf3Array> frames)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			foreach (Amf3Array frame in frames)
			{
				byte[] bytes = GameServerDeploy.Write(frame);
				ms.WriteByte((byte)(bytes.Length >> 24));
				ms.WriteByte((byte)(bytes.Length >> 16));
				ms.WriteByte((byte)(bytes.Length >> 8));
				ms.WriteByte((byte)bytes.Length);
				ms.Write(bytes, 0, bytes.Length);
			}
			return ms.ToArray();
		}
	}

	private Amf3Array Frame(int status, string error, GameServerPlayer player)
	{
		Amf3Array frame = new Amf3Array();
		frame.AssociativeArray["status"] = status;
		if (!string.IsNullOrEmpty(error))
			frame.AssociativeArray["error"] = error;
		frame.AssociativeArray["ts"] = Now();
		frame.AssociativeArray["deploy_version"] = Deploy().version;
		frame.AssociativeArray["bank_version"] = BankVersion;
		if (player != null)
		{
			frame.AssociativeArray["shield"] = player.shieldEnd;
			frame.AssociativeArray["has_open_tickets"] = player.tickets.Count != 0;
		}
		if (ContentGroupOverrideTime >= 0)
			frame.AssociativeArray["content_group_override_time"] = ContentGroupOverrideTime;
		return frame;
	}

	private Amf3Array Command(GameServerPlayer player, Amf3Array request)
	{
		string cmd = Str(request, "cmd");
		int requestId = Int(request, "request_id");
		if (requestId > player.lastRequestId)
			player.lastRequestId = requestId;
		Amf3Array result = new Amf3Array();
		result.AssociativeArray["cmd"] = cmd;
		result.AssociativeArray["request_id"] = requestId;
		result.AssociativeArray["last_request_id"] = player.lastRequestId;
		if (request.AssociativeArray.ContainsKey("seq"))
			result.AssociativeArray["seq"] = request.AssociativeArray["seq"];
		// A command made on another deploy than the server's is refused, so that the client fetches the new one.
		string deployVersion = Str(request, "deploy_version");
		if (!string.IsNullOrEmpty(deployVersion) && deployVersion != Deploy().version)
		{
			result.AssociativeArray["status"] = STATUS_BAD_DEPLOY;
			result.AssociativeArray["error"] = "deploy is out of date";
			return result;
		}
		string error = null;
		try
		{
			error = Run(cmd, player, request, result);
		}
		catch (Exception e)
		{
			error = e.Message;
		}
		result.AssociativeArray["status"] = error == null ? STATUS_OK : STATUS_IN_LOGIC_ERROR;
		if (error != null)
			result.AssociativeArray["error"] = error;
		return result;
	}

	// Fills the answer of one command; returns an error text when the command is refused.
	private string Run(string cmd, GameServerPlayer player, Amf3Array request, Amf3Array result)
	{
		double now = Now();
		switch (cmd)
		{
			case "enter":
				if (Int(request, "cid") != player.uid)
					return "wrong user";
				return null;
			case "ping":
				return null;
			case "devices_update_info":
				player.device = request.AssociativeArray.ContainsKey("devices_record") ? request.AssociativeArray["devices_record"] as Amf3Array : null;
				return null;
			case "offline_profile_save":
				{
					Amf3Array profile = request.AssociativeArray.ContainsKey("profile") ? request.AssociativeArray["profile"] as Amf3Array : null;
					if (profile == null)
						return "no profile";
					// A partial save replaces only the tables it holds.
					if (player.profile == null)
						player.profile = new Amf3Array();
					foreach (KeyValuePair<string, object> table in profile.AssociativeArray)
						player.profile.AssociativeArray[table.Key] = table.Value;
					return null;
				}
			case "offline_event_log":
				{
					Amf3Array evnt = request.AssociativeArray.ContainsKey("event") ? request.AssociativeArray["event"] as Amf3Array : null;
					if (evnt == null)
						return "no event";
					player.events.Add(evnt);
					// A cheat the client reports (event 1) blocks the player: a time cheat from the
					// social panels (flag 4), any other fully (flag 8).
					if (Int(evnt, "event_id") == 1)
						player.flags |= Str(evnt, "value1") == "1" ? 4 : 8;
					int level = Int(evnt, "level");
					if (level > 0)
						player.level = level;
					return null;
				}
			case "offline_payment_save":
				{
					Amf3Array pay = request.AssociativeArray.ContainsKey("pay_record") ? request.AssociativeArray["pay_record"] as Amf3Array : null;
					if (pay == null)
						return "no pay_record";
					player.payments.Add(pay);
					result.AssociativeArray["pay_record"] = pay;
					return null;
				}
			case "level_stat_save":
				player.levelStats.Add(request);
				return null;
			case "users_update_info":
				{
					string name = (Str(request, "name") ?? string.Empty).Trim();
					if (name.Length == 0)
						return Refuse(result, 12, "name is invalid");
					if (name.Length < 3 || name.Length > 20)
						return Refuse(result, 14, "wrong name length");
					int avatar = Int(request, "avatar_id");
					if (name == player.name && avatar == player.avatarId)
						return Refuse(result, 16, "nothing changed");
					player.name = name;
					player.avatarId = avatar;
					result.AssociativeArray["name"] = name;
					result.AssociativeArray["avatar_id"] = avatar;
					return null;
				}
			case "bank_info":
				result.AssociativeArray["bank_info"] = BankInfo();
				return null;
			case "content_group_override_list":
				{
					Amf3Array list = new Amf3Array();
					for (int i = 0; i < ContentGroupOverrides.Count; i++)
						list.AssociativeArray[i.ToString(CultureInfo.InvariantCulture)] = ContentGroupOverrides[i];
					result.AssociativeArray["list"] = list;
					return null;
				}
			case "ticket_list":
				{
					Amf3Array list = new Amf3Array();
					for (int i = 0; i < player.tickets.Count; i++)
						list.AssociativeArray[(i + 1).ToString(CultureInfo.InvariantCulture)] = player.tickets[i];
					player.tickets.Clear();
					result.AssociativeArray["list"] = list;
					return null;
				}
			case "get_user_floors":
				SetLevel(player, request);
				House(player, result);
				return null;
			case "buy_floor_upgrade":
				{
					SetLevel(player, request);
					int floorId = Int(request, "floor_id");
					int grade = Int(request, "grade");
					int current;
					if (!player.floors.TryGetValue(floorId, out current))
						current = -1;
					if (floorId <= 0 || grade <= current)
						return "floor grade is not higher";
					CollectIncome(player, now);
					player.floors[floorId] = grade;
					// A new floor comes with its default cards at grade 0.
					foreach (Amf3Array card in Deploy().Rows("house_cards"))
					{
						if (current < 0 && Int(card, "floor_id") == floorId && Int(card, "is_default") != 0 && !player.cards.ContainsKey(Int(card, "id")))
							player.cards[Int(card, "id")] = 0;
					}
					House(player, result);
					return null;
				}
			case "buy_floor_card_upgrade":
				{
					SetLevel(player, request);
					int cardId = Int(request, "card_id");
					int grade = Int(request, "grade");
					int current;
					if (!player.cards.TryGetValue(cardId, out current))
						current = -1;
					// A card is open from the level its grade needs, or once unlocked.
					Amf3Array gradeRow = Deploy().Rows("house_card_grades").FirstOrDefault(g => Int(g, "card_id") == cardId && Int(g, "grade") == grade);
					if (gradeRow == null)
						return "no such card grade";
					if (!player.unlockedCards.Contains(cardId) && Int(gradeRow, "need_level") > player.level)
						return "card is locked";
					if (grade <= current)
						return "card grade is not higher";
					player.cards[cardId] = grade;
					House(player, result);
					return null;
				}
			case "unlock_floor_card":
				{
					SetLevel(player, request);
					int cardId = Int(request, "card_id");
					if (cardId <= 0 || player.unlockedCards.Contains(cardId))
						return "card is already unlocked";
					player.unlockedCards.Add(cardId);
					House(player, result);
					return null;
				}
			case "collect_money_floor":
				result.AssociativeArray["money"] = CollectIncome(player, now);
				result.AssociativeArray["money_stolen"] = player.moneyStolen;
				player.moneyStolen = 0;
				return null;
			case "get_opponent":
				{
					SetLevel(player, request);
					// Another stored player near the level, not shielded; a reroll skips the current one.
					List<GameServerPlayer> candidates = _players.Values.Where(p => p.uid != player.uid && p.shieldEnd <= now && p.floors.Count != 0 && (Int(request, "rerol") == 0 || p.uid != player.opponentUid || _players.Count <= 2)).OrderBy(p => Math.Abs(p.level - player.level)).ThenBy(p => p.uid).ToList();
					if (candidates.Count == 0)
						return "no opponent";
					int pick = Int(request, "rerol") == 0 ? 0 : _random.Next(Math.Min(3, candidates.Count));
					GameServerPlayer enemy = candidates[pick];
					player.opponentUid = enemy.uid;
					Enemy(enemy, result, now);
					return null;
				}
			case "get_enemy_floors":
				{
					GameServerPlayer enemy;
					if (!_players.TryGetValue(Int(request, "enemy_id"), out enemy) || enemy.uid == player.uid)
						return "no such enemy";
					player.opponentUid = enemy.uid;
					Enemy(enemy, result, now);
					return null;
				}
			case "start_pvp":
				{
					GameServerPlayer enemy;
					if (!_players.TryGetValue(Int(request, "enemy_id"), out enemy) || enemy.uid == player.uid)
						return "no such enemy";
					if (enemy.shieldEnd > now)
					{
						result.AssociativeArray["attack_successful"] = 0;
						return null;
					}
					GameServerBattle battle = new GameServerBattle();
					battle.battleId = _nextBattleId++;
					battle.attackerUid = player.uid;
					battle.defenderUid = enemy.uid;
					battle.floorId = Int(request, "floor_id");
					battle.startTs = now;
					player.battleLog.Add(battle);
					enemy.battleLog.Add(battle);
					// Attacking ends one's own shield.
					player.shieldEnd = 0;
					result.AssociativeArray["battle_id"] = battle.battleId;
					result.AssociativeArray["attack_successful"] = 1;
					return null;
				}
			case "finish_pvp":
				{
					int battleId = Int(request, "battle_id");
					GameServerBattle battle = player.battleLog.FirstOrDefault(b => b.battleId == battleId && b.attackerUid == player.uid);
					if (battle == null || battle.finished)
						return "no such battle";
					GameServerPlayer enemy = _players[battle.defenderUid];
					int score = Math.Max(0, Int(request, "score"));
					int scoreMax = Math.Max(1, Int(request, "score_max"));
					battle.finished = true;
					battle.result = Int(request, "result") > 0 ? 1 : 0;
					battle.money = battle.result == 1 ? Math.Max(0, Int(request, "collect_money")) : 0;
					battle.rewardHonor = battle.result == 1 ? 10 + 10 * Math.Min(score, scoreMax) / scoreMax : -Math.Min(5, player.honor);
					battle.rewardScore = score;
					player.honor += battle.rewardHonor;
					player.honorWeek = Math.Max(0, player.honorWeek + battle.rewardHonor);
					player.scores += battle.rewardScore;
					player.scoresWeek += battle.rewardScore;
					if (battle.result == 1)
					{
						enemy.moneyStolen += battle.money;
						enemy.honor = Math.Max(0, enemy.honor - battle.rewardHonor / 2);
						enemy.shieldEnd = now + LOST_BATTLE_SHIELD_TIME;
					}
					Amf3Array info = new Amf3Array();
					info.AssociativeArray["battle_id"] = battle.battleId;
					info.AssociativeArray["result"] = battle.result;
					info.AssociativeArray["reward_honor"] = battle.rewardHonor;
					info.AssociativeArray["reward_score"] = battle.rewardScore;
					info.AssociativeArray["money"] = battle.money;
					result.AssociativeArray["battle_info"] = info;
					result.AssociativeArray["user_pvp_rating"] = Rating(player);
					return null;
				}
			case "get_top":
				{
					List<GameServerPlayer> top = _players.Values.OrderByDescending(p => p.scores).ThenBy(p => p.uid).ToList();
					Amf3Array list = new Amf3Array();
					for (int i = 0; i < top.Count && i < 50; i++)
					{
						Amf3Array row = new Amf3Array();
						row.AssociativeArray["place"] = i + 1;
						row.AssociativeArray["user_id"] = top[i].uid.ToString(CultureInfo.InvariantCulture);
						row.AssociativeArray["name"] = top[i].name;
						row.AssociativeArray["level"] = top[i].level;
						row.AssociativeArray["score"] = top[i].scores;
						row.AssociativeArray["honor"] = top[i].honor;
						list.DenseArray.Add(row);
					}
					result.AssociativeArray["top"] = list;
					result.AssociativeArray["place"] = top.IndexOf(player) + 1;
					result.AssociativeArray["user_pvp_rating"] = Rating(player);
					return null;
				}
			case "pvp_battles_log":
				{
					Amf3Array list = new Amf3Array();
					foreach (GameServerBattle battle in player.battleLog.Where(b => b.finished).OrderByDescending(b => b.battleId))
					{
						GameServerPlayer attacker = _players[battle.attackerUid];
						GameServerPlayer defender = _players[battle.defenderUid];
						Amf3Array row = new Amf3Array();
						row.AssociativeArray["battle_id"] = battle.battleId;
						row.AssociativeArray["attacker_id"] = attacker.uid.ToString(CultureInfo.InvariantCulture);
						row.AssociativeArray["attacker_name"] = attacker.name;
						row.AssociativeArray["defender_id"] = defender.uid.ToString(CultureInfo.InvariantCulture);
						row.AssociativeArray["defender_name"] = defender.name;
						row.AssociativeArray["is_attack"] = battle.attackerUid == player.uid ? 1 : 0;
						row.AssociativeArray["result"] = battle.result;
						row.AssociativeArray["money"] = battle.money;
						row.AssociativeArray["reward_honor"] = battle.rewardHonor;
						row.AssociativeArray["reward_score"] = battle.rewardScore;
						row.AssociativeArray["ts"] = battle.startTs;
						list.DenseArray.Add(row);
					}
					result.AssociativeArray["log"] = list;
					return null;
				}
			case "buy_shield":
				player.shieldEnd = Math.Max(now, player.shieldEnd) + SHIELD_TIME;
				result.AssociativeArray["shield"] = player.shieldEnd;
				return null;
			case "clear_pvp_data":
				player.honor = 0;
				player.honorWeek = 0;
				player.scores = 0;
				player.scoresWeek = 0;
				player.shieldEnd = 0;
				player.moneyStolen = 0;
				player.opponentUid = 0;
				player.battleLog.RemoveAll(b => b.attackerUid == player.uid);
				return null;
		}
		return "unknown command " + cmd;
	}

	private static string Refuse(Amf3Array result, int code, string error)
	{
		result.AssociativeArray["error_code"] = code;
		return error;
	}

	private static void SetLevel(GameServerPlayer player, Amf3Array request)
	{
		int level = Int(request, "level");
		if (level > 0)
			player.level = level;
	}

	// Income of the floors since the last collection, each floor's catalogue reward_count an hour at its grade, for at most a day.
	private int CollectIncome(GameServerPlayer player, double now)
	{
		double hours = Math.Min(24d, Math.Max(0d, now - player.lastCollect) / HOUR);
		List<Amf3Array> grades = Deploy().Rows("house_floor_grades");
		int perHour = player.floors.Sum(f => grades.Where(g => Int(g, "floor_id") == f.Key && Int(g, "grade") == f.Value).Select(g => Int(g, "reward_count")).FirstOrDefault());
		player.lastCollect = now;
		return (int)(perHour * hours);
	}

	// A seeded player's house as the catalogue has it: floors it knows at grades it has, and the floors' default cards.
	private void FitHouse(GameServerPlayer player)
	{
		List<Amf3Array> grades = Deploy().Rows("house_floor_grades");
		foreach (int floorId in player.floors.Keys.ToList())
		{
			List<int> known = grades.Where(g => Int(g, "floor_id") == floorId).Select(g => Int(g, "grade")).ToList();
			if (known.Count == 0)
				player.floors.Remove(floorId);
			else
				player.floors[floorId] = Math.Min(player.floors[floorId], known.Max());
		}
		foreach (Amf3Array card in Deploy().Rows("house_cards"))
		{
			if (player.floors.ContainsKey(Int(card, "floor_id")) && Int(card, "is_default") != 0 && !player.cards.ContainsKey(Int(card, "id")))
				player.cards[Int(card, "id")] = 0;
		}
	}

	private int CardFloor(int cardId)
	{
		Amf3Array card = Deploy().Rows("house_cards").FirstOrDefault(c => Int(c, "id") == cardId);
		return card == null ? 0 : Int(card, "floor_id");
	}

	private static Amf3Array Rating(GameServerPlayer player)
	{
		Amf3Array rating = new Amf3Array();
		rating.AssociativeArray["honor"] = player.honor;
		rating.AssociativeArray["honor_week"] = player.honorWeek;
		rating.AssociativeArray["scores"] = player.scores;
		rating.AssociativeArray["scores_week"] = player.scoresWeek;
		return rating;
	}

	// The house as the client reads it: floors, cards and unlocked cards keyed by id, and the PvP rating.
	private void House(GameServerPlayer player, Amf3Array result)
	{
		Amf3Array floors = new Amf3Array();
		foreach (KeyValuePair<int, int> floor in player.floors.OrderBy(f => f.Key))
		{
			Amf3Array row = new Amf3Array();
			row.AssociativeArray["floor_id"] = floor.Key;
			row.AssociativeArray["grade"] = floor.Value;
			floors.AssociativeArray[floor.Key.ToString(CultureInfo.InvariantCulture)] = row;
		}
		Amf3Array cards = new Amf3Array();
		foreach (KeyValuePair<int, int> card in player.cards.OrderBy(c => c.Key))
		{
			Amf3Array row = new Amf3Array();
			row.AssociativeArray["card_id"] = card.Key;
			row.AssociativeArray["floor_id"] = CardFloor(card.Key);
			row.AssociativeArray["grade"] = card.Value;
			cards.AssociativeArray[card.Key.ToString(CultureInfo.InvariantCulture)] = row;
		}
		Amf3Array unlocks = new Amf3Array();
		foreach (int cardId in player.unlockedCards.OrderBy(c => c))
		{
			Amf3Array row = new Amf3Array();
			row.AssociativeArray["card_id"] = cardId;
			unlocks.AssociativeArray[cardId.ToString(CultureInfo.InvariantCulture)] = row;
		}
		result.AssociativeArray["floors"] = floors;
		result.AssociativeArray["cards"] = cards;
		result.AssociativeArray["unlock_cards"] = unlocks;
		result.AssociativeArray["user_pvp_rating"] = Rating(player);
	}

	// An opponent as the client reads it: {timeout, opponent: {opponent: {user_id, name}, floors: {floors, cards, user_gears, user_pvp_rating}}}.
	private void Enemy(GameServerPlayer enemy, Amf3Array result, double now)
	{
		Amf3Array who = new Amf3Array();
		who.AssociativeArray["user_id"] = enemy.uid.ToString(CultureInfo.InvariantCulture);
		who.AssociativeArray["name"] = enemy.name;
		who.AssociativeArray["level"] = enemy.level;
		who.AssociativeArray["honor"] = enemy.honor;
		Amf3Array house = new Amf3Array();
		FitHouse(enemy);
		House(enemy, house);
		Amf3Array gears = new Amf3Array();
		foreach (int gearId in EnemyGears(enemy))
		{
			Amf3Array row = new Amf3Array();
			row.AssociativeArray["gear_id"] = gearId;
			gears.AssociativeArray[gearId.ToString(CultureInfo.InvariantCulture)] = row;
		}
		house.AssociativeArray["user_gears"] = gears;
		house.AssociativeArray.Remove("unlock_cards");
		Amf3Array opponent = new Amf3Array();
		opponent.AssociativeArray["opponent"] = who;
		opponent.AssociativeArray["floors"] = house;
		result.AssociativeArray["timeout"] = now + HOUR;
		result.AssociativeArray["opponent"] = opponent;
	}

	// The gear ids of the enemy's saved profile (its user_gears table), else its own list.
	private static List<int> EnemyGears(GameServerPlayer enemy)
	{
		List<int> ids = new List<int>(enemy.gears);
		Amf3Array table = enemy.profile != null && enemy.profile.AssociativeArray.ContainsKey("user_gears") ? enemy.profile.AssociativeArray["user_gears"] as Amf3Array : null;
		if (table != null)
		{
			foreach (object row in table.AssociativeArray.Values.Concat(table.DenseArray))
			{
				Amf3Array r = row as Amf3Array;
				int id = r == null ? 0 : Int(r, "gear_id");
				if (id > 0 && !ids.Contains(id))
					ids.Add(id);
			}
		}
		return ids;
	}

	// The bank: the catalogue's bank_positions and bank_inapp tables (values sent as text, as the client parses them).
	private Amf3Array BankInfo()
	{
		Amf3Array positions = new Amf3Array();
		Amf3Array inapp = new Amf3Array();
		GameServerDeploy deploy = Deploy();
		foreach (Amf3Array row in deploy.Rows("bank_positions"))
			positions.DenseArray.Add(AsText(row));
		foreach (Amf3Array row in deploy.Rows("bank_inapp"))
			inapp.DenseArray.Add(AsText(row));
		Amf3Array bank = new Amf3Array();
		bank.AssociativeArray["BANK_VERSION"] = BankVersion;
		bank.AssociativeArray["BANK_POSITION"] = positions;
		bank.AssociativeArray["BANK_INAPP"] = inapp;
		return bank;
	}

	private static Amf3Array AsText(Amf3Array row)
	{
		Amf3Array text = new Amf3Array();
		foreach (KeyValuePair<string, object> pair in row.AssociativeArray)
			text.AssociativeArray[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture) ?? string.Empty;
		return text;
	}

	private static string Str(Amf3Array data, string name)
	{
		object value;
		return data.AssociativeArray.TryGetValue(name, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
	}

	private static int Int(Amf3Array data, string name)
	{
		object value;
		if (!data.AssociativeArray.TryGetValue(name, out value) || value == null)
			return 0;
		if (value is int)
			return (int)value;
		if (value is double)
			return (int)(double)value;
		int parsed;
		return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : 0;
	}
}
