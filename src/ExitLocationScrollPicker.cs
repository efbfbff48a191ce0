/*
 * Builds a horizontal NGUI grid of reward slots from rewardList, which must be filled before Setup
 * runs. Setup destroys the grid's existing children, creates one item per entry, fills each
 * through UpdateWidget and repositions the grid. On the first Start or OnEnable, the grid is
 * shifted so its first cell sits at the left of the clipped area, and when all cells fit the
 * scroller is moved to center them. For the REWARD type, each slot shows a general icon, an
 * artifact texture, or a special sprite for money, honor, rating or experience, plus a count label
 * and a bonus ribbon. GetRectAndMoveScrollElement finds a slot by artikul id, scrolls and returns
 * its icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExitLocationScrollPicker : RSBasePicker
{
    public ScrollType Type;
    public UIGrid grid;
    [HideInInspector]
    public List<ExitLocationRewardElementData> rewardList;

    /// <summary>
    /// Makes the offset run only once; later enables skip it.
    /// </summary>
    bool _scrollViewOffsetUpdated = false;

    void Start()
    {
        UpdateScrollViewOffset();
    }

    void OnEnable()
    {
        UpdateScrollViewOffset();
    }

    public override void Setup(int itemCount)
    {
        items = new UIWidget[itemCount];
        // Each child is unparented before Destroy because Destroy is deferred to the end of the
        // frame, so childCount would not drop and this loop would never end.
        while (grid.transform.childCount > 0)
        {
            Transform c = grid.transform.GetChild(0);
            c.parent = null;
            GameObject.Destroy(c.gameObject);
        }

        for (int i = 0; i < itemCount; ++i)
        {
            GameObject child = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
            // Zero-padded names such as "007" keep name order equal to index order.
            child.name = string.Format("{0:000}", i);
            RSNGUITools.SetActive(child, true);
            items[i] = child.GetComponent<UIWidget>();
            // Widget index and content index are the same because every entry gets its own widget.
            UpdateWidget(i, i);
        }

        grid.Reposition();
    }

    void UpdateScrollViewOffset()
    {
        if (_scrollViewOffsetUpdated)
        {
            return;
        }

        UIPanel panel = GetComponent<UIPanel>();
        UIScrollView scroller = GetComponent<UIScrollView>();
        // Visible width excludes the soft edge on both sides, e.g. a 600 clip with softness 20
        // gives 560.
        float width = panel.baseClipRegion.z - (panel.clipSoftness.x * 2);
        // Puts the first cell's center half a cell in from the left edge, e.g. width 560 and cell
        // 100 give -280 + 50 = -230.
        float gridOffset = -width * 0.5f + grid.cellWidth * 0.5f;

        Vector3 gridLocalPosition = grid.transform.localPosition;

        grid.transform.localPosition = new Vector3(gridOffset, gridLocalPosition.y, gridLocalPosition.z);

        scroller.ResetPosition();

        float bigScrollSize = grid.cellWidth * itemCount;
        // Lists wider than the view stay left-aligned and scrollable.
        if (bigScrollSize <= width)
        {
            // With 3 cells of 100: 230 - 150 + 50 = 130, moving the centers from -230, -130, -30
            // to -100, 0, 100, centered in the view.
            float moveRelative = -gridOffset - (int)bigScrollSize / 2 + grid.cellWidth * 0.5f;

            scroller.MoveRelative(new Vector3(moveRelative, 0, 0));
        }

        _scrollViewOffsetUpdated = true;
    }

    #region implemented abstract members of RSBasePicker

    /// <summary>
    /// Only REWARD slots are filled; STATISTIC slots are left as created.
    /// </summary>
    public override void UpdateWidget(int widgetIndex, int newContentIndex)
    {
        ExitLocationScrollElement current = GetElement(widgetIndex);

        switch (Type)
        {
            case ScrollType.REWARD:
                UpdateRewardElement(current, newContentIndex);
                break;
            case ScrollType.STATISTIC:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A non-zero IconId wins, then an ARTIFACT item, and anything else uses the special sprite;
    /// ItemData is only dereferenced when IconId is zero.
    /// </summary>
    void UpdateRewardElement(ExitLocationScrollElement element, int index)
    {
        BonusItemData item = rewardList[index].ItemData;
        UILabel label;

        if (rewardList[index].IconId != 0)
        {
            RSNGUITools.SetActive(element.elementIcon.gameObject, true);
            element.elementIcon.mainTexture = QuestIconStorage.Get.getGeneralIcon(rewardList[index].IconId).GetTexture();
            label = element.elementLabel;
            RSNGUITools.SetActive(element.specialSprite.gameObject, false);
        }
        else if (item.type == "ARTIFACT")
        {
            RSNGUITools.SetActive(element.elementIcon.gameObject, true);
            element.elementIcon.mainTexture = item.GetTexture();
            label = element.elementLabel;
            RSNGUITools.SetActive(element.questIcon.gameObject, rewardList[index].IsQuest);
            RSNGUITools.SetActive(element.specialSprite.gameObject, false);
        }
        else
        {
            // The special sprite uses its own label, so the regular icon, label and quest marker
            // are hidden.
            RSNGUITools.SetActive(element.specialSprite.gameObject, true);

            if (item.type == "MONEY")
            {
                element.specialIcon.spriteName = "money_icon";
                // The slot type, which sets what a click opens, is set only for PvP rewards.
                if(rewardList[index].isPvP)
                    element.typeSlot = SlotPvPType.REWARD_MONEY;
            }
            else
                if (item.type == "HONOR")
                {                
                    element.specialIcon.spriteName = "honor_icon";
                    if (rewardList[index].isPvP)
                        element.typeSlot = SlotPvPType.REWARD_HONOR;
                }
                else if (item.type == "RATING")
                {
                    element.specialIcon.spriteName = "rating_icon";
                    if (rewardList[index].isPvP)
                        element.typeSlot = SlotPvPType.REWARD_SCORE;
                }
                else
                {
                    // Any type not matched above gets the experience icon.
                    element.specialIcon.spriteName = "exp_icon";
                }
            label = element.specialLabel;
            RSNGUITools.SetActive(element.elementIcon.gameObject, false);
            RSNGUITools.SetActive(element.elementLabel.gameObject, false);
            RSNGUITools.SetActive(element.questIcon.gameObject, false);
        }

        // The label shows when Count is above one or a maximum is given, e.g. Count 3 and MaxCount
        // 10 show "3/10" in two colors, while Count 1 with MaxCount 0 hides it.
        if (rewardList[index].Count > 1 || rewardList[index].MaxCount != 0)
        {
            RSNGUITools.SetActive(label.gameObject, true);
            if (rewardList[index].MaxCount != 0)
            {
                label.text = string.Format("[ebd9ba]{0}[-]" + "[FFA124]/{1}[-]", rewardList[index].Count, rewardList[index].MaxCount);
            }
            else
            {
                label.text = string.Format("[ebd9ba]{0}[-]", rewardList[index].Count);
            }
        }
        else
        {
            RSNGUITools.SetActive(label.gameObject, false);
            label.text = string.Empty;
        }

		// A bonus with BonusCount 15 shows "+15%"; with zero it shows the localized bonus text.
		RSNGUITools.SetActive(element.ribbon.gameObject, rewardList[index].IsBonus);
		if (rewardList[index].IsBonus)
		{
			if (rewardList[index].BonusCount != 0)
			{
				element.ribbonLabel.text = string.Format("+{0}%", rewardList[index].BonusCount);
			}
			else
			{
				element.ribbonLabel.text = LocalizationStorage.text("exit_location_window.ribbon_bonus");
			}
		}
    }

    public ExitLocationScrollElement GetElement(int widgetIndex)
    {
        return items[widgetIndex].GetComponent<ExitLocationScrollElement>();
    }

    /// <summary>
    /// Returns null when the list or items are missing or no entry matches; entries without
    /// ItemData are skipped.
    /// </summary>
    public UIRect GetRectAndMoveScrollElement(int artikulId)
    {
        if (rewardList == null || items == null)
        {
            return null;
        }

        for (int i = 0; i < rewardList.Count; i++)
        {
            ExitLocationRewardElementData elementData = rewardList[i];

            if (elementData.ItemData == null)
            {
                continue;
            }

            if (elementData.ItemData.GetArtikulId() == artikulId)
            {
                UIScrollView scroller = GetComponent<UIScrollView>(); 

                if (scroller.canMoveHorizontally)
                {
                    // Shifts by half a cell per index, e.g. index 4 with 100-wide cells moves left
                    // by 200.
                    float moveRelative = grid.cellWidth / 2f * i; 

                    scroller.MoveRelative(new Vector3(-moveRelative, 0, 0));
                }

                // The list index is used as the widget index, so items must have been built from
                // this same rewardList.
                return GetElement(i).elementIcon;
            }
        }

        return null;
    }
    #endregion

    public enum ScrollType
    {
        REWARD,
        STATISTIC
    }
}

/// <summary>
/// Data for one reward slot, read by UpdateRewardElement to choose the icon, count label, ribbon
/// and PvP slot type.
/// </summary>
public class ExitLocationRewardElementData
{
    public BonusItemData ItemData;
    public bool IsQuest;
    public int Count;
    public int MaxCount;
    public bool IsBonus;
    public int BonusCount;
    public int IconId;
    public bool isPvP;
}
