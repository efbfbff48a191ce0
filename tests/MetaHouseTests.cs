/*
 * Exercises the meta game reached from the map: story quests, holiday events, the house and PvP.
 * game.Server holds the server-side player records. Bodies act through game.Run commands and
 * singleton calls, then check both the client storages and the server record from Me: floors,
 * cards, battleLog, shieldEnd and name. NoFaultIn scans EngineLoop.Exceptions, and Now gives the
 * Unix seconds used for server times. OpenRating and GiveStars prepare PvP. The restart test
 * chains three Isolated.Run bodies over one folder named in an environment variable.
 */
using System;
using System.Linq;
using evbenia;
using Host;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Quests, holiday events, the house and PvP, from the global map.
	/// </summary>
	public class MetaHouseTests
	{
		private static GameServerPlayer Me(Session game)
		{
			// Returns the server-side record for the local player's user id, so that server state
			// can be compared with client storage.
			return game.Server.GetPlayer(Player.Get.GetUserId());
		}

		/// <summary>
		/// No script of the named part failed along the way.
		/// </summary>
		private static void NoFaultIn(string part)
		{
			// Matches on a substring of each exception's text, so "Home" also catches an exception
			// that mentions HomeWindow, for instance.
			Assert.DoesNotContain(EngineLoop.Exceptions, e => e.ToString().Contains(part));
		}

		private static double Now()
		{
			// Whole seconds since the Unix epoch from the machine's UTC clock, rounded down, so
			// 12.9 seconds past a boundary gives 12. Server-side times such as shieldEnd and
			// lastCollect are set and compared against this value, not against GameInfo's
			// systemTime.
			return Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
		}

		// ---- quests

		[Fact]
		public void LevelUpOpensTheNextStoryQuest()
		{
			Isolated.OnMap(NextStoryQuest);
		}

		private static void NextStoryQuest(Session game)
		{
			// Story quest 2 has no user record at the start. Adding 100 experience brings level 2,
			// and the record then appears because quest 1 is already complete on the map;
			// QuestWaitsForItsLink shows the opposite case.
			Assert.Null(UserQuestStorage.Get.getUserQuest(2));
			PlayerSkills.Get.Exp += 100;
			game.WaitFor(() => Player.Get.GetUserLevel() == 2);
			Assert.NotNull(UserQuestStorage.Get.getUserQuest(2));
		}

		[Fact]
		public void StoryQuestWaitsForTheQuestItFollows()
		{
			Isolated.Run(QuestWaitsForItsLink);
		}

		private static void QuestWaitsForItsLink()
		{
			using (Session game = new Session())
			{
				// This session has no map wait, so the storages must be initialised before quest
				// state is read.
				game.WaitFor(() => StorageManager.Get.storagesInited);
				Assert.False(PlayerQuest.Instance.IsQuestComplete(1));
				PlayerSkills.Get.Exp += 100;
				game.WaitFor(() => Player.Get.GetUserLevel() == 2);
				// Quest 1 is not complete, so reaching level 2 alone creates no record for quest
				// 2.
				Assert.Null(UserQuestStorage.Get.getUserQuest(2));
			}
		}

		// ---- holiday events

		[Fact]
		public void HolidayEventWindowShowsTheStepsAndFindsTheDrop()
		{
			Isolated.OnMap(HolidayEventFind);
		}

		private static void HolidayEventFind(Session game)
		{
			// Waits for the event before opening its window so that BtnEvent is present. The steps
			// show "/3" and "/1" as their needed counts. Step 1's Find closes the window, and the
			// arrow it places sits two levels under Location_1's object.
			game.WaitFor(() => PlayerHolidayEvents.Get.HaveActiveEvent());
			game.FinishTutorials();
			game.Run("click BtnEvent");
			game.WaitFor(() => HolidayEventWindow.Get != null);
			string screen = game.Screen();
			Assert.Contains("Step1/needItem: \"/3\"", screen);
			Assert.Contains("Step2/needItem: \"/1\"", screen);
			NoFaultIn("Holiday");
			game.Run("click Step1/BtnFind");
			game.WaitFor(() => HolidayEventWindow.Get == null);
			// The map points at the location where the step's item drops.
			Assert.Equal("Location_1", Commands.Find("ArrowContainer(Clone)").transform.parent.parent.name);
		}

		/// <summary>
		/// A Forest run passes the level's amulet drop: the part lands in the run's bonus.
		/// </summary>
		[Fact]
		public void ForestRunDropsAnAmuletPart()
		{
			Isolated.OnMap(AmuletDrop);
		}

		/// <summary>
		/// Enters location 1, reveals Play, and starts the run. The wait ends once the run's result
		/// bonus counts exactly one item 600.
		/// </summary>
		private static void AmuletDrop(Session game)
		{
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == GlobalMap.Get.mapAnchors.GetAnchorForLocation(1), 300);
			game.Run("click Locations/Location_1/BtnEnter");
			game.Run("click backgroundTouchCatcher");
			game.Run("click BtnPlay");
			game.StartRun();
			game.WaitFor(() => RunModeBonusManager.Get.GetCountItemsInResultBonus(600) == 1);
		}

		[Fact]
		public void EndedHolidayEventIsClosed()
		{
			Isolated.OnMap(HolidayEventEnds);
		}

		/// <summary>
		/// Setting the event's end one second before the game's system time deactivates it. The
		/// window still opens, but with its event slot inactive and no step rows.
		/// </summary>
		private static void HolidayEventEnds(Session game)
		{
			game.WaitFor(() => PlayerHolidayEvents.Get.HaveActiveEvent());
			game.FinishTutorials();
			HolidayEventStorage.Get.GetEvent(1).timeEnd = GameInfo.Get.systemTime - 1;
			game.WaitFor(() => !PlayerHolidayEvents.Get.HaveActiveEvent());
			game.Run("click BtnEvent");
			game.WaitFor(() => HolidayEventWindow.Get != null);
			Assert.False(HolidayEventWindow.Get.eventSlot.gameObject.activeSelf);
			Assert.DoesNotContain("Step1", game.Screen());
		}

		[Fact]
		public void HolidayEventEndingWhileItsWindowIsOpenLeavesTheWindowOpen()
		{
			Isolated.OnMap(HolidayEventEndsInItsWindow);
		}

		private static void HolidayEventEndsInItsWindow(Session game)
		{
			game.WaitFor(() => PlayerHolidayEvents.Get.HaveActiveEvent());
			game.FinishTutorials();
			game.Run("click BtnEvent");
			game.WaitFor(() => HolidayEventWindow.Get != null);
			// The event ends while its window is already open; 30 further frames must leave the
			// window in place.
			HolidayEventStorage.Get.GetEvent(1).timeEnd = GameInfo.Get.systemTime - 1;
			game.WaitFor(() => !PlayerHolidayEvents.Get.HaveActiveEvent());
			game.Frames(30);
			Assert.NotNull(HolidayEventWindow.Get);
		}

		// ---- the house

		[Fact]
		public void HomeOpensFromTheMapAndBuysACard()
		{
			Isolated.OnMap(HomeBuysACard);
		}

		/// <summary>
		/// The house tutorial is marked complete so that BtnHome opens the house, and 500 gold is
		/// added. The first visit gives the server floor 4 at grade 0 and card 10, and the first
		/// local floor entry is floor 4. Buying Row1/Card2 adds card 11 on both sides and costs 50
		/// gold.
		/// </summary>
		private static void HomeBuysACard(Session game)
		{
			game.FinishTutorials();
			UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE, 1);
			PlayerMoney.Get.AddGameMoney(500, false);
			int gold = PlayerMoney.Get.GetGameMoney();
			game.Run("click BtnHome");
			game.WaitFor(() => HomeWindow.Get != null);
			// The first visit takes the base floor, with its default card.
			Assert.Equal(0, Me(game).floors[4]);
			Assert.Equal(0, Me(game).cards[10]);
			Assert.Equal(4, UserHouseFloorStorage.Get.ObjectAt(0).floorId);
			game.Run("click Home/Picker/Row1/Card2/Face/BtnBuy");
			game.WaitFor(() => UserHouseCardStorage.Get.GetHouseCardDataByCardId(11) != null);
			Assert.Equal(0, Me(game).cards[11]);
			Assert.Equal(gold - 50, PlayerMoney.Get.GetGameMoney());
			NoFaultIn("Home");
		}

		[Fact]
		public void FloorUpgradeIsConfirmedAndPaid()
		{
			Isolated.OnMap(FloorUpgrade);
		}

		private static void FloorUpgrade(Session game)
		{
			// OpenHome(500) opens the house with that much gold to spend. The upgrade's
			// confirmation window must be answered before anything is paid, and the floor's grade
			// reaches 1 on both sides.
			game.OpenHome(500);
			game.Run("click BtnUpgradeFloor");
			game.WaitFor(() => game.Screen().Contains("InfoWindowItemBuy/BtnOk"));
			game.Run("click InfoWindowItemBuy/BtnOk");
			game.WaitFor(() => PlayerHouse.GetFloorCurrentGrade(4) == 1);
			Assert.Equal(1, Me(game).floors[4]);
			Assert.Equal(400, PlayerMoney.Get.GetGameMoney());
		}

		[Fact]
		public void CardBuyWithTooLittleGoldSendsNothing()
		{
			Isolated.OnMap(CardBuyTooPoor);
		}

		private static void CardBuyTooPoor(Session game)
		{
			// With only 10 gold, the card buy sends nothing. 60 frames give any request time to
			// land before the server, the storage and the balance are checked.
			game.OpenHome(10);
			game.Run("click Home/Picker/Row1/Card2/Face/BtnBuy");
			game.Frames(60);
			Assert.False(Me(game).cards.ContainsKey(11));
			Assert.Null(UserHouseCardStorage.Get.GetHouseCardDataByCardId(11));
			Assert.Equal(10, PlayerMoney.Get.GetGameMoney());
		}

		[Fact]
		public void HomeStaysLockedBeforeTheFirstRobbery()
		{
			Isolated.OnMap(HomeLocked);
		}

		private static void HomeLocked(Session game)
		{
			// The house tutorial setting is left unset here, so BtnHome shows the PvP lock window
			// instead. 30 frames make sure the house window never opens, and the server has no
			// floors because no first visit happened.
			game.FinishTutorials();
			game.Run("click BtnHome");
			game.WaitFor(() => game.Screen().Contains("InfoWindowPvpLock"));
			game.Frames(30);
			Assert.Null(HomeWindow.Get);
			Assert.Empty(Me(game).floors);
		}

		[Fact]
		public void HouseIncomeIsPaidOnTheMap()
		{
			Isolated.OnMap(HouseIncome);
		}

		private static void HouseIncome(Session game)
		{
			int gold = PlayerMoney.Get.GetGameMoney();
			// Floor 4 at grade 2 yields 30 gold an hour; two hours have passed.
			Me(game).floors[4] = 2;
			// lastCollect is set two hours back from Now(), so that floor 4 at grade 2 has earned
			// 2 × 30 = 60 gold when GetHouseProfit asks for it.
			Me(game).lastCollect = Now() - 2 * 3600;
			PlayerHouseNetwork.Get.GetHouseProfit();
			game.WaitFor(() => PlayerMoney.Get.GetGameMoney() == gold + 60);
			Assert.Contains("HouseProfitNotify", game.Screen());
		}

		// ---- PvP

		/// <summary>
		/// Opens the PvP rating from the map, giving the player a PvP name first; the robbery
		/// tutorial, which sends a first PvP straight into a robbery, is done.
		/// </summary>
		private static void OpenRating(Session game)
		{
			// The tutorial is found by its "pvp_robbery" key and force-finished. The name "Tester"
			// entered here is what Robbery and BattleLog later expect on the server and in the log
			// line.
			PlayerTutorials.Instance.ForceFinilizeTutorial(TutorialStorage.Get.GetTutorialData("pvp_robbery").Id);
			game.Run("click BtnPVP");
			game.WaitFor(() => EnterPvPNameWindow.Get != null);
			game.Run("input InputName Tester");
			game.Run("click BtnOk");
			game.WaitFor(() => RatingPVPWindow.Get != null);
		}

		/// <summary>
		/// Marks the house tutorial complete and sets both the STAR_MAX skill and the current stars
		/// to the given count. A robbery spends 10 stars, as Robbery's drop from 30 to 20 shows, so
		/// GiveStars(10) is exactly enough for one.
		/// </summary>
		private static void GiveStars(int stars)
		{
			UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE, 1);
			PlayerSkills.Get.SetSkill("STAR_MAX", stars);
			PlayerSkills.Get.CurrentStars = stars;
		}

		[Fact]
		public void FirstPvPIsARobberyWhoseTutorialPointsAtItsStart()
		{
			Isolated.OnMap(RobberyTutorial);
		}

		/// <summary>
		/// Unlike OpenRating, this body leaves the robbery tutorial unfinished, so after the name
		/// is entered the PvP window opens with the tutorial showing. BtnStart both hides the
		/// tutorial and marks it complete before the run loads.
		/// </summary>
		private static void RobberyTutorial(Session game)
		{
			// the map's first tutorial, the room's, is done
			game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 300);
			ScreenManager.Get.tutorial.FinalizeCurrentTutorial();
			GiveStars(30);
			game.Run("click BtnPVP");
			game.WaitFor(() => EnterPvPNameWindow.Get != null);
			game.Run("input InputName Tester");
			game.Run("click BtnOk");
			game.WaitFor(() => EnterPVPWindow.Get != null && ScreenManager.Get.tutorial.IsShow());
			Assert.Contains("TutorialText: \"Start the robbery\"", game.Screen());
			game.Run("click BtnStart");
			Assert.False(ScreenManager.Get.tutorial.IsShow());
			Assert.True(PlayerTutorials.Instance.CheckTutorialComplete("pvp_robbery"));
			// the tutorial's robbery runs the level its fake house names
			game.WaitFor(() => RunLoadingInfo.loadingInfo.IsLoaded && RunWndPauseBuy.Get != null);
		}

		// The player's folder shared by the starts of the robbery tutorial's restart test.
		private const string FolderVariable = "META_HOUSE_TESTS_FOLDER";

		/// <summary>
		/// A player who quit while the robbery tutorial pointed at its start is pointed there
		/// again at the next start, and the robbery runs.
		/// </summary>
		[Fact]
		public void RobberyTutorialLeftAtItsStartResumesAfterARestart()
		{
			// The three bodies share one data folder through this variable and must run in order:
			// intro, the tutorial left at its start, then the restart.
			Environment.SetEnvironmentVariable(FolderVariable, Session.NewDataPath());
			Isolated.Run(IntroForRestart);
			Isolated.Run(RobberyTutorialLeft);
			Isolated.Run(RobberyTutorialResumed);
		}

		private static void IntroForRestart()
		{
			Session.FinishIntro(Environment.GetEnvironmentVariable(FolderVariable));
		}

		private static void RobberyTutorialLeft()
		{
			// The session is disposed while the tutorial is pointing at the robbery's start, so
			// the next session finds it unfinished.
			using (Session game = new Session(Environment.GetEnvironmentVariable(FolderVariable)))
			{
				game.WaitForMap();
				game.WaitFor(() => ScreenManager.Get.tutorial.IsShow(), 300);
				ScreenManager.Get.tutorial.FinalizeCurrentTutorial();
				game.Run("click BtnPVP");
				game.WaitFor(() => EnterPvPNameWindow.Get != null);
				game.Run("input InputName Tester");
				game.Run("click BtnOk");
				game.WaitFor(() => EnterPVPWindow.Get != null && ScreenManager.Get.tutorial.IsShow());
			}
		}

		private static void RobberyTutorialResumed()
		{
			using (Session game = new Session(Environment.GetEnvironmentVariable(FolderVariable)))
			{
				game.WaitForMap();
				// No name is entered this time: the name saved in the previous session takes
				// BtnPVP straight to the PvP window with the tutorial showing.
				game.Run("click BtnPVP");
				game.WaitFor(() => EnterPVPWindow.Get != null && ScreenManager.Get.tutorial.IsShow());
				Assert.Contains("TutorialText: \"Start the robbery\"", game.Screen());
				game.Run("click BtnStart");
				Assert.True(PlayerTutorials.Instance.CheckTutorialComplete("pvp_robbery"));
				game.WaitFor(() => RunLoadingInfo.loadingInfo.IsLoaded && RunWndPauseBuy.Get != null);
			}
		}

		[Fact]
		public void RobberyFromTheMapIsFoughtAndRecorded()
		{
			Isolated.OnMap(Robbery);
		}

		/// <summary>
		/// Names the player, reads the rating list, and opens a robbery against defender uid 1001.
		/// Starting it costs 10 stars and records one battle on the server. Showing ExitLocationHUD
		/// stands for reaching the exit, which finishes the battle with result 1 and gives the
		/// player honour equal to the battle's rewardHonor. Taking the reward returns the player to
		/// the map.
		/// </summary>
		private static void Robbery(Session game)
		{
			game.FinishTutorials();
			GiveStars(30);
			OpenRating(game);
			Assert.Equal("Tester", Me(game).name);
			Assert.Contains("1. Bjorn 800", game.Screen());
			game.Run("click BtnRob");
			game.WaitFor(() => EnterPVPWindow.Get != null);
			Assert.Contains("enemyName: \"Ragnar\"", game.Screen());
			// The mastery reward against a rating 300 above the player's.
			Assert.Contains("specialItemLabel: \"0 - 30\"", game.Screen());
			game.Run("click BtnStart");
			game.WaitFor(() => RunLoadingInfo.loadingInfo.IsLoaded && RunWndPauseBuy.Get != null);
			Assert.Equal(20, PlayerSkills.Get.CurrentStars);
			// Single both fetches the battle and fails if the start recorded any number other than
			// one.
			GameServerBattle battle = Me(game).battleLog.Single();
			Assert.Equal(1001, battle.defenderUid);
			game.Run("click BtnContinue");
			game.WaitFor(() => EnterPVPWindow.Get == null);
			// The runner reaches the exit.
			ExitLocationHUD.Show(MissionsManager.instance.GetCurrentQuestId(), PlayerLevelInfo.Get.CurrentLocationId, MazeGenerator.MazeGen.GetLastLevelId, 12, false);
			game.WaitFor(() => battle.finished);
			Assert.Equal(1, battle.result);
			NoFaultIn("PVP");
			game.WaitFor(() => PlayerHouseNetwork.Get.PlayerRaiting.honor == battle.rewardHonor);
			Assert.True(battle.rewardHonor > 0);
			// The reward is taken and the player is back on the map.
			game.WaitFor(() => ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.STATISTIC_SHOWN);
			game.Run("click backgroundTouchCatcher");
			game.Run("click btnGetReward");
			game.WaitFor(() => ScreenManager.Get.activeScreen is GlobalMapScreen && ExitLocationHUD.Get == null);
		}

		/// <summary>
		/// A robbery of a floor whose cards name no runner level plays the PvP level the game falls
		/// back to, over its coins to its final gate, and the battle is finished on the server with
		/// their gold.
		/// </summary>
		[Fact]
		public void RobberyOfAFloorWithNoRunnerLevelPlaysTheDefaultPvPLevel()
		{
			Isolated.OnMap(DefaultPvPLevel);
		}

		/// <summary>
		/// The defender's house is cut down to floor 5 at grade 0 with card 12, which gives no
		/// runner level, and the run is then expected to load level 973. The wait ends once the
		/// level's total score is positive and matched by the current score. The final gate then
		/// finishes the battle on the server with some money.
		/// </summary>
		private static void DefaultPvPLevel(Session game)
		{
			game.FinishTutorials();
			// Ragnar's house: the Tower floor alone, with its card, which gives no PVP_RUNNER_LEVEL.
			GameServerPlayer ragnar = game.Server.GetPlayer(1001);
			ragnar.floors.Clear();
			ragnar.floors[5] = 0;
			ragnar.cards.Clear();
			ragnar.cards[12] = 0;
			GiveStars(10);
			OpenRating(game);
			game.Run("click BtnRob");
			game.WaitFor(() => EnterPVPWindow.Get != null);
			game.Run("click BtnStart");
			game.WaitFor(() => RunLoadingInfo.loadingInfo.IsLoaded && RunWndPauseBuy.Get != null);
			Assert.Equal(973, MazeGenerator.MazeGen.GetLastLevelId);
			game.Run("click BtnContinue");
			// the runner passes the level's coins, whose gold the robbery takes
			game.WaitFor(() => LevelState.Get.TotalScore > 0 && PlayerLevelInfo.Get.currentScore == LevelState.Get.TotalScore, 900);
			game.EnterFinalGate();
			GameServerBattle battle = Me(game).battleLog.Single();
			game.WaitFor(() => battle.finished);
			Assert.True(battle.money > 0);
		}

		[Fact]
		public void RunInOwnHouseStartsNoBattle()
		{
			Isolated.OnMap(OwnHouseRun);
		}

		/// <summary>
		/// BtnEnterHome starts a run whose PvP load info is marked as an attack on the player's own
		/// house. Finishing it through ExitLocationHUD leaves the server's battle log empty.
		/// </summary>
		private static void OwnHouseRun(Session game)
		{
			game.FinishTutorials();
			UserSettingsStorage.Get.setInt(USER_SETTING.PLAYER_HOUSE_TUTORIAL_COMPLETE, 1);
			game.Run("click BtnHome");
			game.WaitFor(() => HomeWindow.Get != null);
			game.Run("click BtnEnterHome");
			game.WaitFor(() => ScreenManager.Get.isRunMode && MazeGenerator.Get.PvPLoadInfo != null);
			Assert.True(MazeGenerator.Get.PvPLoadInfo.isAttackSelf);
			ExitLocationHUD.Show(MissionsManager.instance.GetCurrentQuestId(), PlayerLevelInfo.Get.CurrentLocationId, MazeGenerator.MazeGen.GetLastLevelId, 12, false);
			game.WaitFor(() => ExitLocationHUD.Get != null && ExitLocationHUD.Get.State == ExitLocationHUD.ExitLocationStates.STATISTIC_SHOWN);
			Assert.Empty(Me(game).battleLog);
		}

		[Fact]
		public void AttackOnAShieldedPlayerIsRefused()
		{
			Isolated.OnMap(ShieldedEnemy);
		}

		private static void ShieldedEnemy(Session game)
		{
			game.FinishTutorials();
			GiveStars(30);
			OpenRating(game);
			game.Run("click BtnRob");
			game.WaitFor(() => EnterPVPWindow.Get != null);
			// The defender's shield goes up after the PvP window is open but before Start, so the
			// refusal must come when Start is pressed. Stars stay at 30, and no battle or PvP load
			// info is created.
			game.Server.GetPlayer(1001).shieldEnd = Now() + 3600;
			game.Run("click BtnStart");
			game.WaitFor(() => game.Screen().Contains("Your shield is on"));
			Assert.Equal(30, PlayerSkills.Get.CurrentStars);
			Assert.Empty(Me(game).battleLog);
			Assert.Null(MazeGenerator.Get.PvPLoadInfo);
		}

		[Fact]
		public void ShortPvPNameIsRefused()
		{
			Isolated.OnMap(ShortName);
		}

		/// <summary>
		/// "Abc" is refused with an error. After 30 frames the name window is still open, the
		/// player is not marked as named for PvP, the server name is unchanged, and no rating
		/// window opens.
		/// </summary>
		private static void ShortName(Session game)
		{
			game.FinishTutorials();
			string name = Me(game).name;
			game.Run("click BtnPVP");
			game.WaitFor(() => EnterPvPNameWindow.Get != null);
			game.Run("input InputName Abc");
			game.Run("click BtnOk");
			game.WaitFor(() => game.Screen().Contains("This name cannot be used"));
			game.Frames(30);
			Assert.NotNull(EnterPvPNameWindow.Get);
			Assert.False(Player.Get.IsNamePlayerChangeForPvP());
			Assert.Equal(name, Me(game).name);
			Assert.Null(RatingPVPWindow.Get);
		}

		[Fact]
		public void ShieldIsBoughtFromTheMapForGems()
		{
			Isolated.OnMap(ShieldBuy);
		}

		private static void ShieldBuy(Session game)
		{
			// the card tutorial done shows the shield
			PlayerTutorials.Instance.ForceFinilizeTutorial(42);
			game.FinishTutorials();
			// 20 gems are added to the balance; the final check expects 15 left after buying the
			// first mini shop item.
			PlayerMoney.Get.AddRealMoney(20, false);
			game.Run("click BtnAddShield");
			game.WaitFor(() => MiniShop.Get != null);
			game.Run("click MiniShop/Scroller/Grid/000/BtnBuy");
			game.WaitFor(() => game.Screen().Contains("InfoWindowItemBuy/BtnOk"));
			game.Run("click InfoWindowItemBuy/BtnOk");
			game.WaitFor(() => UserSettingsStorage.Get.getLong(USER_SETTING.PLAYER_SHIELD_END) > 0);
			// The shield end saved locally must equal the server's, and be more than 23 hours past
			// Now().
			Assert.Equal((long)Me(game).shieldEnd, UserSettingsStorage.Get.getLong(USER_SETTING.PLAYER_SHIELD_END));
			Assert.True(Me(game).shieldEnd > Now() + 23 * 3600);
			Assert.Equal(15, PlayerMoney.Get.GetRealMoney());
		}

		/// <summary>
		/// The shield tutorial, which follows the quest "Traps", puts up the base shield at its
		/// start, for no gems.
		/// </summary>
		[Fact]
		public void ShieldTutorialPutsUpTheBaseShield()
		{
			Isolated.OnMap(ShieldTutorial);
		}

		private static void ShieldTutorial(Session game)
		{
			game.FinishTutorials();
			PlayerMetaQuest.Get.CheckAddNewUserQuest();
			// Marking meta quest 3 as rewarded and rebuilding the panel is what brings up the
			// shield tutorial. Its shield goes up on both sides, and the gem balance stays at 0.
			UserMetaQuestData traps = UserMetaQuestStorage.Get.GetUserQuest(3);
			traps.state = (int)MetaQuestState.CompleteAndTakeReward;
			UserMetaQuestStorage.Get.SaveObject(traps);
			MapHUD.Get.UpdateQuestPanel();
			game.WaitFor(() => game.Screen().Contains("A shield guards your house"), 60);
			game.WaitFor(() => UserSettingsStorage.Get.getLong(USER_SETTING.PLAYER_SHIELD_END) > 0);
			Assert.True(Me(game).shieldEnd > Now() + 23 * 3600);
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
		}

		[Fact]
		public void BattleLogListsTheRobberiesOfTheHouse()
		{
			Isolated.OnMap(BattleLog);
		}

		private static void BattleLog(Session game)
		{
			game.FinishTutorials();
			// A finished, won battle with 25 gold is built by attacker uid 1002 against the
			// player. It is appended to the server log before the rating opens, and its honour is
			// left unset, so the log line reads 0 honour.
			GameServerBattle battle = new GameServerBattle();
			battle.battleId = 77;
			battle.attackerUid = 1002;
			battle.defenderUid = Me(game).uid;
			battle.finished = true;
			battle.result = 1;
			battle.money = 25;
			Me(game).battleLog.Add(battle);
			OpenRating(game);
			game.Run("click BtnLog");
			game.WaitFor(() => game.Screen().Contains("Battle log"));
			Assert.Contains("Freya robbed Tester and won: 0 honour, 25 gold", game.Screen());
		}
	}
}
