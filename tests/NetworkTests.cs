using System.IO;
using evbenia;
using evbenia.network;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
	public class NetworkTests
	{
		[Fact]
		public void BannedUserGetsTheBanWindow()
		{
			Isolated.Run(Banned);
		}

		private static void Banned()
		{
			using (Session game = new Session())
			{
				game.Server.BannedUdids.Add(GameInfo.Get.udid);
				game.WaitFor(() => InfoWindow.Get != null);
				System.Console.WriteLine(game.Screen());
			}
		}
	}
}
