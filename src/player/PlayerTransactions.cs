/*
 * Records house purchases as pending transactions and protects that list with an HMAC-SHA1 over
 * the money amounts, kept in user settings. Both public methods first recompute the hash and
 * compare it with the stored one; a mismatch sets a full block with the profile break-in flag.
 * CreateTransaction appends a record and then rewrites the hash. CheckTransactions refunds each
 * record whose purchase PlayerHouse does not report as bought, clears the storage, and rewrites
 * the hash. Every change to the storage has to be followed by overrideHash, or the next check
 * fails.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace player
{
	public sealed class PlayerTransactions
	{
		/// <summary>
		/// Every hash is computed with this key, so changing it makes the stored hash mismatch on
		/// the next check.
		/// </summary>
		private static byte[] key = Encoding.UTF8.GetBytes("HMAC_KEY_PLACEHOLDER");

		public static void CreateTransaction(UserHouseTransaction.TransactionType type, int itemId, int itemParam, int moneyType, int money)
		{
			// Verifying before saving stops an edited list from being folded into a fresh, valid
			// hash.
			checkHash();
			
			UserHouseTransaction t = UserHouseTransactionStorage.Get.MakeNewObject();
			t.transactionType = (int) type;
			t.transactionItemId = itemId;
			t.transactionItemParam = itemParam;
			t.moneyType = moneyType;
			t.money = money;
			
			UserHouseTransactionStorage.Get.SaveObject(t);
			// This must come after SaveObject so that the stored hash covers the new record.
			overrideHash();
		}
		
		private static void checkHash()
		{
			string computed = computeHash();
			string stored = UserSettingsStorage.Get.getString(USER_SETTING.PLAYER_HOUSE_TRANSACTION_HASH);
			if (computed != stored)
			{
				// The mismatch is only flagged; the calling method still goes on with its work.
				Player.Get.SetFullBlock(NETWORK_CHEAT_EVENTS.USER_CHEAT_FLAG_PROFILE_BREAKIN);
			}
		}
		
		private static void overrideHash()
		{
			UserSettingsStorage.Get.setString(USER_SETTING.PLAYER_HOUSE_TRANSACTION_HASH, computeHash());
		}
		
		private static string computeHash()
		{
			int transactionsSize = UserHouseTransactionStorage.Get.Size();
			// With zero records this returns an empty string, which is what gets stored after
			// CheckTransactions clears the storage.
			if (transactionsSize > 0)
			{
				using (MemoryStream memoryStream = new MemoryStream(0))
				{
					for (int i = 0; i < transactionsSize; i++)
					{
						UserHouseTransaction transaction = UserHouseTransactionStorage.Get.ObjectAt(i);
						// Only each record's money is hashed, in storage order, so changes to
						// type, item or moneyType fields are not detected.
						byte[] buf = BitConverter.GetBytes(transaction.money);
						memoryStream.Write(buf, 0, buf.Length);
					}

					// The stream is rewound because ComputeHash reads from the current position,
					// which the writes left at the end.
					memoryStream.Position = 0;
					using (HMACSHA1 hash = new HMACSHA1(key))
					{
						byte[] hashed = hash.ComputeHash(memoryStream);
						return Convert.ToBase64String(hashed);
					}
				}
			}
			
			return String.Empty;
		}
		
		public static void CheckTransactions()
		{
			checkHash();
			
			for (int i = 0; i < UserHouseTransactionStorage.Get.Size(); i++)
			{
				UserHouseTransaction transaction = UserHouseTransactionStorage.Get.ObjectAt(i);
				bool actionIsApplicable = false;
				
				// A transaction type not listed here leaves actionIsApplicable false, so that
				// record is refunded.
				switch ((UserHouseTransaction.TransactionType) transaction.transactionType)
				{
				case UserHouseTransaction.TransactionType.CARD:
					actionIsApplicable = PlayerHouse.IsCardGradeBought(transaction.transactionItemId, transaction.transactionItemParam);
					break;
					
				case UserHouseTransaction.TransactionType.FLOOR:
					actionIsApplicable = PlayerHouse.IsFloorBought(transaction.transactionItemId, transaction.transactionItemParam);
					break;
					
				case UserHouseTransaction.TransactionType.UNLOCK:
					actionIsApplicable = PlayerHouse.IsUnlockBought(transaction.transactionItemId);
					break;
				}
				
				if (!actionIsApplicable)
				{
					UnityEngine.Debug.Log(String.Format("Transaction must be reverted of type: {0}, params: {1} {2} {3} {4}"
						, transaction.transactionType, transaction.transactionItemId, transaction.transactionItemParam, transaction.moneyType, transaction.money));
					// The refund uses the record's own moneyType and amount.
					PlayerMoney.Get.AddMoneyTyped(transaction.moneyType, transaction.money, false);
				}
			}
			
			// Clearing before overrideHash means the empty-string hash is stored.
			UserHouseTransactionStorage.Get.Clear(true);
			overrideHash();
		}
	}
}
