/*
 * Fills an NGUI grid inside a horizontal scroll view with one element per entry of the list that
 * Type selects: locked-location conditions, rewards, needed resources or tricks. Setup rebuilds
 * the grid's children and calls UpdateWidget for each index. UpdateWidget passes the element to a
 * per-type method, which toggles the element's good and wrong slots, labels, icons and button, and
 * stores an artikul id and count on the element. Callers must fill the list for the current Type
 * before calling Setup or ResetContent. UpdateScrollViewOffset aligns the grid to the left edge of
 * the clip region and centres it when it fits, and GetRectScrollElement later finds an element by
 * artikul id.
 */
using System;
using System.Collections.Generic;

using evbenia.plugins;

using UnityEngine;

/// <summary>
/// Кастомный пикер для окна локаций.
/// переопределен тип скроллера, базовыый сделан enum.
/// </summary>
public class EnterLocationScrollPicker : RSBasePicker
{
	/// <summary>
	/// Selects the list and updater that UpdateWidget uses: LOCKED reads conditionsList, REWARD
	/// reads rewardsList, NEED reads needList and TRICKS reads tricksList.
	/// </summary>
	public enum ScrollType
	{
		LOCKED,
		REWARD,
		NEED,
		TRICKS,
	}

	/// <summary>
	/// Тип пикера.
	/// </summary>
	public ScrollType Type;

	/// <summary>
	/// Ссылка на грид, куда будут все постепенно добавляться элементы.
	/// </summary>
	public UIGrid grid;

	/// <summary>
	/// Список условий для отображения.
	/// </summary>
	[HideInInspector]
	public List<QuestConditionData> conditionsList;
	
	/// <summary>
	/// Список наград для отображения.
	/// </summary>
	[HideInInspector]
	public List<EnterLocationRewardElementData> rewardsList;

	/// <summary>
	/// Список способностей для отображения.
	/// </summary>
	[HideInInspector]
	public List<TricksData> tricksList;

	/// <summary>
	/// Список требований для отображения.
	/// </summary>
	[HideInInspector]
	public List<NeedData> needList;

	/// <summary>
	/// True once the grid offset has been applied. While it is set, UpdateScrollViewOffset returns
	/// at once; only RepositionScrollViewByWidth clears it.
	/// </summary>
	private bool _scrollViewOffsetUpdated = false;

	/// <summary>
	/// Set once the clip width has been multiplied by the phone UI scale.
	/// </summary>
	private bool _clipRegionScaled = false;

	/// <summary>
	/// Cached in Start and read only by Move, so Move relies on Start having run.
	/// </summary>
	private UIScrollView _uiScrollView;

	private void Start()
	{
		// The offset method fetches its own panel and scroll view, so it does not depend on the
		// field cached on the next line.
		UpdateScrollViewOffset();
		_uiScrollView = GetComponent<UIScrollView>();
	}

	private void OnEnable()
	{
		// Calling this on every enable does no extra work, because the flag makes each call after
		// the first return early.
		UpdateScrollViewOffset();
	}
	
	/// <summary>
	/// Создание статических элементов пикера.
	/// </summary>
	/// <param name="itemCount">Кол-во элементов</param>
	public override void Setup(int itemCount)
	{
		// Allocates a fresh widget array; the old widgets are destroyed below along with the rest
		// of the grid's children.
		items = new UIWidget[itemCount];

		while (grid.transform.childCount > 0)
		{
			Transform child = grid.transform.GetChild(0);
			// Unity's Destroy is deferred to the end of the frame, so the child is detached first;
			// without that, childCount would not drop and this loop would never end.
			child.parent = null;
			Destroy(child.gameObject);
		}

		for (int i = 0; i < itemCount; ++i)
		{
			GameObject go = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
			// Zero-padded names such as "007" for index 7, so name order matches index order up to
			// 999.
			go.name = string.Format("{0:000}", i);
			RSNGUITools.SetActive(go, true);
			items[i] = go.GetComponent<UIWidget>();
			// Widget i shows list entry i, so the list for Type must hold at least itemCount
			// entries.
			UpdateWidget(i, i);
		}

		// The new children are laid out before CalcItemSize reads the first widget's size.
		grid.Reposition();

		CalcItemSize();
	}

	protected override void Move(float delta)
	{
		// Scrolls by delta only when RestrictWithinBounds returns false.
		if (!_uiScrollView.RestrictWithinBounds(true))
		{
			_uiScrollView.Scroll(delta);
		}
	}

	/// <summary>
	/// Высчитывание размера элемента.
	/// </summary>
	protected override void CalcItemSize()
	{
		// With no widgets there is no size to read, and the step vectors keep their previous
		// values.
		if (items == null || items.Length == 0)
		{
			return;
		}

		// Each step is the item height divided by 5000, so a 100-unit item gives 0.02. All four
		// steps use the height; left is positive on x and right is negative.
		float pushBack = 5000f;
		_itemSize = new Vector3(items[0].width, items[0].height, 0);
		_moveUp = new Vector3(0, _itemSize.y / pushBack, 0);
		_moveDown = new Vector3(0, -_itemSize.y / pushBack, 0);
		_moveLeft = new Vector3(_itemSize.y / pushBack, 0, 0);
		_moveRight = new Vector3(-_itemSize.y / pushBack, 0, 0);
	}
	
	private void UpdateScrollViewOffset()
	{
		if (_scrollViewOffsetUpdated)
		{
			return;
		}
		
		// The object stays inactive while the clip region and grid position change. The flag is
		// set before reactivation, so an OnEnable raised by reactivating returns at the guard.
		RSNGUITools.SetActive(gameObject, false);
		UIPanel panel = GetComponent<UIPanel>();
		UIScrollView scrollView = GetComponent<UIScrollView>();
		
		Vector4 baseClipRegion = panel.baseClipRegion;
		// The phone UI scale multiplies the clip width at most once per component, even after
		// RepositionScrollViewByWidth clears the offset flag.
		if (!_clipRegionScaled)
		{
			panel.baseClipRegion = new Vector4(baseClipRegion.x, baseClipRegion.y, baseClipRegion.z * DeviceInfo.Get.phoneUiScale, baseClipRegion.w);
			_clipRegionScaled = true;
		}
		
		// The visible width excludes the soft edge on both sides. With a clip width of 1000 and
		// softness 10 the width is 980; with cellWidth 100, toBorder is -490 + 50 = -440, which
		// puts the first cell's centre half a cell inside the left edge.
		float width = panel.baseClipRegion.z - panel.clipSoftness.x * 2f;
		float toBorder = -(width * 0.5f) + grid.cellWidth * 0.5f;
		
		Vector3 position = grid.transform.localPosition;
		grid.transform.localPosition = new Vector3(toBorder, position.y, position.z);
		
		// Resetting after the grid moves makes the scroll view start from the new grid position.
		scrollView.ResetPosition();
		_scrollViewOffsetUpdated = true;
		
		RSNGUITools.SetActive(gameObject, true);

		// When all cells fit, the view is shifted to centre them. Continuing the example with 3
		// items: widthGrid is 300 and moveCenter is 440 - 150 + 50 = 340. The cast truncates
		// before halving, so a width of 255 halves to 127.
		float widthGrid = grid.cellWidth * itemCount;
		if (widthGrid <= width)
		{
			float moveCenter = -toBorder - (int)widthGrid / 2 + grid.cellWidth * 0.5f;
			scrollView.MoveRelative(new Vector3(moveCenter, 0, 0));
		}
	}

	/// <summary>
	/// Re-applies the offset only when the grid fits inside the visible width; for a wider grid it
	/// returns without changing anything.
	/// </summary>
	public void RepositionScrollViewByWidth()
	{
		UIPanel panel = GetComponent<UIPanel>();
		float widthGrid = grid.cellWidth * itemCount;
		float width = panel.baseClipRegion.z - panel.clipSoftness.x * 2f;
		if (widthGrid > width)
		{
			return;
		}

		// Clears the flag so the offset is applied again; the clip width keeps its single
		// phoneUiScale multiplication.
		_scrollViewOffsetUpdated = false;
		UpdateScrollViewOffset();
	}

	public override void UpdateWidget(int widgetIndex, int newContentIndex)
	{
		// Elements are reused, so each updater sets the sub-widgets it depends on. A Type outside
		// the four cases leaves the element unchanged.
		EnterLocationScrollElement element = GetElement(widgetIndex);

		switch (Type)
		{
			case ScrollType.LOCKED:
				UpdateLockedContent(newContentIndex, element);
				break;
			case ScrollType.NEED:
				UpdateNeedContent(newContentIndex, element);
				break;
			case ScrollType.REWARD:
				UpdateRewardContent(newContentIndex, element);
				break;
			case ScrollType.TRICKS:
				UpdateTricksContent(newContentIndex, element);
				break;
			default:
				break;
		}
	}

	public void ResetContent()
	{
		// Refreshes every widget from the same index of the current list, without rebuilding the
		// grid as Setup does.
		for (int i = 0; i < itemCount; ++i)
		{
			UpdateWidget(i, i);
		}
	}

	public EnterLocationScrollElement GetElement(int widgetIndex)
	{
		return items[widgetIndex].GetComponent<EnterLocationScrollElement>();
	}

	/// <summary>
	/// Every condition type except LEVEL shows in the wrong slot with a button; LEVEL uses the good
	/// slot's special element. conditionType is an int cast to the enum, so a value outside these
	/// cases only sets the element type and hides the wrong label.
	/// </summary>
	private void UpdateLockedContent(int index, EnterLocationScrollElement element)
	{
		element.elementType = EnterLocationScrollElement.ElementType.LOCKED;
		RSNGUITools.SetActive(element.elementWrongLabel.gameObject, false);

		QuestConditionData condition = conditionsList[index];
		switch ((QuestConditionData.QuestConditionType)condition.conditionType)
		{
			case QuestConditionData.QuestConditionType.ARTIKUL:
				element.ConditionType = QuestConditionData.QuestConditionType.ARTIKUL;
				// An equipment artikul is shown with its required grade taken from value3; any
				// other artikul is shown as a count to collect.
				if (player.PlayerEquipment.Get.IsEquipment(condition.value1))
				{
					SetDataGradeEquipment(condition.value1, condition.value3, condition.isAlternativeBuy, element);
				}
				else
				{
					SetDataArtikul(condition, element);
				}

				break;
			case QuestConditionData.QuestConditionType.COLLECTION_CHARGE:
				element.ConditionType = QuestConditionData.QuestConditionType.COLLECTION_CHARGE;
				RSNGUITools.SetActive(element.slotGood.gameObject, false);
				RSNGUITools.SetActive(element.slotWrong.gameObject, true);
				RSNGUITools.SetActive(element.plateWrong.gameObject, false);

				SetData set = SetStorage.Get.getSet(condition.value1);
				// value1 is a set id. If the set is unknown, this case ends here, before the
				// button is shown.
				if (set == null)
				{
					break;
				}

				ArtikulData artikulSummon = ArtikulsStorage.Get.artikul(set.artikulId);
				if (artikulSummon != null)
				{
					element.elementWrong.mainTexture = artikulSummon.GetTexture();
					UserArtikulData artikulUser = UserArtikulsStorage.Get.GetArtikul(artikulSummon.id);
					int countHave = 0;

					if (artikulUser != null)
					{
						countHave = artikulUser.cnt;
					}

					// The count label is shown only when more than one is needed, but its text is
					// always set. For example, value2 5 with 2 held gives "2/5" and artikulCount
					// 3; holding 5 or more gives 0 or less.
					if (condition.value2 > 1)
					{
						RSNGUITools.SetActive(element.elementWrongLabel.gameObject, true);
					}

					element.elementWrongLabel.text = string.Format("{0}/{1}", countHave, condition.value2);
					element.artikulId = artikulSummon.id;
					element.artikulCount = condition.value2 - countHave;
				}

				RSNGUITools.SetActive(element.btnWrong.gameObject, true);
				element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.DEFAULT, false);
				element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.charge_collection");

				break;
			case QuestConditionData.QuestConditionType.EQUIPED_GEAR:
				element.ConditionType = QuestConditionData.QuestConditionType.EQUIPED_GEAR;
				SetDataGradeEquipment(condition.value1, condition.value2, condition.isAlternativeBuy, element);

				break;
			case QuestConditionData.QuestConditionType.LEVEL:
				element.ConditionType = QuestConditionData.QuestConditionType.LEVEL;
				RSNGUITools.SetActive(element.slotGood.gameObject, true);
				RSNGUITools.SetActive(element.slotWrong.gameObject, false);
				RSNGUITools.SetActive(element.plateGood.gameObject, false);
				// An artikul id of -1 keeps GetRectScrollElement from matching this slot for any
				// non-negative id.
				element.artikulId = -1;
				RSNGUITools.SetActive(element.elementGood.gameObject, false);
				RSNGUITools.SetActive(element.elementGoodLabel.gameObject, false);
				RSNGUITools.SetActive(element.isQuest.gameObject, false);

				RSNGUITools.SetActive(element.specialElement.gameObject, true);
				element.specialIcon.spriteName = "exp_icon";
				element.specialLabel.text = string.Format("{0} {1}", LocalizationStorage.text("enter_location_window.level_requires"), condition.value1.ToString());
				
				break;
			case QuestConditionData.QuestConditionType.TRICK:
				element.ConditionType = QuestConditionData.QuestConditionType.TRICK;
				RSNGUITools.SetActive(element.slotGood.gameObject, false);
				RSNGUITools.SetActive(element.slotWrong.gameObject, true);
				RSNGUITools.SetActive(element.plateWrong.gameObject, false);

				// Looks up the artikul that grants the trick in value1; if none is found, only the
				// button is set up.
				ArtikulData artikulTrick = player.PlayerInventory.Get.GetArtikulByTrickId(condition.value1);

				if (artikulTrick != null)
				{
					element.elementWrong.mainTexture = artikulTrick.GetTexture();
					RSNGUITools.SetActive(element.elementWrongLabel.gameObject, false);
					element.artikulId = artikulTrick.id;
					element.artikulCount = 1;
				}

				RSNGUITools.SetActive(element.btnWrong.gameObject, true);
				element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.BUY,
										 artikulTrick != null && artikulTrick.priceType == 2);
				element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.buy");

				break;
			case QuestConditionData.QuestConditionType.PVP_HONOUR:
				element.ConditionType = QuestConditionData.QuestConditionType.PVP_HONOUR;
				// Unlike the other cases, this one does not toggle the good and wrong slots.
				element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.DEFAULT, false);
				element.btnWrongLabel.text = LocalizationStorage.text("info_window_buttons.get_btn.text");
				QuestIconData iconData = QuestIconStorage.Get.getIconByCode(QuestIconStorage.PVP_HOUSE_ICON);
				if (iconData != null)
				{
					element.elementWrong.mainTexture = iconData.GetTexture();
				}

				RSNGUITools.SetActive(element.plateWrong.gameObject, false);

				break;
		}
	}

	/// <summary>
	/// Shows the lock ribbon when any of four checks fails: the artikul's honour lock or minimum
	/// level, or, when a next grade exists, that grade's honour or level requirement. The label
	/// names the first failing check in the order badge, grade honour, artikul level, grade level.
	/// For example, house level 3 with lockHonor 5 shows the honour text with 5, whatever the level
	/// checks say.
	/// </summary>
	private void CheckLockedByHonor(ArtikulData artikulData, EnterLocationScrollElement element)
	{
		ArtikulGrade artikulGrade = player.PlayerEquipmentGrades.GetNextGradeData(artikulData.id);
		int houseLevel = player.PlayerHouse.GetHouseLevelAutority();
		int level = player.Player.Get.GetUserLevel();
		bool lockHouselevel = false;
		bool lockLevel = false;
		if (artikulGrade != null)
		{
			lockHouselevel = artikulGrade.needHonor > houseLevel;
			lockLevel = artikulGrade.level > level;
		}

		bool lockArtikul = artikulData.levelMin > level;
		bool lockBadge = artikulData.lockHonor > houseLevel;
		bool isLocked = lockBadge || lockHouselevel || lockArtikul || lockLevel;
		RSNGUITools.SetActive(element.lockRibbon.gameObject, isLocked);
		if (!isLocked)
		{
			return;
		}

		// This is empty when there is no next grade, but lockLevel can only be true when a next
		// grade exists.
		string gradeLevel = artikulGrade != null ? artikulGrade.level.ToString() : string.Empty;
		if (lockBadge)
		{
			element.lockRibbonLabel.text = string.Format("{0} {1}", LocalizationStorage.text("shop.locked_honor"), artikulData.lockHonor.ToString());
		}
		else if (lockHouselevel)
		{
			element.lockRibbonLabel.text = LocalizationStorage.text("shop.locked_honor") + " " + artikulGrade.needHonor.ToString();
		}
		else if (lockArtikul)
		{
			element.lockRibbonLabel.text = LocalizationStorage.text("need.level") + " " + artikulData.levelMin.ToString();
		}
		else if (lockLevel)
		{
			element.lockRibbonLabel.text = LocalizationStorage.text("need.level") + " " + gradeLevel.ToString();
		}
	}


	/// <summary>
	/// Shows an equipment requirement. The button reads upgrade, with a star holding the required
	/// grade, when the owned copy is below that grade; it reads move when the owned copy is at or
	/// above it; it reads buy when the player has none. For example, required grade 3 with an owned
	/// copy at grade 2 gives upgrade with star 3.
	/// </summary>
	private void SetDataGradeEquipment(int artikulId, int grade, bool isAlternativeBuy, EnterLocationScrollElement element)
	{
		RSNGUITools.SetActive(element.slotGood.gameObject, false);
		RSNGUITools.SetActive(element.slotWrong.gameObject, true);
		RSNGUITools.SetActive(element.plateWrong.gameObject, false);
		// The star is hidden first, so a reused element shows it only when the upgrade branch
		// applies.
		NGUITools.SetActive(element.star.gameObject, false);

		if (isAlternativeBuy)
		{
			element.alternativeBuy.text = LocalizationStorage.text("enter_location_window.alternative");
			RSNGUITools.SetActive(element.alternativeBuy.gameObject, true);
		}

		ArtikulData artikulEquipment = ArtikulsStorage.Get.artikul(artikulId);
		if (artikulEquipment != null)
		{
			element.elementWrong.mainTexture = artikulEquipment.GetTexture();
			RSNGUITools.SetActive(element.elementWrongLabel.gameObject, false);
			element.elementWrongLabel.text = string.Empty;
			element.artikulId = artikulEquipment.id;
			element.artikulCount = 1;
		}

		RSNGUITools.SetActive(element.btnWrong.gameObject, true);
		RSNGUITools.SetActive(element.elementWrongLabel.gameObject, false);

		UserArtikulData haveEquipment = UserArtikulsStorage.Get.GetArtikul(artikulId);
		if (haveEquipment != null)
		{
			element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.UPGRADE, false);
			if (haveEquipment.grade < grade)
			{
				element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.upgrade");
				RSNGUITools.SetActive(element.star.gameObject, true);
				element.starLabel.text = grade.ToString();
			}
			else
			{
				element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.move");
			}
		}
		else
		{
			element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.BUY,
									 artikulEquipment.priceType == 2);
			element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.buy");
		}

		// Runs for owned and unowned equipment alike.
		CheckLockedByHonor(artikulEquipment, element);
	}

	/// <summary>
	/// Shows a plain artikul condition as have/need from value1 and value2, with a buy button;
	/// artikulCount is the shortfall, as in the collection case.
	/// </summary>
	private void SetDataArtikul(QuestConditionData condition, EnterLocationScrollElement element)
	{
		RSNGUITools.SetActive(element.slotGood.gameObject, false);
		RSNGUITools.SetActive(element.slotWrong.gameObject, true);
		RSNGUITools.SetActive(element.plateWrong.gameObject, false);

		ArtikulData artikulData = ArtikulsStorage.Get.artikul(condition.value1);
		if (artikulData != null)
		{
			element.elementWrong.mainTexture = artikulData.GetTexture();
			UserArtikulData artikulUser = UserArtikulsStorage.Get.GetArtikul(condition.value1);
			int countHave = 0;
			if (artikulUser != null)
			{
				countHave = artikulUser.cnt;
			}

			if (condition.value2 > 1)
			{
				RSNGUITools.SetActive(element.elementWrongLabel.gameObject, true);
			}

			element.elementWrongLabel.text = string.Format("{0}/{1}", countHave, condition.value2);
			element.artikulId = artikulData.id;
			element.artikulCount = condition.value2 - countHave;
		}
		RSNGUITools.SetActive(element.btnWrong.gameObject, true);
		element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.BUY,
								 artikulData != null && artikulData.priceType == 2);
		element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.buy");
	}

	/// <summary>
	/// Artifacts use the item slot and the quest marker. Other types use the special element, with
	/// the money icon for MONEY and the exp icon for any other type. The label chosen here then
	/// shows the amount.
	/// </summary>
	private void UpdateRewardContent(int index, EnterLocationScrollElement element)
	{
		element.elementType = EnterLocationScrollElement.ElementType.REWARD;
		RSNGUITools.SetActive(element.slotGood.gameObject, true);
		RSNGUITools.SetActive(element.slotWrong.gameObject, false);
		RSNGUITools.SetActive(element.plateGood.gameObject, false);

		BonusItemData bonusItem = rewardsList[index].ItemData;
		UILabel label;
		if (bonusItem.type == "ARTIFACT")
		{
			RSNGUITools.SetActive(element.elementGood.gameObject, true);
			element.elementGood.mainTexture = bonusItem.GetTexture();
			element.elementGoodLabel.text = string.Empty;
			RSNGUITools.SetActive(element.isQuest.gameObject, rewardsList[index].IsQuest);
			label = element.elementGoodLabel;
            // The artikul id lets GetRectScrollElement find this reward.
            element.artikulId = bonusItem.GetArtikulId();

			RSNGUITools.SetActive(element.specialElement.gameObject, false);
		}
		else
		{
			RSNGUITools.SetActive(element.specialElement.gameObject, true);
			if (bonusItem.type == "MONEY")
			{
				element.specialIcon.spriteName = "money_icon";
			}
			else
			{
				element.specialIcon.spriteName = "exp_icon";
			}

			label = element.specialLabel;
			RSNGUITools.SetActive(element.elementGood.gameObject, false);
			RSNGUITools.SetActive(element.elementGoodLabel.gameObject, false);
			RSNGUITools.SetActive(element.isQuest.gameObject, false);
		}

		// Minimum 0 and maximum 10 gives "0 - 10"; minimum 5 with maximum 0 or 5 gives "5";
		// minimum 5 and maximum 8 gives "5 - 8"; both zero hides the label.
		if (rewardsList[index].MinValue != 0 || rewardsList[index].MaxValue != 0)
		{
			RSNGUITools.SetActive(label.gameObject, true);
			if (rewardsList[index].MinValue == 0)
			{
				label.text = string.Format("0 - {0}", rewardsList[index].MaxValue);
			}
			else if (rewardsList[index].MaxValue == 0 || rewardsList[index].MaxValue == rewardsList[index].MinValue)
			{
				label.text = rewardsList[index].MinValue.ToString();
			}
			else
			{
				label.text = string.Format("{0} - {1}", rewardsList[index].MinValue, rewardsList[index].MaxValue);
			}
		}
		else
		{
			RSNGUITools.SetActive(label.gameObject, false);
		}
	}

	private void UpdateNeedContent(int index, EnterLocationScrollElement element)
	{
		element.elementType = EnterLocationScrollElement.ElementType.NEED;

		NeedData need = needList[index];

        // A need is met when haveCount reaches needCount; a met need uses the good slot and no
        // button.
        if (need.haveCount >= need.needCount)
        { 
            RSNGUITools.SetActive(element.slotGood.gameObject, true);
            RSNGUITools.SetActive(element.slotWrong.gameObject, false);
            RSNGUITools.SetActive(element.plateGood.gameObject, false);
            // For ENERGY, CURRENT_STAR and MANA the label reads need/have, so need 10 and have 12
            // shows "10/12"; other skills read have/need.
            if (need.skill == "ENERGY" || need.skill == "CURRENT_STAR" || need.skill == "MANA")
            {
                element.elementGoodLabel.text = string.Format("{0}/{1}", need.needCount, need.haveCount);
            }
            else
            {
                element.elementGoodLabel.text = string.Format("{0}/{1}", need.haveCount, need.needCount);
            }

            element.elementGood.mainTexture = need.icon;
		}
		else
		{
			RSNGUITools.SetActive(element.slotGood.gameObject, false);
			RSNGUITools.SetActive(element.slotWrong.gameObject, true);
			RSNGUITools.SetActive(element.plateWrong.gameObject, true);
			element.plateWrongLabel.text = LocalizationStorage.text("enter_location_window.shortage");
			RSNGUITools.SetActive(element.elementWrongLabel.gameObject, true);
            if (need.skill == "ENERGY" || need.skill == "CURRENT_STAR" || need.skill == "MANA")
            {
                element.elementWrongLabel.text = string.Format("{0}/{1}", need.needCount, need.haveCount);
            }
            else
            {
                element.elementWrongLabel.text = string.Format("{0}/{1}", need.haveCount, need.needCount);
            }

            RSNGUITools.SetActive(element.btnWrong.gameObject, true);
			element.artikulId = need.artikulId;
			element.skill = need.skill;

            // A CURRENT_STAR shortage gets a move button that searches for a location, plus a
            // helper arrow unless the HUD's NPC is shown.
            if (need.skill == "CURRENT_STAR")
            {
                element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.SEARCH_LOCATION,
                                                         false);
                element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.move");
                element.needSearchStars = true;
                if (!EnterLocationHUD.Get.NpcIsShown())
                {
                    HelperArrow.AddArrow(element.btnBuySprite, HelperArrow.Direction.LEFT, EnterLocationHUD.Get.arrowPanel, "lockarrow");
                }

            }
     
			// A positive artikul id switches the button to buy, replacing the move setup above
			// when both apply.
			if (element.artikulId > 0)
			{
				element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.BUY,
										 ArtikulsStorage.Get.artikul(element.artikulId).priceType ==
										 2);
				element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.buy");
				if (!EnterLocationHUD.Get.NpcIsShown())
				{
			        HelperArrow.AddArrow(element.btnBuySprite, HelperArrow.Direction.LEFT, EnterLocationHUD.Get.arrowPanel, "lockarrow");
                }
			}

            element.elementWrong.mainTexture = need.icon;
            // The shortfall: need 10 and have 4 gives 6.
            element.artikulCount = need.needCount - need.haveCount;
        }
	}

	private void UpdateTricksContent(int index, EnterLocationScrollElement element)
	{
		// Both plates are active, and the slot shown by ownership decides which plate and icon are
		// seen; the buy button is set up either way. The icon comes from the granting artikul when
		// one exists, otherwise from the trick.
		TricksData trick = tricksList[index];

		ArtikulData artikulTrick = GetArtikulByTrick(trick);
		UserArtikulData haveArtikul = artikulTrick != null ? UserArtikulsStorage.Get.GetArtikul(artikulTrick.id) : null;

		element.elementType = EnterLocationScrollElement.ElementType.TRICK;
		element.trickId = trick.id;
		// 0 when no artikul grants the trick.
		element.artikulId = artikulTrick != null ? artikulTrick.id : 0;

		RSNGUITools.SetActive(element.slotGood.gameObject, haveArtikul != null);
		RSNGUITools.SetActive(element.slotWrong.gameObject, haveArtikul == null);
		RSNGUITools.SetActive(element.plateGood.gameObject, true);
		RSNGUITools.SetActive(element.plateWrong.gameObject, true);

		element.plateGoodLabel.text = LocalizationStorage.text("enter_location_window.you_have_trick");
		element.plateWrongLabel.text = LocalizationStorage.text("enter_location_window.you_need_trick");

		RSNGUITools.SetActive(element.elementGoodLabel.gameObject, false);
		RSNGUITools.SetActive(element.elementWrongLabel.gameObject, false);
		element.SetButtonSprites(EnterLocationScrollElement.ButtonMode.BUY, (artikulTrick != null && artikulTrick.priceType == 2));
		element.btnWrongLabel.text = LocalizationStorage.text("enter_location_window.buy");

		Texture2D icon;
		if (artikulTrick != null)
		{
			icon = artikulTrick.GetTexture();
		}
		else
		{
			icon = trick.GetTexture();
		}

		if (haveArtikul != null)
		{
			element.elementGood.mainTexture = icon;
		}
		else
		{
			element.elementWrong.mainTexture = icon;
		}
	}

	private ArtikulData GetArtikulByTrick(TricksData trick)
	{
		// Scans every artikul of type 30 for an ABILITY skill whose value equals the trick's
		// ability id and returns the first match, or null. Each call scans all those artikuls and
		// their skills.
		AbilityData ability = AbilityStorage.Get.GetAbilityByTrickId(trick.id);
		List<ArtikulData> artikuls = ArtikulsStorage.Get.artikulsByType(30);
		for (int i = 0; i < artikuls.Count; i++)
		{
			foreach (ArtikulSkill skill in artikuls[i].skills)
			{
				if (skill.skillId == "ABILITY")
				{
					int abilityId = skill.value;
					if (ability.Id == abilityId)
					{
						return artikuls[i];
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Получение UI рамки вокруг необходимого предмета.
	/// </summary>
	/// <param name="artikulId">Арикул предмета</param>
	/// <returns>Рамка</returns>
	public UIRect GetRectScrollElement(int artikulId)
	{
		// Returns the good slot of the first element whose artikul id matches, or null when there
		// are no widgets or no match. The good slot is returned even for an element that is
		// showing its wrong slot.
		if (items == null)
		{
			return null;
		}

		for (int i = 0; i < items.Length; ++i)
		{
			EnterLocationScrollElement element = GetElement(i);
			if (element.artikulId == artikulId)
			{
				return element.slotGood;
			}
		}

		return null;
	}

	/// <summary>
	/// Структура данных для необходимого элемента скроллового пикера
	/// </summary>
	public struct NeedData
	{
		/// <summary>
		/// Иконка необходимого элемента.
		/// </summary>
		public Texture2D icon;

		/// <summary>
		/// Арикул необходимого элемента.
		/// </summary>
		public int artikulId;

		/// <summary>
		/// Тип ресурса.
		/// </summary>
		public string skill;

		/// <summary>
		/// Кол-во у плеера.
		/// </summary>
		public int haveCount;

		/// <summary>
		/// Кол-во необходимое.
		/// </summary>
		public int needCount;
	}
}
