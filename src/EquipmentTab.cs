/*
 * One clickable tab in an EquipmentTabs strip. Awake caches the parent strip and the tab's widget;
 * clicks are handed to the strip, which calls SetDepth on every tab to layer them. After a click,
 * tutorial progress checks run on the next frame. On Android TV, gaining UI selection acts as a
 * click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using evbenia.plugins;

/// <summary>
/// Вкладка для смены отображаемого типа экипировки.
/// </summary>
public class EquipmentTab : MonoBehaviour
{
    public UISprite fadeInactive;
    public UISprite tabIcon;
    public UITexture tabTexture;
    public UILabel tabName;

    private UIWidget _widget;
    private EquipmentTabs _tabs;

    void Awake()
    {
        _tabs = transform.parent.GetComponent<EquipmentTabs>();
        _widget = GetComponent<UIWidget>();
    }

    /// <summary>
    /// Stacks the tab's parts above its base depth: name at +1, icon or texture at +2 and the
    /// inactive fade at +3, so each tab uses four consecutive depths; the fade is visible only on
    /// inactive tabs.
    /// </summary>
    public void SetDepth(int depth, bool active)
    {
        _widget.depth = depth;
        fadeInactive.depth = depth + 3;
        RSNGUITools.SetActive(fadeInactive.gameObject, !active);
        if (tabIcon != null)
        {
            tabIcon.depth = depth + 2;
        }
        if (tabTexture != null)
        {
            tabTexture.depth = depth + 2;
        }
        tabName.depth = depth + 1;
    }

    /// <summary>
    /// While set, clicks are ignored, so neither the tab switch nor the tutorial checks happen.
    /// </summary>
    public bool isBlocked { get; set; }

    void OnClick()
    {
        if (isBlocked)
        {
            return;
        }

        _tabs.SetActiveTab(this);

        StartCoroutine(CheckUpdateClickTab());
    }

    /// <summary>
    /// Waits one frame, then reports the tab visit to the tutorial; the tab at index 1 of the strip
    /// reports one more step.
    /// </summary>
    private IEnumerator CheckUpdateClickTab()
    {
        yield return null;

        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_tab_equipment");

        // Reads index 1 directly, so the strip needs at least two tabs.
        if (_tabs.tabs[1] == this)
        {
            player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("select_weapon_tab");
        }
    }

    void OnSelect(bool isSelected)
    {
        // Runs the button's onClick handlers and this tab's OnClick, so selecting the tab with a
        // TV remote switches to it.
        if (isSelected && DeviceInfo.Get.IsAndroidTV)
        {
            var button = GetComponent<UIButton>();
            EventDelegate.Execute(button.onClick);
            OnClick();
        }

        // When focus leaves a tab while the home window's upgrade button is the selected object, a
        // tutorial step is reported.
        if (!isSelected && HomeWindow.Get != null && UICamera.selectedObject == HomeWindow.Get.upgradeButton)
        {
            player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_home_tab_tv");
        }
    }
}
