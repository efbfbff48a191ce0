using evbenia;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstStartSignsInAndLoadsTheStorages()
		{
			Isolated.Run(FirstStart);
		}

		private static void FirstStart()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => game.Screen().Contains("Support ID: S"));
				game.WaitFor(() => StorageManager.Get.storagesInited);
				Assert.True(StorageManager.Get.isFirstStart);
			}
		}

		[Fact]
		public void LaterStartOpensTheGlobalMap()
		{
			Isolated.OnMap(MapShown);
		}

		private static void MapShown(Session game)
		{
			Assert.False(StorageManager.Get.isFirstStart);
			Assert.Contains("MapHUD", game.Screen());
		}
	}
}
