/*
 * Each Fact passes a private static scenario to Isolated.Run, and each scenario opens its Session
 * through Loaded, which returns only once StorageManager reports its storages inited; the using
 * block disposes the session at the end. Scenarios act through the storages' Get singletons and
 * then check the result in three ways: through the storage's own lookups and indexes, by reading
 * the SQLite user file directly with SqlValue or changing it with Sql, and through Reload, which
 * rebuilds a storage from that file. NewArtikul puts a user item row in place with fixed field
 * values, and later checks compare against them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Amf;
using evbenia;
using evbenia.network;
using Microsoft.Data.Sqlite;
using player;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The data layer the jobs rest on: the deploy read from AMF3, the user tables in SQLite, the
	/// indexes kept in step with them, and the dump and sync of the backup.
	/// </summary>
	public class DataTests
	{
		/// <summary>
		/// WaitFor blocks until storagesInited is set, so no scenario below starts against a
		/// storage that is still loading.
		/// </summary>
		private static Session Loaded()
		{
			Session game = new Session();
			game.WaitFor(() => StorageManager.Get.storagesInited);
			return game;
		}

		/// <summary>
		/// Reads the storage again from the user file, as a later start does.
		/// </summary>
		private static void Reload(AbstractStorage storage)
		{
			// Clear comes before Init, so after a reload the rows and indexes come from the file
			// alone and a value held only in memory cannot pass a check.
			storage.Clear();
			storage.Init();
		}

		/// <summary>
		/// The fixed values are checked after reloads and syncs: timeExpire has a fractional part,
		/// cTime may be passed beyond int range (as 1700000000123L is), and refId follows the
		/// artikul id, so 158 gives 9158.
		/// </summary>
		private static UserArtikulData NewArtikul(int artikulId, int cnt, long cTime)
		{
			UserArtikulData item = UserArtikulsStorage.Get.MakeNewObject();
			item.artikulId = artikulId;
			item.cnt = cnt;
			item.grade = 1;
			item.timeExpire = 1700000123.25;
			item.cTime = cTime;
			item.refId = 9000 + artikulId;
			UserArtikulsStorage.Get.SaveObject(item);
			return item;
		}

		/// <summary>
		/// The ?? turns a null from SearchList into an empty list, so Contains and DoesNotContain
		/// can run on a type that has no rows.
		/// </summary>
		private static List<UserArtikulData> ByType(int type)
		{
			return UserArtikulsStorage.Get.SearchList((int)UserArtikulsStorage.INDICES.TYPE, type) ?? new List<UserArtikulData>();
		}

		/// <summary>
		/// Pooling=False closes the connection for real at the end of the using, so no pooled
		/// handle keeps the user file open; ExecuteScalar gives the first column of the first row,
		/// and the result is compared as text, so a COUNT(*) of none is "0".
		/// </summary>
		private static string SqlValue(Session game, string sql)
		{
			using (SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(game.DataPath, StorageManager.USER_DB_FILE) + ";Pooling=False"))
			{
				db.Open();
				SqliteCommand command = db.CreateCommand();
				command.CommandText = sql;
				object value = command.ExecuteScalar();
				return value == null ? null : value.ToString();
			}
		}

		/// <summary>
		/// The assert fails the test when the statement changes no row, so an UPDATE or DELETE
		/// aimed at a wrong id or field cannot pass without effect.
		/// </summary>
		private static void Sql(Session game, string sql)
		{
			using (SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(game.DataPath, StorageManager.USER_DB_FILE) + ";Pooling=False"))
			{
				db.Open();
				SqliteCommand command = db.CreateCommand();
				command.CommandText = sql;
				Assert.NotEqual(0, command.ExecuteNonQuery());
			}
		}

		// ---- the deploy, read from AMF3 ----

		[Fact]
		public void DeployTableIsReadFromTheDownloadedFileWithItsSubTables()
		{
			Isolated.Run(DeployTable);
		}

		private static void DeployTable()
		{
			using (Session game = Loaded())
			{
				// The path uses the version the deploy manager holds, so the file read is the
				// deploy this session has on disk.
				string file = Path.Combine(game.DataPath, "Deploy", LgAmfFatClient.Get.deployManager.version, "data.amf3");
				AmfStorageReader reader = new AmfStorageReader();
				reader.Init(file);
				// A fresh ArtikulsStorage rather than ArtikulsStorage.Get, so every count below
				// comes from this one file.
				ArtikulsStorage items = new ArtikulsStorage();
				items.Init(reader);

				using (JsonDocument catalogue = JsonDocument.Parse(File.ReadAllText(game.Server.CataloguePath)))
				{
					JsonElement root = catalogue.RootElement;
					// The row count must equal the catalogue's artifact_artikuls array, so a
					// dropped or duplicated row fails before the per-row checks.
					Assert.Equal(root.GetProperty("artifact_artikuls").GetArrayLength(), items.Size());
					foreach (JsonElement row in root.GetProperty("artifact_artikuls").EnumerateArray())
					{
						ArtikulData item = items.artikul(row.GetProperty("id").GetInt32());
						Assert.Equal(row.GetProperty("type_id").GetInt32(), item.typeID);
						Assert.Equal(row.GetProperty("price").GetInt32(), item.price);
						Assert.Contains(item, items.artikulsByType(item.typeID));
						// Each sub-table count is the number of catalogue rows whose artikul_id is
						// the item's id, so every skill, grade and action row must be attached to
						// its own item and to no other.
						Assert.Equal(root.GetProperty("artifact_artikul_skills").EnumerateArray().Count(s => s.GetProperty("artikul_id").GetInt32() == item.id), item.skills.Count);
						Assert.Equal(root.GetProperty("artifact_artikul_grades").EnumerateArray().Count(s => s.GetProperty("artikul_id").GetInt32() == item.id), item.grades.Count);
						Assert.Equal(root.GetProperty("artifact_artikul_actions").EnumerateArray().Count(s => s.GetProperty("artikul_id").GetInt32() == item.id), item.actions.Count);
					}
				}
				Assert.Equal("DAMAGE", items.artikul(157).skills[1].skillId);
				Assert.Equal(9, (int)items.artikul(157).skills[1].value);
				// An id that is not in the deploy gives null.
				Assert.Null(items.artikul(999999));

				// an older deploy: a column and the sub-tables missing leave their defaults
				Amf3Array bare = new Amf3Array();
				// The row has only id and type_id, is keyed by its id as text, and the top array
				// holds no skill, grade or action tables.
				bare.AssociativeArray["id"] = 5;
				bare.AssociativeArray["type_id"] = 2;
				Amf3Array rows = new Amf3Array();
				rows.AssociativeArray["5"] = bare;
				Amf3Array older = new Amf3Array();
				older.AssociativeArray["artifact_artikuls"] = rows;
				// The same reader is initialised again, this time from an in-memory array instead
				// of a file path.
				reader.Init(older);
				ArtikulsStorage few = new ArtikulsStorage();
				few.Init(reader);
				Assert.Equal(1, few.Size());
				Assert.Equal(0, few.artikul(5).price);
				Assert.Empty(few.artikul(5).skills);
				// The type index is filled even for a row that lacks most columns.
				Assert.Equal(new[] { few.artikul(5) }, few.artikulsByType(2));
			}
		}

		[Fact]
		public void ItemsTheShopDoesNotOfferAreLeftOutOfThePacketIndex()
		{
			Isolated.Run(PacketExclusion);
		}

		private static void PacketExclusion()
		{
			using (Session game = Loaded())
			{
				List<ArtikulData> offered = ArtikulsStorage.Get.artikulsByPacketId(0);
				// At least one item must be offered, or the DoesNotContain checks below would hold
				// for any list.
				Assert.NotEmpty(offered);
				// the excluded key files nothing, so no list holds the hidden items
				Assert.Null(ArtikulsStorage.Get.artikulsByPacketId(-1));
				// Every item of types 23 and 24 must have ARTIFACT_NOT_SHOW_IN_STORE_FLAG set (a
				// nonzero bitwise AND) and be missing from the offered list.
				foreach (ArtikulData item in ArtikulsStorage.Get.artikulsByType(23).Concat(ArtikulsStorage.Get.artikulsByType(24)))
				{
					Assert.NotEqual(0, item.flags & ArtikulData.ARTIFACT_NOT_SHOW_IN_STORE_FLAG);
					Assert.DoesNotContain(item, offered);
				}
				// Unflagged items 158 and 11 stay in the list, so only flagged rows are excluded.
				Assert.Contains(ArtikulsStorage.Get.artikul(158), offered);
				Assert.Contains(ArtikulsStorage.Get.artikul(11), offered);
			}
		}

		// ---- the indexes ----

		private sealed class SkillIndex : HashMultiIndex<ArtikulData, string>
		{
			/// <summary>
			/// A HashSet collapses repeated skill ids, so an item with the same skill twice is
			/// filed once under it; an item with no skills gives null, not an empty set.
			/// </summary>
			public override HashSet<string> GetIndexSet(ArtikulData data)
			{
				return data.skills.Count == 0 ? null : new HashSet<string>(data.skills.Select(s => s.skillId));
			}
		}

		private sealed class PriceAtLeast : CheckUniqueIndex<ArtikulData, int>
		{
			/// <summary>
			/// The predicate CheckUniqueIndex tests each row against: a row passes when its price
			/// is at least the searched value.
			/// </summary>
			public override bool Check(ArtikulData data, int value)
			{
				return data.price >= value;
			}
		}

		[Fact]
		public void MultiIndexFilesARowUnderEachKeyAndCheckIndexScansTheRows()
		{
			Isolated.Run(MultiAndCheck);
		}

		private static void MultiAndCheck()
		{
			using (Session game = Loaded())
			{
				ArtikulData sword = ArtikulsStorage.Get.artikul(157);
				ArtikulData armour = ArtikulsStorage.Get.artikul(143);
				ArtikulData potion = ArtikulsStorage.Get.artikul(11);
				SkillIndex bySkill = new SkillIndex();
				bySkill.AddObject(sword);
				bySkill.AddObject(armour);
				bySkill.AddObject(potion);
				// Sword is filed under DAMAGE and armour under ENERGY_MAX, each with a single row.
				Assert.Equal(new[] { sword }, bySkill.Search(null, "DAMAGE"));
				Assert.Equal(new[] { armour }, bySkill.Search(null, "ENERGY_MAX"));

				// a row whose keys changed is filed under the new keys only
				armour.skills.Add(sword.skills[0]);
				bySkill.UpdateObject(armour);
				Assert.Equal(new[] { sword, armour }, bySkill.Search(null, "DAMAGE"));
				bySkill.RemoveObject(sword);
				bySkill.RemoveObject(armour);
				// Once both rows are removed, Search gives null rather than an empty list for keys
				// with no rows left.
				Assert.Null(bySkill.Search(null, "DAMAGE"));
				Assert.Null(bySkill.Search(null, "ENERGY_MAX"));

				// Search must return the first row in list order for which Check holds: with 1,
				// sword fails and potion is first; with 31, only item 158 passes; with 1000, none
				// does and null comes back.
				List<ArtikulData> rows = new List<ArtikulData> { sword, potion, ArtikulsStorage.Get.artikul(158) };
				PriceAtLeast byPrice = new PriceAtLeast();
				Assert.Same(potion, byPrice.Search(rows, 1));
				Assert.Same(ArtikulsStorage.Get.artikul(158), byPrice.Search(rows, 31));
				Assert.Null(byPrice.Search(rows, 1000));
			}
		}

		[Fact]
		public void SavingARowWithAChangedKeyMovesItInEveryIndex()
		{
			Isolated.Run(IndexesFollowSaves);
		}

		private static void IndexesFollowSaves()
		{
			using (Session game = Loaded())
			{
				int size = UserArtikulsStorage.Get.Size();
				UserArtikulData item = NewArtikul(158, 1, 5);
				Assert.Same(item, UserArtikulsStorage.Get.GetArtikul(158));
				Assert.Contains(item, ByType(1));

				// Saving the same object after changing artikulId must update it, not insert it:
				// the size rises by one only for the first save, and the row moves from the 158
				// and type-1 entries to 20 and type 2.
				item.artikulId = 20;
				UserArtikulsStorage.Get.SaveObject(item);
				Assert.Equal(size + 1, UserArtikulsStorage.Get.Size());
				Assert.Null(UserArtikulsStorage.Get.GetArtikul(158));
				Assert.Same(item, UserArtikulsStorage.Get.GetArtikul(20));
				Assert.DoesNotContain(item, ByType(1));
				Assert.Contains(item, ByType(2));
				Assert.Same(item, UserArtikulsStorage.Get.ObjectById(item.Id));

				UserArtikulsStorage.Get.RemoveObject(item);
				Assert.Equal(size, UserArtikulsStorage.Get.Size());
				Assert.Null(UserArtikulsStorage.Get.GetArtikul(20));
				Assert.Null(UserArtikulsStorage.Get.ObjectById(item.Id));
				Assert.DoesNotContain(item, ByType(2));
				// refId kept its first value, 9158, when artikulId changed, and after removal the
				// REF index gives null for it as well.
				Assert.Null(UserArtikulsStorage.Get.SearchItemIntKey((int)UserArtikulsStorage.INDICES.REF, item.refId));
			}
		}

		// ---- the user tables in SQLite ----

		[Fact]
		public void UserRowsAreSavedUpdatedAndDeletedInTheUserFile()
		{
			Isolated.Run(SaveUpdateDelete);
		}

		private static void SaveUpdateDelete()
		{
			using (Session game = Loaded())
			{
				int size = UserArtikulsStorage.Get.Size();
				UserArtikulData kept = NewArtikul(158, 2, 1700000000123L);
				UserArtikulData dropped = NewArtikul(472, 1, 7);
				kept.cnt = 5;
				UserArtikulsStorage.Get.SaveObject(kept);
				UserArtikulsStorage.Get.RemoveObject(dropped);
				// user_artikuls holds one (id, field, value) row per field of an item: field 1 is
				// cnt, so the update shows as the text "5", and a removed item leaves none of its
				// rows.
				Assert.Equal("5", SqlValue(game, "SELECT value FROM user_artikuls WHERE id=" + kept.Id + " AND field=1"));
				Assert.Equal("0", SqlValue(game, "SELECT COUNT(*) FROM user_artikuls WHERE id=" + dropped.Id));

				Reload(UserArtikulsStorage.Get);
				Assert.Equal(size + 1, UserArtikulsStorage.Get.Size());
				UserArtikulData read = UserArtikulsStorage.Get.GetArtikul(158);
				// The reload builds a new object from the file, so equal values here show what was
				// written, not the object saved earlier.
				Assert.NotSame(kept, read);
				Assert.Equal(kept.Id, read.Id);
				Assert.Equal(5, read.cnt);
				Assert.Equal(1, read.grade);
				Assert.Equal(1700000123.25, read.timeExpire);
				Assert.Equal(1700000000123L, read.cTime);
				Assert.Equal(9158, read.refId);
				Assert.Null(UserArtikulsStorage.Get.GetArtikul(472));
				// NextId is worked out from the rows the file still holds: with dropped deleted,
				// it gives kept.Id + 1.
				Assert.Equal(kept.Id + 1, UserArtikulsStorage.Get.NextId());

				// a column an older file lacks reads as the default, the others as saved
				Sql(game, "DELETE FROM user_artikuls WHERE id=" + kept.Id + " AND field=2");
				Reload(UserArtikulsStorage.Get);
				// grade is field 2, so with that row deleted it reads as 0, while cnt in field 1
				// still reads 5.
				Assert.Equal(0, UserArtikulsStorage.Get.GetArtikul(158).grade);
				Assert.Equal(5, UserArtikulsStorage.Get.GetArtikul(158).cnt);
			}
		}

		[Fact]
		public void TextWithQuotesAndBracesIsStoredAsTyped()
		{
			Isolated.Run(QuotedText);
		}

		private static void QuotedText()
		{
			using (Session game = Loaded())
			{
				// The apostrophe, the double quotes, the {0} and the trailing statement would each
				// change a command built by joining or formatting text; the value must come back
				// unchanged after the reload.
				string text = "it's {0} \"100%\"; DROP TABLE user;";
				UserSettingData setting = UserSettingsStorage.Get.MakeNewObject();
				setting.key = "note";
				setting.value = text;
				UserSettingsStorage.Get.SaveObject(setting);

				Reload(UserSettingsStorage.Get);
				Assert.Equal(text, UserSettingsStorage.Get.getString("note"));
				// currentUser is present both before and after UserStorage is reloaded, so the
				// user table still has its row after this save.
				Assert.NotNull(UserStorage.Get.currentUser);
				Reload(UserStorage.Get);
				Assert.NotNull(UserStorage.Get.currentUser);
			}
		}

		[Fact]
		public void ChangedValueInAShadowedTableIsReadFromItsShadowAndSavedBack()
		{
			Isolated.Run(ShadowRestores);
		}

		private static void ShadowRestores()
		{
			using (Session game = Loaded())
			{
				BillingData payment = BillingStorage.Get.MakeNewObject();
				payment.orderId = "order-1";
				payment.productId = "gems_small";
				payment.price = 0.99f;
				payment.realMoney = 10;
				BillingStorage.Get.SaveObject(payment);
				Assert.False(Player.Get.IsFullBlock);

				// Field 18 of the payment row is overwritten in the file with '1000', while the
				// storage still holds 10.
				Sql(game, "UPDATE iap_payments SET value = '1000' WHERE id=" + payment.Id + " AND field=18");
				Reload(BillingStorage.Get);
				BillingData read = BillingStorage.Get.SearchItemStringKey((int)BillingStorage.INDICES.ORDER_ID, "order-1");
				// On reload the storage keeps 10, writes it back over field 18, and sets
				// Player.IsFullBlock, which was false before the edit; the other fields, such as
				// price, read as saved.
				Assert.Equal(10, read.realMoney);
				Assert.Equal(0.99f, read.price);
				Assert.Equal("10", SqlValue(game, "SELECT value FROM iap_payments WHERE id=" + payment.Id + " AND field=18"));
				Assert.True(Player.Get.IsFullBlock);
			}
		}

		// ---- dump and sync: the backup ----

		[Fact]
		public void BackupWrittenAndSyncedBackRestoresTheUserTables()
		{
			Isolated.Run(BackupRoundTrip);
		}

		private static void BackupRoundTrip()
		{
			using (Session game = Loaded())
			{
				NewArtikul(158, 3, 1700000000123L);
				UserSkillData energy = UserSkillsStorage.Get.MakeNewObject();
				energy.skillId = "BACKUP_TEST";
				energy.sValue = 2.5;
				energy.eTime = 1700000999L;
				UserSkillsStorage.Get.SaveObject(energy);
				PlayerMoney.Get.AddGameMoney(40, false);
				int gold = PlayerMoney.Get.GetGameMoney();
				int items = UserArtikulsStorage.Get.Size();
				byte[] backup;
				// The false here, unlike the true in PartialDump, leaves no table out; the
				// snapshot is taken after the 40 gold were added, so gold and items are the values
				// the sync must bring back.
				StorageManager.Get.MakeDump(out backup, false);
				Assert.NotNull(backup);

				// Three changes made after the dump, all of which SyncData must undo: 500 more
				// gold, item 158 removed, item 472 added.
				PlayerMoney.Get.AddGameMoney(500, false);
				UserArtikulsStorage.Get.RemoveObject(UserArtikulsStorage.Get.GetArtikul(158));
				NewArtikul(472, 1, 7);

				StorageManager.Get.SyncData(backup);
				// The three storages are reloaded from the file, so the checks show what SyncData
				// wrote rather than what memory held.
				Reload(UserArtikulsStorage.Get);
				Reload(UserSkillsStorage.Get);
				Reload(UserMoneyStorage.Get);
				Assert.Equal(gold, PlayerMoney.Get.GetGameMoney());
				Assert.Equal(items, UserArtikulsStorage.Get.Size());
				Assert.Null(UserArtikulsStorage.Get.GetArtikul(472));
				UserArtikulData item = UserArtikulsStorage.Get.GetArtikul(158);
				Assert.Equal(3, item.cnt);
				Assert.Equal(1700000123.25, item.timeExpire);
				Assert.Equal(1700000000123L, item.cTime);
				// the rows are numbered afresh from 1
				Assert.Equal(Enumerable.Range(1, items), Enumerable.Range(0, items).Select(i => UserArtikulsStorage.Get.ObjectAt(i).Id).OrderBy(i => i));
				UserSkillData skill = Enumerable.Range(0, UserSkillsStorage.Get.Size()).Select(i => UserSkillsStorage.Get.ObjectAt(i)).Single(s => s.skillId == "BACKUP_TEST");
				Assert.Equal(2.5, skill.sValue);
				Assert.Equal(1700000999L, skill.eTime);
			}
		}

		[Fact]
		public void ProfileDumpLeavesOutInternalAndNamedTablesAndSyncKeepsThem()
		{
			Isolated.Run(PartialDump);
		}

		private static void PartialDump()
		{
			using (Session game = Loaded())
			{
				BillingData payment = BillingStorage.Get.MakeNewObject();
				payment.orderId = "order-2";
				BillingStorage.Get.SaveObject(payment);
				Amf3Array dump = new Amf3Array();
				// true asks for the profile dump, and the list names user_money as one more table
				// to leave out.
				StorageManager.Get.MakeDump(dump, true, new List<string> { "user_money" });
				Assert.True(dump.AssociativeArray.ContainsKey("user_artikuls"));
				Assert.True(dump.AssociativeArray.ContainsKey("user"));
				Assert.False(dump.AssociativeArray.ContainsKey("user_money"));
				// iap_payments and game_settings are left out though the list does not name them.
				Assert.False(dump.AssociativeArray.ContainsKey("iap_payments"));
				Assert.False(dump.AssociativeArray.ContainsKey("game_settings"));

				PlayerMoney.Get.AddGameMoney(70, false);
				int gold = PlayerMoney.Get.GetGameMoney();
				// Tables missing from the dump are kept as they are: the 70 gold added after the
				// dump stay, and the payment row neither goes nor doubles.
				StorageManager.Get.SyncData(dump);
				Assert.Equal(gold, PlayerMoney.Get.GetGameMoney());
				Assert.NotNull(BillingStorage.Get.SearchItemStringKey((int)BillingStorage.INDICES.ORDER_ID, "order-2"));
				Assert.Equal(1, BillingStorage.Get.Size());
			}
		}

		[Fact]
		public void BrokenBackupLeavesTheDataAsItWas()
		{
			Isolated.Run(BrokenBackup);
		}

		private static void BrokenBackup()
		{
			using (Session game = Loaded())
			{
				NewArtikul(158, 3, 5);
				int items = UserArtikulsStorage.Get.Size();
				// The bytes do not form a dump.
				StorageManager.Get.SyncData(new byte[] { 1, 2, 3, 4, 5 });
				Amf3Array notATable = new Amf3Array();
				// The table name is there, but its value is a string instead of a table.
				notATable.AssociativeArray["user_artikuls"] = "none";
				StorageManager.Get.SyncData(notATable);

				// After a reload from the file, the size and cnt 3 are as before, so neither
				// failed sync wrote anything.
				Reload(UserArtikulsStorage.Get);
				Assert.Equal(items, UserArtikulsStorage.Get.Size());
				Assert.Equal(3, UserArtikulsStorage.Get.GetArtikul(158).cnt);
			}
		}
	}
}
