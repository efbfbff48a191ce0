using System.Reflection;
using evbenia;
using player;
using Xunit;

namespace Tests
{
	public class MetaShopTests
	{
		private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

		private static void OnLoaded(System.Action<Session> body)
		{
			string path = Session.NewDataPath();
			MethodInfo invoke = typeof(Isolated).GetMethod("Invoke", Any);
			invoke.Invoke(null, new object[] { typeof(Session).GetMethod("FinishIntro"), new object[] { path } });
			invoke.Invoke(null, new object[] { typeof(MetaShopTests).GetMethod("RunLoaded", Any), new object[] { body.Method.Name, path } });
		}

		private static void RunLoaded(string method, string path)
		{
			using (Session game = new Session(path))
			{
				game.WaitFor(() => StorageManager.Get.storagesInited);
				game.Frames(30);
				typeof(MetaShopTests).GetMethod(method, Any).Invoke(null, new object[] { game });
			}
		}

		[Fact]
		public void Explore()
		{
			OnLoaded(ExploreBody);
		}

		private static void ExploreBody(Session game)
		{
			System.Console.WriteLine("MONEY " + PlayerMoney.Get.GetGameMoney() + " " + PlayerMoney.Get.GetRealMoney());
			System.Console.WriteLine("ENERGY " + PlayerSkills.Get.getSkill("ENERGY") + " max " + EnergyHelper.Get.GetMaxEnergyValue());
			ShopInventoryWindow.Show(0);
			System.Console.WriteLine("AFTER " + WindowManager.Get.activeWindow + " shop " + ShopInventoryWindow.Get);
			game.Frames(10);
			System.Console.WriteLine("ACTIVE " + WindowManager.Get.activeWindow + " shop " + ShopInventoryWindow.Get);
			var qs = (System.Collections.IList)typeof(WindowManager).GetField("_queues", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(WindowManager.Get);
			foreach (object q in qs)
			{
				System.Console.WriteLine("QUEUE");
				foreach (FieldInfo f in q.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public))
				{
					object v = f.GetValue(q);
					System.Console.WriteLine(" " + f.Name + " = " + v);
					if (v is System.Collections.IEnumerable e) foreach (object x in e) { System.Console.WriteLine("   " + x); foreach (FieldInfo g in x.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)) System.Console.WriteLine("     " + g.Name + "=" + g.GetValue(x)); }
				}
			}
			System.Console.WriteLine(game.Screen());
		}
	}
}
