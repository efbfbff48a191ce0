/*
 * Holds the shop's tabs and keeps exactly one of them visually active, because SetActiveTab
 * deactivates every other tab before activating the chosen one.
 */
using UnityEngine;

public class ShopTabs : MonoBehaviour
{
	public ShopTab[]  tabs;

	private ShopTab _activeTab;

	public void SetTabText(int index, string btnTitle)
	{
		tabs[index].title.text = btnTitle;
	}

	public void PushButton(int index)
	{
		if(evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			UICamera.selectedObject = tabs[index].gameObject; // select active button
		}

		// The tab is activated before its click delegates fire, and this path skips the blocked
		// check that OnClick applies.
		SetActiveTab(tabs[index]);
		tabs[index].ExecuteClick(); // press button
	}

	public void SetActiveTab(ShopTab activeTab)
	{
		_activeTab = activeTab;
		
		for (int i = 0; i < tabs.Length; i++)
		{
			ShopTab tab = tabs[i];
			if (tab != _activeTab)
			{
				tab.SetActiveState(false);
			}
		}
		_activeTab.SetActiveState(true);
	}
}
