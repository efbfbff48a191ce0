/*
 * Drives one slot in the enter-location scroll list. It holds widget references for the slot's
 * good and wrong looks, plus the item, skill, trick and condition data a caller sets before use.
 * OnClick routes a tap by elementType to a handler, which opens an info, collection, equipment or
 * shop window, or starts a buy or upgrade command. Those commands carry callbacks that may equip
 * the item, fire update events or play a HUD animation once they complete. SetButtonSprites only
 * restyles the buttons and takes no part in the click path.
 */
using evbenia;
using main;
using player;
using System.Collections.Generic;
using UnityEngine;

public class EnterLocationScrollElement : MonoBehaviour
{
	/// <summary>
	/// Selects the click handler in OnClick. LOCKED, and NEED without needSearchStars, share the
	/// same lookup-or-purchase path.
	/// </summary>
	public enum ElementType
	{
		LOCKED,
		REWARD,
		NEED,
		TRICK
	}

	/// <summary>
	/// Chooses one sprite set for both btnWrong and btnBuyImage; every case sets all four
	/// btnBuyImage states, so hover and disabled always match the new colour.
	/// </summary>
	public enum ButtonMode
	{
		DEFAULT,
		BUY,
		UPGRADE,
		SEARCH_LOCATION
	}

	public UISprite slotGood;

	public UITexture elementGood;

	public UILabel elementGoodLabel;

	public UISprite plateGood;

	public UILabel plateGoodLabel;

	public UISprite isQuest;

	public UISprite specialElement;

	public UISprite specialIcon;

	public UILabel specialLabel;

	public UISprite slotWrong;

	public UITexture elementWrong;

	public UILabel elementWrongLabel;

	public UISprite plateWrong;

	public UILabel plateWrongLabel;

	public UISprite btnWrong;

	public UILabel btnWrongLabel;

	public UISprite btnBuySprite;

	public UIButton btnBuyImage;

	public UILabel btnBuyLabel;

	public UISprite btnBuyLabelIcon;

	public UISprite btnSearchLabelIcon;

	public UISprite star;

	public UILabel starLabel;

	public UILabel alternativeBuy;

	public UISprite lockRibbon;

	public UILabel lockRibbonLabel;

	public ElementType elementType;

	/// <summary>
	/// The click handlers skip item lookups unless this is above zero, so 0 and -1 both mean no
	/// item.
	/// </summary>
	[HideInInspector]
	public int artikulId = -1;

	/// <summary>
	/// Quantity used by the generic and type 4 buy paths; the equipment and type 30 buys always
	/// pass 1 instead.
	/// </summary>
	[HideInInspector]
	public int artikulCount = -1;

	/// <summary>
	/// Compared against ENERGY and MANA before any item check, so a matching skill wins over
	/// artikulId; null or any other value falls through to the item path.
	/// </summary>
	[HideInInspector]
	public string skill;

	[HideInInspector]
	public int trickId = -1;

	/// <summary>
	/// Read only for NEED elements: when true, the click searches for a location instead of trying
	/// to get the missing item.
	/// </summary>
	[HideInInspector]
	public bool needSearchStars;

	[HideInInspector]
	public QuestConditionData.QuestConditionType ConditionType;

	public void OnClick()
	{
		switch (elementType)
		{
		case ElementType.LOCKED:
			ProcessClickNoArtikulElement();
			break;
		case ElementType.NEED:
			if (needSearchStars)
			{
				ProcessClickSearchLocation();
			}
			else
			{
				ProcessClickNoArtikulElement();
			}
			break;
		case ElementType.TRICK:
			ProcessClickTrick();
			break;
		case ElementType.REWARD:
			ProcessClickReward();
			break;
		}
	}

	/// <summary>
	/// For BUY with isRuby true, btnBuySprite is hidden and the label icon shows the ruby icon;
	/// with isRuby false the gold icon is used and btnBuySprite is not touched.
	/// </summary>
	public void SetButtonSprites(ButtonMode btnMode = ButtonMode.DEFAULT, bool isRuby = false)
	{
		switch (btnMode)
		{
		case ButtonMode.DEFAULT:
			btnWrong.spriteName = "btn_blue_small-0";
			btnBuyImage.normalSprite = "btn_blue_small-0";
			btnBuyImage.hoverSprite = "btn_blue_small-0";
			btnBuyImage.pressedSprite = "btn_blue_small-1";
			btnBuyImage.disabledSprite = "btn_blue_small-0";
			RSNGUITools.SetActive(btnBuyLabelIcon.gameObject, false);
			break;
		case ButtonMode.BUY:
			btnWrong.spriteName = "btn_green_small-0";
			btnBuyImage.normalSprite = "btn_green_small-0";
			btnBuyImage.hoverSprite = "btn_green_small-0";
			btnBuyImage.pressedSprite = "btn_green_small-1";
			btnBuyImage.disabledSprite = "btn_green_small-0";
			RSNGUITools.SetActive(btnBuyLabelIcon.gameObject, true);
			if (isRuby)
			{
				RSNGUITools.SetActive(btnBuySprite.gameObject, false);
				btnBuyLabelIcon.spriteName = "icon_ruby_small";
			}
			else
			{
				btnBuyLabelIcon.spriteName = "icon_gold_small";
			}
			break;
		case ButtonMode.UPGRADE:
			btnWrong.spriteName = "btn_upgrade-0";
			btnBuyImage.normalSprite = "btn_upgrade-0";
			btnBuyImage.hoverSprite = "btn_upgrade-0";
			btnBuyImage.pressedSprite = "btn_upgrade-1";
			btnBuyImage.disabledSprite = "btn_upgrade-0";
			RSNGUITools.SetActive(btnBuyLabelIcon.gameObject, false);
			break;
		case ButtonMode.SEARCH_LOCATION:
			btnWrong.spriteName = "btn_blue_small-0";
			btnBuyImage.normalSprite = "btn_blue_small-0";
			btnBuyImage.hoverSprite = "btn_blue_small-0";
			btnBuyImage.pressedSprite = "btn_blue_small-1";
			btnBuyImage.disabledSprite = "btn_blue_small-0";
			RSNGUITools.SetActive(btnBuyLabelIcon.gameObject, false);
			RSNGUITools.SetActive(btnSearchLabelIcon.gameObject, true);
			break;
		}
	}

	private void ProcessClickTrick()
	{
		if (artikulId > 0)
		{
			// An owned trick item opens its info window; an unowned one goes down the same
			// purchase path as a locked element.
			if (global::player.PlayerInventory.Get.ItemCount(artikulId) > 0)
			{
				// The parameter object is shared, so value1 is written just before Show and
				// replaces whatever an earlier click left there.
				InfoWindowParameters.trickItemInfoParamaters.value1 = artikulId;
				InfoWindow.Show(InfoWindowParameters.trickItemInfoParamaters);
			}
			else
			{
				ProcessClickNoArtikulElement();
			}
		}
	}

	private void ProcessClickReward()
	{
		if (artikulId > 0)
		{
			InfoWindowParameters.itemInfoParamaters.value1 = artikulId;
			InfoWindow.Show(InfoWindowParameters.itemInfoParamaters);
		}
	}

	private void ProcessClickSearchLocation()
	{
		// Asks for a location that has a contract, ignoring mana locks, and hands its id to the
		// locked-location panel to navigate there.
		int locationIdWithContract = global::player.PlayerLocation.instance.GetLocationIdWithContract(global::player.PlayerLocation.SearchCondition.IgnoreLockByMana);
		EnterLocationHUD.Get.enterLocationLocked.GoToNeedLocation(locationIdWithContract);
	}

	private void ProcessClickNoArtikulElement()
	{
		// Checked before skill and item, so a PVP honour condition always opens the PVP locked
		// window, whatever else is set.
		if (ConditionType == QuestConditionData.QuestConditionType.PVP_HONOUR)
		{
			InfoWindow.Show(InfoWindowParameters.pvpLockedWindowParameters);
			return;
		}
		switch (skill)
		{
		case "ENERGY":
			MiniShop.Show(2, EnterLocationHUD.Get.UpdateScreenStates, null);
			return;
		case "MANA":
			InfoWindowParameters.manaBuyOrFindParameters.callBack = OnFindMana;
			InfoWindow.Show(InfoWindowParameters.manaBuyOrFindParameters);
			return;
		}
		// The remaining branches depend on the item's type id, so nothing happens without a valid
		// artikulId.
		if (artikulId <= 0)
		{
			return;
		}
		ArtikulData artikulData = ArtikulsStorage.Get.artikul(artikulId);
		// Type 10 items are matched to a set by artikulId. The first matching set opens its
		// collection window, with the flag off while a tutorial is showing. If no set matches, the
		// click does nothing.
		if (artikulData.typeID == 10)
		{
			List<SetData> setsList = SetStorage.Get.getSetsList();
			foreach (SetData item in setsList)
			{
				if (item.artikulId == artikulData.id)
				{
					CollectionWindow.Show(item.id, !ScreenManager.Get.tutorial.IsShow());
					global::player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_collection");
					break;
				}
			}
			return;
		}
		if (artikulData.typeID == 2)
		{
			MiniShop.Show(2, EnterLocationHUD.Get.UpdateScreenStates, null);
			return;
		}
		// Equipment has four outcomes. Owned and upgradable starts an upgrade; owned and not
		// upgradable opens the equipment window. Unowned and buyable buys one; unowned and not
		// buyable opens the window.
		if (EquipmentStorage.Get.GetObjectByArtikulId(artikulData.id) != null)
		{
			UserArtikulData artikul = UserArtikulsStorage.Get.GetArtikul(artikulData.id);
			if (artikul != null)
			{
				if (global::player.PlayerEquipmentGrades.CanUpgradeToNextGrade(artikulData.id))
				{
					// The callback captures the looked-up id, not the field, so it refers to this
					// item even if the field changes later.
					ArtikulUpgadeCommand artikulUpgadeCommand = new ArtikulUpgadeCommand(artikulData.id, BuyPolicy.ShopOncePolicy(), delegate
					{
						OnItemUpgrade(artikulData.id);
					});
					artikulUpgadeCommand.Run();
				}
				else
				{
					EquipmentWindow.Show(artikulData.id);
				}
			}
			else if (global::player.PlayerInventory.Get.CanBuyArtikul(artikulData.id))
			{
				ArtikulBuyCommand artikulBuyCommand = new ArtikulBuyCommand(artikulData.id, 1, BuyPolicy.ShopOncePolicy(), delegate
				{
					OnEquipBuy(artikulData.id);
				});
				artikulBuyCommand.Run();
			}
			else
			{
				EquipmentWindow.Show(artikulData.id);
			}
		}
		else if (artikulData.typeID == 30)
		{
			ArtikulBuyCommand artikulBuyCommand2 = new ArtikulBuyCommand(artikulData.id, 1, BuyPolicy.ShopOncePolicy(), delegate
			{
				OnItemBuy(artikulData.id);
			});
			artikulBuyCommand2.Run();
		}
		else if (artikulData.typeID == 4)
		{
			// The buy command is built but not run here. It is stored in the window parameters so
			// the info window can run it, while OnFindRequisit is offered as the way to travel to
			// a location that has the item.
			InfoWindowParameters.locationReqFindOrBuyParameters.buyCommand = new ArtikulBuyCommand(artikulId, artikulCount, BuyPolicy.ShopOncePolicy(), delegate
			{
				OnArtikulBuy();
			});
			InfoWindowParameters.locationReqFindOrBuyParameters.value1 = artikulId;
			InfoWindowParameters.locationReqFindOrBuyParameters.value2 = artikulCount;
			InfoWindowParameters.locationReqFindOrBuyParameters.callBack = OnFindRequisit;
			InfoWindow.Show(InfoWindowParameters.locationReqFindOrBuyParameters);
		}
		else
		{
			ArtikulBuyCommand artikulBuyCommand3 = new ArtikulBuyCommand(artikulId, artikulCount, BuyPolicy.ShopOncePolicy(), delegate
			{
				OnArtikulBuy();
			});
			artikulBuyCommand3.Run();
		}
	}

	private void OnItemUpgrade(int artikulId)
	{
		EnterLocationHUD.Get.PlayAnimationFromEquipment(artikulId);
	}

	private void OnItemBuy(int artikulId)
	{
		EventManager.Get.FireEvent(EngineEvent.UPDATE_DECORATION);
		EventManager.Get.CommitSyncEvents();
	}

	private void OnEquipBuy(int artikulId)
	{
		EquipController.EquipItem(artikulId);
		global::player.PlayerEquipment.Get.PlayEquipSound(artikulId);
		EventManager.Get.FireEvent(EngineEvent.UPDATE_EQUIPMENT);
		EventManager.Get.FireEvent(EngineEvent.UPDATE_DECORATION);
		EventManager.Get.CommitSyncEvents();
		EnterLocationHUD.Get.PlayAnimationFromEquipment(artikulId);
	}

	/// <summary>
	/// Reads the field artikulId when the callback fires, not when the window opened.
	/// </summary>
	private void OnFindRequisit(object obj)
	{
		int locationIdWithArtikulId = global::player.PlayerLocation.instance.GetLocationIdWithArtikulId(artikulId);
		global::player.PlayerLocation.instance.GoToLocation(locationIdWithArtikulId);
		// Started on GameManager, so the delay does not depend on this slot staying active while
		// the HUD hides.
		GameManager.Get.StartCoroutine(EnterLocationHUD.Get.HideDelay());
	}

	private void OnFindMana(object obj)
	{
		ProcessClickSearchLocation();
	}

	private void OnArtikulBuy()
	{
		// Only items with an equipment entry are equipped and play a sound; UPDATE_EQUIPMENT is
		// fired in either case.
		EquipmentData objectByArtikulId = EquipmentStorage.Get.GetObjectByArtikulId(artikulId);
		if (objectByArtikulId != null)
		{
			EquipController.EquipItem(artikulId);
			global::player.PlayerEquipment.Get.PlayEquipSound(artikulId);
		}
		EventManager.Get.FireEvent(EngineEvent.UPDATE_EQUIPMENT);
		EventManager.Get.CommitSyncEvents();
	}
}
