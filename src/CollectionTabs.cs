 /*
  * Orders a strip of tabs by draw depth. The chosen tab is raised to activeDepth and the others
  * are stacked beneath it. Both public entry points return early on Android TV.
  */
 using UnityEngine;

public class CollectionTabs : MonoBehaviour {
	public CollectionTab[] tabs;
	public int inactiveStartDepth;
	public int activeDepth;

	private CollectionTab _activeTab;

	public void SetActiveTab(CollectionTab activeTab) {
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) return;
		_activeTab = activeTab;
		for (int i = 0; i < tabs.Length; ++i) {
			CollectionTab tab = tabs[i];
			if (tab != _activeTab) {
				SetTabInactive(tab);
			}
		}
		AudioManager.Play("InterfaceAudioTabClick");
		_activeTab.SetDepth(activeDepth, true);
	}

	public void SetTabInactive(CollectionTab tab) {
		for (int j = 0; j < tabs.Length; j++) {
			if (tabs[j] == tab) {
				// Earlier tabs get higher depths: with 3 tabs and inactiveStartDepth 10, tab 0
				// gets 18, tab 1 gets 14 and tab 2 gets 10.
				tab.SetDepth(inactiveStartDepth + (tabs.Length - 1 - j) * 4, false);
			}
		}
	}

	public void PushButton(int index) {
		if (evbenia.plugins.DeviceInfo.Get.IsAndroidTV) return;
		SetActiveTab(tabs[index]);
		tabs[index].ExecuteClick();
	}
}
