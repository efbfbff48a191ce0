using evbenia;
using player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MetaShopTests
	{
		private static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		/// <summary>
		/// The path of a button on the shop card that shows that artikul.
		/// </summary>
		private static string Card(int artikulId, string button)
		{
			foreach (ShopInventoryItem item in ShopInventoryWindow.Get.GetComponentsInChildren<ShopInventoryItem>())
			{
				if (item.artikulData != null && item.artikulData.id == artikulId)
				{
					return PathOf(item.transform) + "/Face/" + button;
				}
			}
			throw new System.ArgumentException("no card " + artikulId);
		}

		private static void OpenShopTab(Session game, int tab)
		{
			game.Run("click BtnShop");
			game.WaitFor(() => ShopInventoryWindow.Get != null);
			game.Run("click Tab" + tab);
		}

		/// <summary>
		/// The shop from the map: the potions tab lists the energy potion at 30 gold; buying it
		/// spends the gold and puts it in the bag, and applying it restores 5 energy.
		/// </summary>
		[Fact]
		public void ShopSellsAnItemForGoldAndItsUseRestoresEnergy()
		{
			Isolated.OnMap(BuyAndApply);
		}

		private static void BuyAndApply(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddGameMoney(100);
			OpenShopTab(game, 3);
			Assert.Contains("Name: \"Energy potion\"", game.Screen());

			game.Run("click " + Card(11, "BtnBuy"));
			Assert.Equal(70, PlayerMoney.Get.GetGameMoney());
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
			Assert.Equal(1, PlayerInventory.Get.ItemCount(11));
			Assert.Equal("70", ShopInventoryWindow.Get.goldValue.text);

			PlayerSkills.Get.SetSkill("ENERGY", 2);
			game.Run("click " + Card(11, "BtnApply"));
			Assert.Equal(7, PlayerSkills.Get.getSkill("ENERGY"));
			Assert.Equal(0, PlayerInventory.Get.ItemCount(11));
		}

		/// <summary>
		/// The map's tricks button opens the shop on its Tricks tab, which lists the Spin trick.
		/// </summary>
		[Fact]
		public void TricksButtonOpensTheShopOnTheTricks()
		{
			Isolated.OnMap(TricksTab);
		}

		private static void TricksTab(Session game)
		{
			game.FinishTutorials();
			game.Run("click BtnTricks");
			game.WaitFor(() => ShopInventoryWindow.Get != null);
			Assert.Contains("Face/Name: \"Spin trick\"", game.Screen());
		}

		/// <summary>
		/// A purchase short of money is refused and spends nothing; a gem item asks first and then
		/// spends gems, not gold.
		/// </summary>
		[Fact]
		public void ShopRefusesAPurchaseWithTooLittleMoneyAndSpendsTheItemsCurrency()
		{
			Isolated.OnMap(TooLittleMoney);
		}

		private static void TooLittleMoney(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddGameMoney(20);
			OpenShopTab(game, 3);
			game.Run("click " + Card(11, "BtnBuy"));
			Assert.True(WindowManager.Get.activeWindow is MiniBankWindow);
			game.Run("click MiniBankWindow/BtnClose");
			Assert.Equal(20, PlayerMoney.Get.GetGameMoney());
			Assert.Equal(0, PlayerInventory.Get.ItemCount(11));

			game.Run("click " + Card(21, "BtnBuy"));
			game.WaitFor(() => WindowManager.Get.activeWindow is InfoWindow);
			game.Run("click BtnOk");
			Assert.Equal(0, PlayerInventory.Get.ItemCount(21));
			Assert.Equal(20, PlayerMoney.Get.GetGameMoney());
			Assert.True(WindowManager.Get.activeWindow is MiniBankWindow);
			game.Run("click MiniBankWindow/BtnClose");
			game.Run("click InfoWindowItemBuy/BtnClose");

			PlayerMoney.Get.AddRealMoney(5);
			game.Run("click " + Card(21, "BtnBuy"));
			game.WaitFor(() => WindowManager.Get.activeWindow is InfoWindow);
			Assert.Contains("Buy Double life?", game.Screen());
			game.Run("click BtnOk");
			Assert.Equal(1, PlayerInventory.Get.ItemCount(21));
			Assert.Equal(3, PlayerMoney.Get.GetRealMoney());
			Assert.Equal(20, PlayerMoney.Get.GetGameMoney());
		}

		/// <summary>
		/// The starter suit gives the maximum energy; below it, energy comes back one point per
		/// ENERGY_RECOVER seconds (the rest of an interval kept), and never above the maximum.
		/// </summary>
		[Fact]
		public void EnergyRegeneratesOnePointPerIntervalUpToTheMaximum()
		{
			Isolated.OnMap(EnergyRegeneration);
		}

		private static void EnergyRegeneration(Session game)
		{
			Assert.Equal(10, EnergyHelper.Get.GetMaxEnergyValue());
			Assert.Equal(10, PlayerSkills.Get.getSkill("ENERGY"));

			PlayerSkills.Get.SetSkill("ENERGY", 3);
			game.Run("wait 1.5");
			long now = GameInfo.Get.systemTime;
			PlayerSkills.Get.SetSkill("ENERGY_UPTIME", now - 650);
			game.WaitFor(() => PlayerSkills.Get.getSkill("ENERGY") != 3);
			Assert.Equal(5, PlayerSkills.Get.getSkill("ENERGY"));
			Assert.InRange(PlayerSkills.Get.getSkill("ENERGY_UPTIME"), now - 51, now - 48);

			PlayerSkills.Get.SetSkill("ENERGY_UPTIME", now - 3000);
			game.WaitFor(() => PlayerSkills.Get.getSkill("ENERGY") != 5);
			Assert.Equal(10, PlayerSkills.Get.getSkill("ENERGY"));
		}

		/// <summary>
		/// Experience past two thresholds raises the level twice, grants the level's bonus, fills the
		/// energy and shows the level-up window.
		/// </summary>
		[Fact]
		public void ExperienceRaisesTheLevelGrantsItsBonusAndShowsTheWindow()
		{
			Isolated.OnMap(LevelUp);
		}

		private static void LevelUp(Session game)
		{
			Assert.Equal(1, Player.Get.GetUserLevel());
			int gold = PlayerMoney.Get.GetGameMoney();
			PlayerSkills.Get.SetSkill("ENERGY", 2);

			PlayerSkills.Get.AddSkill("EXP", 350);
			Assert.Equal(3, Player.Get.GetUserLevel());
			Assert.Equal(gold + 100, PlayerMoney.Get.GetGameMoney());
			Assert.Equal(10, PlayerSkills.Get.getSkill("ENERGY"));
			game.WaitFor(() => WindowManager.Get.activeWindow is LevelUpWindow);
			Assert.Equal("3", ((LevelUpWindow)WindowManager.Get.activeWindow).levelLabel.text);

			PlayerSkills.Get.AddSkill("EXP", 100);
			Assert.Equal(3, Player.Get.GetUserLevel());
		}

		/// <summary>
		/// The path of a button on the equipment card that shows that artikul.
		/// </summary>
		private static string Gear(int artikulId, string button)
		{
			foreach (EquipScrollItem item in EquipmentWindow.Get.GetComponentsInChildren<EquipScrollItem>())
			{
				if (item.artikulData != null && item.artikulData.id == artikulId)
				{
					return PathOf(item.transform) + "/Face/" + button;
				}
			}
			throw new System.ArgumentException("no card " + artikulId);
		}

		private static void OpenEquipmentTab(Session game, int tab)
		{
			game.Run("click BtnEquipment");
			game.WaitFor(() => EquipmentWindow.Get != null && EquipmentWindow.Get.picker.scrollView.draggablePanel.onDragStart != null);
			game.Run("click Tab" + tab);
		}

		private static int Equipped(PuppetSlotType slot)
		{
			EquipmentData gear = EquipmentStorage.Get.GetObjectById(UserEquipmentStorage.Get.GetObjectBySlotType(slot, 0).GearId);
			return gear == null ? 0 : gear.ArtikulId;
		}

		/// <summary>
		/// The equipment window from the map shows the hero preview; a cloak is bought, worn at once
		/// and taken off through its slot; the axe is bought and worn in place of the starter sword
		/// (its damage counts), and the sword is worn again.
		/// </summary>
		[Fact]
		public void EquipmentBuysWearsAndTakesOffGear()
		{
			Isolated.OnMap(BuyWearTakeOff);
		}

		private static void BuyWearTakeOff(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddGameMoney(170);
			int hitPointMax = PlayerLevelInfo.Get.HitPointMax;
			OpenEquipmentTab(game, 1);
			Assert.IsType<RenderTexture>(EquipmentWindow.Get.equipmentHero.GetComponent<UITexture>().mainTexture);
			game.Run("click " + Gear(159, "BtnBuy"));
			Assert.Equal(150, PlayerMoney.Get.GetGameMoney());
			Assert.Equal(159, Equipped(PuppetSlotType.SLOT_DECORATIVE_SUIT));
			Assert.Equal(hitPointMax + 20, PlayerLevelInfo.Get.HitPointMax);
			game.Run("click equipmentSlots/slotShirt");
			game.WaitFor(() => WindowManager.Get.activeWindow is InfoWindow);
			Assert.Contains("Take off Cloak?", game.Screen());
			game.Run("click BtnOk");
			Assert.Equal(0, Equipped(PuppetSlotType.SLOT_DECORATIVE_SUIT));
			Assert.Equal(1, PlayerInventory.Get.ItemCount(159));
			Assert.Equal(hitPointMax, PlayerLevelInfo.Get.HitPointMax);

			game.Run("click Tab2");
			Assert.Equal(157, Equipped(PuppetSlotType.SLOT_WEAPON));
			Assert.Equal(6, PlayerSkills.Get.GetSkillByEquipedArtifacts("DAMAGE"));
			game.Run("click " + Gear(158, "BtnBuy"));
			Assert.Equal(50, PlayerMoney.Get.GetGameMoney());
			Assert.Equal(1, PlayerInventory.Get.ItemCount(158));
			Assert.Equal(158, Equipped(PuppetSlotType.SLOT_WEAPON));
			Assert.Equal(9, PlayerSkills.Get.GetSkillByEquipedArtifacts("DAMAGE"));

			game.Run("click " + Gear(157, "BtnEquip"));
			Assert.Equal(157, Equipped(PuppetSlotType.SLOT_WEAPON));
			Assert.Equal(6, PlayerSkills.Get.GetSkillByEquipedArtifacts("DAMAGE"));
		}

		/// <summary>
		/// An upgrade waits for the grade's level, is refused without its price, and with both
		/// raises the grade, spends the gold and the new grade's damage counts.
		/// </summary>
		[Fact]
		public void EquipmentUpgradeNeedsTheLevelAndTheMoney()
		{
			Isolated.OnMap(Upgrade);
		}

		private static void Upgrade(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddGameMoney(40);
			OpenEquipmentTab(game, 2);
			game.Run("click " + Gear(157, "BtnUpgrade"));
			Assert.Null(UpgradeItemWindow.Get);
			Assert.Equal(0, UserArtikulsStorage.Get.GetArtikul(157).grade);

			game.Run("click BtnExit");
			PlayerSkills.Get.AddSkill("EXP", 100);
			game.WaitFor(() => WindowManager.Get.activeWindow is LevelUpWindow);
			game.Run("click BtnOk");
			Assert.Equal(140, PlayerMoney.Get.GetGameMoney());
			PlayerMoney.Get.AddGameMoney(-100);
			OpenEquipmentTab(game, 2);
			game.Run("click " + Gear(157, "BtnUpgrade"));
			game.WaitFor(() => UpgradeItemWindow.Get != null);
			game.Run("click BtnOk");
			Assert.Equal(0, UserArtikulsStorage.Get.GetArtikul(157).grade);
			Assert.Equal(40, PlayerMoney.Get.GetGameMoney());
			Assert.True(WindowManager.Get.activeWindow is MiniBankWindow);
			game.Run("click MiniBankWindow/BtnClose");
			game.Run("click UpgradeItemWindow/BtnClose");

			PlayerMoney.Get.AddGameMoney(20);
			game.Run("click Row0/Item0/Back/BtnBack");
			game.Run("click " + Gear(157, "BtnUpgrade"));
			game.WaitFor(() => UpgradeItemWindow.Get != null);
			game.Run("click BtnOk");
			Assert.Equal(1, UserArtikulsStorage.Get.GetArtikul(157).grade);
			Assert.Equal(10, PlayerMoney.Get.GetGameMoney());
			Assert.Equal(8, PlayerSkills.Get.GetSkillByEquipedArtifacts("DAMAGE"));
		}

		/// <summary>
		/// The Forest's quest rewards the five trophies: the collection's find leads there, and
		/// finishing its goals gives them.
		/// </summary>
		[Fact]
		public void ForestQuestGivesTheTrophies()
		{
			Isolated.OnMap(TrophiesFromPlay);
		}

		private static void TrophiesFromPlay(Session game)
		{
			Assert.Equal(1, PlayerLocation.instance.GetLocationIdForSearchCollectionItem(614));
			game.WaitFor(() => GlobalMap.Get.MapAnchorInZoom == GlobalMap.Get.mapAnchors.GetAnchorForLocation(1), 300);
			game.Run("click Locations/Location_1/BtnEnter");
			game.Run("click backgroundTouchCatcher");
			game.Run("click BtnPlay");
			game.StartRun();
			game.Run("click BtnContinue");
			game.WaitFor(() => GameObject.Find("FinalGate") != null);
			game.Run("reach FinalGate");
			game.TakeReward();
			game.WaitFor(() => PlayerInventory.Get.ItemCount(614) == 1, 600);
		}

		/// <summary>
		/// Gear above the player's level shows Unlock in the equipment window; its gems open it
		/// before that level.
		/// </summary>
		[Fact]
		public void LockedGearIsUnlockedForGems()
		{
			Isolated.OnMap(UnlockGear);
		}

		private static void UnlockGear(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddRealMoney(3);
			OpenEquipmentTab(game, 5);
			Assert.Contains("Item2/ribbonLockedLabel: \"Needs level 4\"", game.Screen());
			game.Run("click " + Gear(473, "BtnUnlock"));
			game.WaitFor(() => WindowManager.Get.activeWindow is InfoWindow);
			game.Run("click BtnOk");
			Assert.True(UserUnlockStorage.Get.ItemUnlocked(473));
			Assert.Equal(0, PlayerMoney.Get.GetRealMoney());
			Assert.Contains("Item2/Face/BtnBuy [button]", game.Screen());
		}

		private static void GiveTrophies(int count)
		{
			for (int id = 610; id < 610 + count; id++)
			{
				PlayerInventory.Get.CreateArtikul(id, 1);
			}
		}

		/// <summary>
		/// The collections window from the map: with the five trophies but not the cord, charging
		/// opens the requisite shop; the cord is bought for its gold, and charging then takes the
		/// trophies and the cord and gives the charm and the set's 200 gold.
		/// </summary>
		[Fact]
		public void CollectionIsChargedAfterBuyingItsRequisite()
		{
			Isolated.OnMap(ChargeSet);
		}

		private static void ChargeSet(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddGameMoney(50);
			GiveTrophies(5);
			game.Run("click BtnCollections");
			game.WaitFor(() => CollectionWindow.Get != null);
			Assert.Contains("BottomPanel/titleLabel: \"Hunter's trophies\"", game.Screen());

			game.Run("click BottomPanel/BtnCharge");
			game.WaitFor(() => RequisiteShop.Get != null);
			Assert.Equal(0, PlayerInventory.Get.ItemCount(602));
			game.Run("click RequisiteShop/Scroller/Grid/002/000/BtnBuy");
			game.WaitFor(() => PlayerInventory.Get.ItemCount(603) == 1);
			Assert.Equal(30, PlayerMoney.Get.GetGameMoney());

			game.Run("click RequisiteShop/BtnCharge");
			Assert.Equal(1, PlayerInventory.Get.ItemCount(602));
			Assert.Equal(0, PlayerInventory.Get.ItemCount(610));
			Assert.Equal(0, PlayerInventory.Get.ItemCount(614));
			Assert.Equal(0, PlayerInventory.Get.ItemCount(603));
			Assert.Equal(230, PlayerMoney.Get.GetGameMoney());
			game.WaitFor(() => Object.FindObjectOfType(typeof(CollectionNotifyPanel)) != null);
		}

		/// <summary>
		/// A set missing a trophy is not charged (nothing is taken), and a requisite is not bought
		/// with too little gold.
		/// </summary>
		[Fact]
		public void CollectionIsNotChargedWithoutItsPartsOrMoney()
		{
			Isolated.OnMap(ChargeRefused);
		}

		private static void ChargeRefused(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddGameMoney(10);
			GiveTrophies(4);
			PlayerInventory.Get.CreateArtikul(603, 1);
			PlayerCollections.Get.ChargeCollection(2);
			Assert.Equal(1, PlayerInventory.Get.ItemCount(610));
			Assert.Equal(1, PlayerInventory.Get.ItemCount(603));
			Assert.Equal(0, PlayerInventory.Get.ItemCount(602));

			PlayerInventory.Get.RemoveArtikul(603, 1);
			game.Run("click BtnCollections");
			game.WaitFor(() => CollectionWindow.Get != null);
			game.Run("click BottomPanel/BtnCharge");
			game.WaitFor(() => RequisiteShop.Get != null);
			game.Run("click RequisiteShop/Scroller/Grid/002/000/BtnBuy");
			game.Frames(30);
			Assert.Equal(0, PlayerInventory.Get.ItemCount(603));
			Assert.Equal(10, PlayerMoney.Get.GetGameMoney());
		}

		/// <summary>
		/// The energy button of the map's top panel opens the mini shop of energy items: the potion
		/// is bought there and applied at once.
		/// </summary>
		[Fact]
		public void MiniShopFromTheEnergyButtonSellsAndAppliesAPotion()
		{
			Isolated.OnMap(MiniShopPotion);
		}

		private static void MiniShopPotion(Session game)
		{
			game.FinishTutorials();
			PlayerMoney.Get.AddGameMoney(100);
			PlayerSkills.Get.SetSkill("ENERGY", 2);
			game.Run("click BtnAddLives");
			game.WaitFor(() => MiniShop.Get != null);
			Assert.Contains("Grid/000/Name: \"Energy potion\"", game.Screen());

			game.Run("click MiniShop/Scroller/Grid/000/BtnBuy");
			game.WaitFor(() => PlayerInventory.Get.ItemCount(11) == 1);
			Assert.Equal(70, PlayerMoney.Get.GetGameMoney());
			game.Run("click MiniShop/Scroller/Grid/000/BtnApply");
			Assert.Equal(7, PlayerSkills.Get.getSkill("ENERGY"));
			Assert.Equal(0, PlayerInventory.Get.ItemCount(11));
		}
	}
}
