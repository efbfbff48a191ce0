using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The prefabs the game loads by path, each a blank placeholder carrying the script that the
	/// code takes off it (the art is not part of this program).
	/// </summary>
	public static class Prefabs
	{
		/// <summary>
		/// UI prefabs loaded through ScreenManager.LoadUI, by name, with their window script.
		/// </summary>
		private static readonly string[,] Windows =
		{
			{ "Dialog3D", "Dialog3D" },
			{ "EnterPVP", "EnterPVPWindow" },
			{ "MainMenu", "MainMenu" },
			{ "RunWndSimple", "RunWndSimple" },
			{ "Equipment", "EquipmentWindow" },
			{ "TutorialHUD", "TutorialHUD" },
			{ "Settings", "Settings" },
			{ "EnterNamePvP", "EnterPvPNameWindow" },
			{ "ShopInventory", "ShopInventoryWindow" },
			{ "BankWindow", "BankWindow" },
			{ "Collections", "CollectionWindow" },
			{ "LevelUpWindow", "LevelUpWindow" },
			{ "RequisiteShop", "RequisiteShop" },
			{ "Dialog2D", "Dialog2D" },
			{ "HouseProfitNotify", "HouseProfitNotifyPanel" },
			{ "ExitLocation", "ExitLocationHUD" },
			{ "CollectionsNotify", "CollectionNotifyPanel" },
			{ "GpgsDialog", "GpgsWindow" },
			{ "RunWndPauseBuy", "RunWndPauseBuy" },
			{ "EnterLocation", "EnterLocationHUD" },
			{ "DiscountWindow", "DiscountWindow" },
			{ "HolidayEventWindow", "HolidayEventWindow" },
			{ "UpgradeItemWindow", "UpgradeItemWindow" },
			{ "RunHUD", "RunHUD" },
			{ "DLCWindow", "DLCWindow" },
			{ "RobberyNotify", "RobberyNotifyPanel" },
			{ "InputDialog", "InputDialog" },
			{ "MapMenu", "MapMenu" },
			{ "MiniBankWindow", "MiniBankWindow" },
			{ "Spinner", "SpinnerWindow" },
			{ "RatingPVPWindow", "RatingPVPWindow" },
			{ "BackupListWindow", "BackupListWindow" },
			{ "PvPRewardCupWindow", "PvPRewardCupWindow" },
			{ "Home", "HomeWindow" },
			{ "MiniShop", "MiniShop" },
			{ "MapHUD", "MapHUD" },
		};

		/// <summary>
		/// Other prefabs loaded by path, with their scripts.
		/// </summary>
		private static readonly Dictionary<string, string[]> Others = new Dictionary<string, string[]>
		{
			{ "Interfaces/Map/Prefabs/GlobalMap", new[] { "GlobalMap" } },
			{ "UI/tablet/EquipmentHero", new[] { "EquipmentHero" } },
		};

		public static void Register()
		{
			for (int i = 0; i < Windows.GetLength(0); i++)
			{
				Register("UI/tablet/" + Windows[i, 0], Windows[i, 1]);
				Register("UI/phone/" + Windows[i, 0] + "@phone", Windows[i, 1]);
			}
			foreach (KeyValuePair<string, string[]> prefab in Others)
			{
				Register(prefab.Key, prefab.Value);
			}
		}

		private static void Register(string path, params string[] scripts)
		{
			List<Type> types = new List<Type>();
			foreach (string script in scripts)
			{
				Type type = GameHost.GameAssembly.GetType(script);
				if (type != null)
				{
					types.Add(type);
				}
			}
			Resources.RegisterPrefab(path, types.ToArray());
		}
	}
}
