using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Amf;
using evbenia;
using evbenia.network;
using evbenia.plugins;
using player;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The network client: deploy, sign-in, commands and their answers, fault reports, backups and
	/// the anti-cheat checks.
	/// </summary>
	public class NetworkTests
	{
		// The player's folder shared by the two starts of one test, each in its own copy of the game.
		private const string FolderVariable = "NETWORK_TESTS_FOLDER";

		private static string Folder
		{
			get { return Environment.GetEnvironmentVariable(FolderVariable); }
		}

		private static void TwoStarts(System.Action first, System.Action later)
		{
			Environment.SetEnvironmentVariable(FolderVariable, Session.NewDataPath());
			Isolated.Run(first);
			Isolated.Run(later);
		}

		private static void SignedIn(Session game)
		{
			game.WaitFor(() => StorageManager.Get.storagesInited && DRNetworkClient.Get.session.isValid && LgNetworking.Get.currState == LgNetworking.States.WAITING);
		}

		private static GameServerPlayer ServerPlayer(Session game)
		{
			return game.Server.GetPlayer(DRNetworkClient.Get.session.uid);
		}

		private static bool WindowShown(InfoWindowParameters parameters)
		{
			return InfoWindow.Get != null && InfoWindow.Get.infoWindowParameters == parameters;
		}

		// The first start fetches the server's deploy, checks it, signs in, enters, sends the device's info and loads the storages.
		[Fact]
		public void FirstStartFetchesTheDeployAndOpensTheSession()
		{
			Isolated.Run(FirstStart);
		}

		private static void FirstStart()
		{
			using (Session game = new Session())
			{
				SignedIn(game);
				string version = DRNetworkClient.Get.deployManager.version;
				Assert.True(File.Exists(Path.Combine(game.DataPath, "Deploy", version, "data.amf3")));
				Assert.True(DRNetworkClient.Get.deployManager.IsInit1);
				Assert.False(Player.Get.IsFullBlock);
				game.WaitFor(() => ServerPlayer(game).device != null);
				Assert.Equal(DeviceInfo.Get.udid, (string)ServerPlayer(game).device.AssociativeArray["udid"]);
				Assert.True(StorageManager.Get.isFirstStart);
				Assert.Equal("Support ID: " + UserStorage.Get.currentUser.supportId, Preloader.Get.GetComponentsInChildren<PreloaderHUD>(true)[0].supportId.text);
			}
		}

		// A banned user (1007) and a client too old for the server (2016) are stopped at sign-in with their windows.
		[Fact]
		public void BannedUserIsBlockedAtSignIn()
		{
			Isolated.Run(Banned);
		}

		private static void Banned()
		{
			using (Session game = new Session())
			{
				game.Server.BannedUdids.Add(DeviceInfo.Get.udid);
				game.WaitFor(() => WindowShown(InfoWindowParameters.blockHashUserParameters));
				Assert.True(Player.Get.IsFullBlock);
				Assert.False(DRNetworkClient.Get.session.isValid);
				Assert.Equal(LgNetworking.States.WAITING, LgNetworking.Get.currState);
			}
		}

		[Fact]
		public void TooOldClientIsAskedToUpdate()
		{
			Isolated.Run(TooOld);
		}

		private static void TooOld()
		{
			using (Session game = new Session())
			{
				game.Server.MinVercode = 1000;
				game.WaitFor(() => WindowShown(InfoWindowParameters.updateGameParameters));
				Assert.False(DRNetworkClient.Get.session.isValid);
				Assert.False(Player.Get.IsFullBlock);
			}
		}

		// A level-up goes into the event log the server gets.
		[Fact]
		public void LevelUpIsLogged()
		{
			Isolated.OnMap(LevelUpLogged);
		}

		private static void LevelUpLogged(Session game)
		{
			SignedIn(game);
			PlayerSkills.Get.AddSkill("EXP", 400);
			game.WaitFor(() => ServerPlayer(game).events.Any(e => (int)e.AssociativeArray["event_id"] == (int)NETWORK_EVENTS.USER_EVENT_LEVELUP
				&& (string)e.AssociativeArray["key1"] == "3"));
		}

		// A ban that comes during play, in a loopback frame, blocks the game too.
		[Fact]
		public void BanDuringPlayBlocksTheGame()
		{
			Isolated.Run(BannedDuringPlay);
		}

		private static void BannedDuringPlay()
		{
			using (Session game = new Session())
			{
				SignedIn(game);
				game.Server.BannedUids.Add(DRNetworkClient.Get.session.uid);
				new LgAmfPingCommand().run();
				game.WaitFor(() => WindowShown(InfoWindowParameters.blockHashUserParameters));
				Assert.True(Player.Get.IsFullBlock);
			}
		}

		// The server's frame fields and the answers of the commands they start: tickets, bank version, shield, clock.
		[Fact]
		public void FrameFieldsAndTicketsAreApplied()
		{
			Isolated.OnMap(FrameFields);
		}

		private static void FrameFields(Session game)
		{
			SignedIn(game);
			int gold = PlayerMoney.Get.GetGameMoney();
			game.Server.AddTicket(DRNetworkClient.Get.session.uid, MoneyTicket(1, 250, "+"));
			game.Server.BankVersion = 7;
			ServerPlayer(game).shieldEnd = 2000000000;
			new OfflineCmdContentGroupsOverride().run();
			game.WaitFor(() => PlayerMoney.Get.GetGameMoney() == gold + 250);
			Assert.Equal(0, TicketManager.Get.Size());
			Assert.Empty(ServerPlayer(game).tickets);
			Assert.Equal(7, DRNetworkClient.Get.bankVersion);
			Assert.Equal(2000000000L, UserSettingsStorage.Get.getLong(USER_SETTING.PLAYER_SHIELD_END));

			ProductStorage.Get.UpdateProducts();
			game.WaitFor(() => UserSettingsStorage.Get.getInt(USER_SETTING.BANK_VERSION) == 7);
			Assert.NotEqual(0, ProductStorage.Get.Size());
		}

		private static Amf3Array MoneyTicket(int moneyType, int value, string op)
		{
			Amf3Array type = new Amf3Array();
			type.AssociativeArray["value"] = moneyType.ToString();
			Amf3Array money = new Amf3Array();
			money.AssociativeArray["value"] = value.ToString();
			money.AssociativeArray["op"] = op;
			Amf3Array fields = new Amf3Array();
			fields.AssociativeArray["money_type"] = type;
			fields.AssociativeArray["money"] = money;
			Amf3Array ticket = new Amf3Array();
			ticket.AssociativeArray["target_name"] = "user_money";
			ticket.AssociativeArray["target_fields"] = fields;
			return ticket;
		}

		// A new content-group override time makes the client fetch the overrides and apply them.
		[Fact]
		public void ContentGroupOverridesAreFetchedAndApplied()
		{
			Isolated.OnMap(ContentGroupOverrides);
		}

		private static void ContentGroupOverrides(Session game)
		{
			MetaOfferTests.SendGroupOverride(game, 1);
			game.WaitFor(() => UserSettingsStorage.Get.getLong(USER_SETTING.CONTENT_GROUP_OVERRIDE_TIME) == 1234);
			game.WaitFor(() => UserContentGroupOverrideStorage.Get.GetOverride(1) != null && UserContentGroupOverrideStorage.Get.GetOverride(1).isOpen);
		}

		// An event goes out with a profile save; the server's answer removes it from the client's log.
		[Fact]
		public void EventLogAndProfileReachTheServer()
		{
			Isolated.OnMap(EventLog);
		}

		private static void EventLog(Session game)
		{
			SignedIn(game);
			OfflineNetworkEventManager.Get.ArtikulUse(143);
			Assert.NotEqual(0, OfflineNetworkEventManager.Get.Size());
			game.WaitFor(() => OfflineNetworkEventManager.Get.Size() == 0);
			GameServerPlayer player = ServerPlayer(game);
			Assert.Contains(player.events, e => (int)e.AssociativeArray["event_id"] == (int)NETWORK_EVENTS.USER_EVENT_ARTIKUL_USE && (string)e.AssociativeArray["key1"] == "143");
			Assert.NotNull(player.profile);
			Assert.True(player.profile.AssociativeArray.ContainsKey("user_settings"));
		}

		// A newer deploy on the server during play is fetched, switched to, and the map offers a reload.
		[Fact]
		public void NewerDeployDuringPlayIsFetchedAndOffersAReload()
		{
			Isolated.OnMap(NewerDeploy);
		}

		private static void NewerDeploy(Session game)
		{
			string old = DRNetworkClient.Get.deployManager.version;
			NewerCatalogue(game);
			new OfflineCmdTicketList().run();
			game.WaitFor(() => WindowShown(InfoWindowParameters.reloadGameParameters));
			string version = DRNetworkClient.Get.deployManager.version;
			Assert.NotEqual(old, version);
			Assert.True(File.Exists(Path.Combine(game.DataPath, "Deploy", version, "data.amf3")));
			game.WaitFor(() => DRNetworkClient.Get.session.isValid && LgNetworking.Get.currState == LgNetworking.States.WAITING);

			// The next start keeps the newest deploy and removes the older one.
			DRNetworkClient.Get.deployManager.init();
			Assert.Equal(version, DRNetworkClient.Get.deployManager.version);
			Assert.False(Directory.Exists(Path.Combine(game.DataPath, "Deploy", old)));
		}

		// A newer deploy that cannot be downloaded leaves the game on its deploy; the next command tries again and gets it.
		[Fact]
		public void FailedDeployDownloadKeepsTheOldDeployAndIsRetried()
		{
			Isolated.Run(FailedDeployDownload);
		}

		private static void FailedDeployDownload()
		{
			using (Session game = new Session())
			{
				game.Server.LoopbackHold = TimeSpan.FromSeconds(1);
				SignedIn(game);
				string old = DRNetworkClient.Get.deployManager.version;
				NewerCatalogue(game);
				game.Server.DeployFilesMissing = true;
				new LgAmfPingCommand().run();
				game.WaitFor(() => LgNetworking.Get.currState == LgNetworking.States.DEPLOY_N_SYNC);
				game.WaitFor(() => LgNetworking.Get.currState == LgNetworking.States.PROCESSING);
				Assert.Equal(old, DRNetworkClient.Get.deployManager.version);
				Assert.True(File.Exists(Path.Combine(game.DataPath, "Deploy", old, "data.amf3")));

				game.Server.DeployFilesMissing = false;
				new LgAmfPingCommand().run();
				game.WaitFor(() => DRNetworkClient.Get.deployManager.version != old && DRNetworkClient.Get.session.isValid);
			}
		}

		// The server's catalogue becomes a copy written later, so its deploy is newer.
		private static void NewerCatalogue(Session game)
		{
			string catalogue = Path.Combine(game.DataPath, "catalogue.json");
			File.Copy(FindCatalogue(), catalogue);
			File.SetLastWriteTimeUtc(catalogue, DateTime.UtcNow.AddHours(1));
			game.Server.CataloguePath = catalogue;
		}

		private static string FindCatalogue()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "data", "catalogue.json");
				if (File.Exists(path))
				{
					return path;
				}
			}
			throw new FileNotFoundException("data/catalogue.json");
		}

		// The server keeps the house in its state file, so a later start finds the floor as it was upgraded.
		[Fact]
		public void LaterStartFindsTheHouseAsLeft()
		{
			Environment.SetEnvironmentVariable(FolderVariable, Session.NewDataPath());
			Isolated.Run(FinishIntro);
			Isolated.Run(UpgradeFloor);
			Isolated.Run(HouseAsLeft);
		}

		private static void FinishIntro()
		{
			Session.FinishIntro(Folder);
		}

		private static void UpgradeFloor()
		{
			using (Session game = new Session(Folder))
			{
				game.WaitForMap();
				game.FinishTutorials();
				UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE, 1);
				PlayerMoney.Get.AddGameMoney(500, false);
				game.Run("click BtnHome");
				game.WaitFor(() => HomeWindow.Get != null && PlayerHouseNetwork.Get.IsAtualUserHouse);
				game.Run("click BtnUpgradeFloor");
				game.WaitFor(() => game.Screen().Contains("InfoWindowItemBuy/BtnOk"));
				game.Run("click InfoWindowItemBuy/BtnOk");
				game.WaitFor(() => ServerPlayer(game).floors[4] == 1);
			}
		}

		private static void HouseAsLeft()
		{
			using (Session game = new Session(Folder))
			{
				game.WaitForMap();
				game.Run("click BtnHome");
				game.WaitFor(() => HomeWindow.Get != null && PlayerHouseNetwork.Get.IsAtualUserHouse);
				game.Frames(30);
				Assert.Equal(1, PlayerHouse.GetFloorCurrentGrade(4));
			}
		}

		// The oldest client version set in the state file between starts asks the next start to update.
		[Fact]
		public void OldestVersionSetInTheStateFileAsksToUpdate()
		{
			TwoStarts(SignInOnce, TooOldByStateFile);
		}

		private static void SignInOnce()
		{
			using (Session game = new Session(Folder))
			{
				SignedIn(game);
			}
		}

		private static void TooOldByStateFile()
		{
			string state = Path.Combine(Folder, "server.json");
			File.WriteAllText(state, File.ReadAllText(state).Replace("\"minVercode\": 0", "\"minVercode\": 1000"));
			using (Session game = new Session(Folder))
			{
				game.WaitFor(() => WindowShown(InfoWindowParameters.updateGameParameters));
			}
		}

		// A crash during loading sends the device log now and its stack with the next start's fault check.
		[Fact]
		public void CrashIsReportedNowAndAtTheNextStart()
		{
			TwoStarts(CrashWhileLoading, StartAfterCrash);
		}

		private static void CrashWhileLoading()
		{
			using (Session game = new Session(Folder))
			{
				SignedIn(game);
				Assert.True(Preloader.isLoading);
				MethodInfo handler = typeof(CrashHandler).GetMethod("OnUnhandledException", BindingFlags.NonPublic | BindingFlags.Static);
				handler.Invoke(null, new object[] { null, new UnhandledExceptionEventArgs(new InvalidOperationException("crash-in-test"), true) });
				game.WaitFor(() => game.Server.CrashReports.Any(r => r.StartsWith("device_log step ")));
				Assert.Contains("crash-in-test", SharedSettings.Get.getValue<string>("crashdump_stack", null));
			}
		}

		private static void StartAfterCrash()
		{
			using (Session game = new Session(Folder))
			{
				game.WaitFor(() => game.Server.CrashReports.Any(r => r.Contains("crash-in-test")));
				game.WaitFor(() => !SharedSettings.Get.containsData("crashdump_stack"));
				SignedIn(game);
			}
		}

		// A clock turned back warns the player; the third time it blocks the social features and reports the cheat.
		[Fact]
		public void ClockTurnedBackWarnsThenBlocks()
		{
			Isolated.OnMap(ClockTurnedBack);
		}

		private static void ClockTurnedBack(Session game)
		{
			SignedIn(game);
			for (int time = 1; time <= 2; time++)
			{
				TurnClockBack(3600);
				Assert.True(WindowShown(InfoWindowParameters.timeCheatWarningParameters));
				Assert.False(Player.Get.IsSocialBlock);
				Assert.Equal(time, UserSettingsStorage.Get.getInt(USER_SETTING.TIME_CHEATS_COUNT));
				InfoWindow.Get.Close();
				game.Frames(2);
			}
			TurnClockBack(3600);
			Assert.True(Player.Get.IsSocialBlock);
			Assert.Equal(0, UserSettingsStorage.Get.getInt(USER_SETTING.TIME_CHEATS_COUNT));
			game.WaitFor(() => WindowShown(InfoWindowParameters.timeCheatBlockParameters));
			game.WaitFor(() => ServerPlayer(game).events.Any(e => (int)e.AssociativeArray["event_id"] == (int)NETWORK_EVENTS.USER_EVENT_CHEAT
				&& (string)e.AssociativeArray["value1"] == ((int)NETWORK_CHEAT_EVENTS.USER_CHEAT_FLAG_TIME_CHEAT).ToString()));
		}

		// The clock as the next start finds it: the last visit saved that many seconds ahead of now.
		private static void TurnClockBack(long seconds)
		{
			UserSettingsStorage.Get.setLong(USER_SETTING.LAST_VISIT_TIME, GameInfo.Get.systemTime + seconds);
			UserBanManager.Get.ProcessCheckCheats();
		}

		// During a run only the commands that cannot wait go out; the rest wait for the run to end.
		[Fact]
		public void CommandsWaitDuringARun()
		{
			Isolated.Run(CommandsDuringRun);
		}

		private static void CommandsDuringRun()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => DRNetworkClient.Get.session.isValid && PlayerMotor.Get != null && PlayerMotor.Get.activeSelf);
				SignedIn(game);
				new OfflineCmdTicketList().run();
				LgAmfPingCommand ping = new LgAmfPingCommand();
				ping.run();
				int pingId = DRNetworkClient.Get.session.lastRequestId;
				game.WaitFor(() => ServerPlayer(game).lastRequestId == pingId);
				FieldInfo queue = typeof(LgAmfFatClient).GetField("offlineCommands", BindingFlags.NonPublic | BindingFlags.Instance);
				System.Collections.Generic.List<ILgNetworkCommand> waiting = (System.Collections.Generic.List<ILgNetworkCommand>)queue.GetValue(DRNetworkClient.Get);
				Assert.Single(waiting);
				Assert.IsType<OfflineCmdTicketList>(waiting[0]);
			}
		}

		// A deploy whose integrity value does not match its data blocks the player.
		[Fact]
		public void BrokenDeployBlocksThePlayer()
		{
			Isolated.Run(BrokenDeploy);
		}

		private static void BrokenDeploy()
		{
			using (Session game = new Session())
			{
				game.Server.InitSalt = "another salt";
				game.WaitFor(() => StorageManager.Get.storagesInited);
				Assert.False(DRNetworkClient.Get.deployManager.IsInit1);
				Assert.True(Player.Get.IsFullBlock);
				Assert.True(WindowShown(InfoWindowParameters.blockHashUserParameters));
			}
		}

		// A house purchase log changed behind the game's back no longer matches its hash and blocks the player.
		[Fact]
		public void ChangedPurchaseLogBlocksThePlayer()
		{
			Isolated.Run(ChangedPurchaseLog);
		}

		private static void ChangedPurchaseLog()
		{
			using (Session game = new Session())
			{
				SignedIn(game);
				PlayerTransactions.CreateTransaction(UserHouseTransaction.TransactionType.FLOOR, 4, 1, 1, 100);
				PlayerTransactions.CreateTransaction(UserHouseTransaction.TransactionType.FLOOR, 5, 1, 1, 100);
				Assert.False(Player.Get.IsFullBlock);

				UserHouseTransaction transaction = UserHouseTransactionStorage.Get.ObjectAt(0);
				transaction.money = 1;
				UserHouseTransactionStorage.Get.SaveObject(transaction);
				PlayerTransactions.CreateTransaction(UserHouseTransaction.TransactionType.FLOOR, 6, 1, 1, 100);
				Assert.True(Player.Get.IsFullBlock);
			}
		}
		// The daily save reaches the server; a profile found on another device lists its saves, and the chosen one is restored with a restart.
		[Fact]
		public void DailyBackupIsListedAndRestored()
		{
			Isolated.Run(Backup);
		}

		private static void Backup()
		{
			using (Session game = new Session())
			{
				SignedIn(game);
				int gold = PlayerMoney.Get.GetGameMoney();
				DRNetworkClient.Get.lastSaveBackupTime = GameInfo.Get.systemTime - 2 * 24 * 3600;
				NetworkBackupManager.Get.Init();
				game.WaitFor(() => ServerPlayer(game).backups.Count == 1 && LgNetworking.Get.currState == LgNetworking.States.WAITING);
				Assert.True(GameInfo.Get.systemTime - DRNetworkClient.Get.lastSaveBackupTime < 60);
				PlayerMoney.Get.AddGameMoney(500);

				ServerPlayer(game).udid = "another-device";
				DRNetworkClient.Get.reauthNeeded();
				game.WaitFor(() => BackupListWindow.Get != null);
				BackupItem item = BackupListWindow.Get.GetComponentInChildren<BackupItem>();
				Assert.Equal(Player.Get.playerData.userLevel.ToString(), item.levelLabel.text);
				game.Run("click BtnRestore");
				game.WaitFor(() => PlayerMoney.Get.GetGameMoney() == gold && DRNetworkClient.Get.session.isValid && LgNetworking.Get.currState == LgNetworking.States.WAITING);
				Assert.Null(BackupListWindow.Get);
				Assert.Equal(DeviceInfo.Get.udid, ServerPlayer(game).udid);
			}
		}

		// A purchase table changed behind the game's back no longer matches its shadow table and blocks the player.
		[Fact]
		public void ChangedShadowedTableBlocksThePlayer()
		{
			Isolated.OnMap(ChangedShadowedTable);
		}

		private static void ChangedShadowedTable(Session game)
		{
			SignedIn(game);
			ProductStorage.Get.UpdateProducts();
			game.WaitFor(() => ProductStorage.Get.Size() != 0);
			Assert.False(Player.Get.IsFullBlock);
			using (Microsoft.Data.Sqlite.SqliteConnection db = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(game.DataPath, StorageManager.USER_DB_FILE)))
			{
				db.Open();
				Microsoft.Data.Sqlite.SqliteCommand update = db.CreateCommand();
				update.CommandText = "UPDATE iap_products SET value = value || '9' WHERE field = 3;";
				Assert.NotEqual(0, update.ExecuteNonQuery());
			}
			GameManager.Get.RestartGame(false);
			game.WaitFor(() => StorageManager.Get.storagesInited);
			Assert.True(Player.Get.IsFullBlock);
		}
	}
}
