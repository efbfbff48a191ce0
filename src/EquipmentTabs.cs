/*
 * Keeps one tab of the strip in front: the active tab gets activeDepth, every other tab a stacked
 * lower depth, and a click sound plays on each switch.
 */
using UnityEngine;
using evbenia.plugins;

/// <summary>
/// Набор вкладок для смены отображаемого типа экипировки.
/// </summary>
public class EquipmentTabs : MonoBehaviour
{
    public EquipmentTab[] tabs;
    public int inactiveStartDepth;
    public int activeDepth;

    private EquipmentTab _activeTab;

    public void SetActiveTab(EquipmentTab activeTab)
    {
        _activeTab = activeTab;

        if (DeviceInfo.Get.IsAndroidTV)
        {
            // On Android TV the UI selection is moved to the active tab.
            UICamera.selectedObject = _activeTab.gameObject;
        }

        for (int i = 0; i < tabs.Length; i++)
        {
            EquipmentTab tab = tabs[i];
            if (tab != _activeTab)
            {
                // Each inactive tab takes four depths, earlier tabs sitting higher: with 3 tabs
                // and inactiveStartDepth 10, tabs 0, 1 and 2 get 10 + 2*4 = 18, 14 and 10.
                tab.SetDepth(inactiveStartDepth + (tabs.Length - 1 - i) * 4, false);
            }
        }

        AudioManager.Play("InterfaceAudioTabClick");
        _activeTab.SetDepth(activeDepth, true);
    }
}
