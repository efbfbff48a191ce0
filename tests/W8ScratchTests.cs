using System;
using System.Linq;
using System.Reflection;
using evbenia;
using Xunit;

namespace Tests
{
	public class W8ScratchTests
	{
		[Fact]
		public void Scan() { Isolated.Run(ScanBody); }

		private static void ScanBody()
		{
			using (Session game = new Session())
			{
				game.WaitFor(() => StorageManager.Get.storagesInited);
				var sb = new System.Text.StringBuilder();
				var data = evbenia.network.LgAmfFatClient.Get.deployManager.data;
				foreach (AbstractStorage st in StorageManager.Get.Storages)
				{
					if (st.IsWritable()) continue;
					Type t = st.GetType();
					Type b = t; while (b != null && !(b.IsGenericType && b.GetGenericTypeDefinition().Name.StartsWith("AbstractDataStorage"))) b = b.BaseType;
					if (b == null) continue;
					Type row = b.GetGenericArguments()[0];
					string table = st.GetStorageKey().table;
					if (!data.AssociativeArray.ContainsKey(table)) { sb.AppendLine("MISSING TABLE " + table + " " + t.Name); continue; }
					foreach (var kv in ((Amf.Amf3Array)data.AssociativeArray[table]).AssociativeArray)
					{
						var r = new AmfDataRow(); r.SetRow((Amf.Amf3Array)kv.Value);
						var obj = (AbstractStorageData)Activator.CreateInstance(row);
						if (!obj.ReadObject(r)) sb.AppendLine("FAIL " + table + " row " + kv.Key);
					}
				}
				System.IO.File.WriteAllText("/tmp/w8/scan.txt", sb.ToString());
			}
		}
	}
}
