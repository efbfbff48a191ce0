using evbenia;
using player;
using Xunit;

namespace Tests
{
	public class MetaServicesTests
	{
		[Fact]
		public void BankBuysGemsOnlyWhenTheStorePays()
		{
			Isolated.Run(BankPurchase);
		}

		private static void BankPurchase()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => StorageManager.Get.storagesInited);
				BillingStorage.Get.ShowBankWindow(MoneyType.Gems);
				game.WaitFor(() => BankWindow.Get != null && BankWindow.Get.positionsLabel.text.Length > 0);
				System.Console.WriteLine(game.Screen());
				int gems = PlayerMoney.Get.GetRealMoney();

				BankWindow.Get.BuyPosition(0);
				game.Frames(5);
				Assert.Equal(gems, PlayerMoney.Get.GetRealMoney());

				IAPManager.standInPaid = true;
				BankWindow.Get.BuyPosition(0);
				game.Frames(5);
				Assert.Equal(gems + 100, PlayerMoney.Get.GetRealMoney());
				game.WaitFor(() => game.Server.GetPlayerByUdid(GameInfo.Get.udid).payments.Count == 1);
			}
		}
	}
}
