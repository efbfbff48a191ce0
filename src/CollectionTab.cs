/*
 * Tab button in a collection tab strip that reports to the CollectionTabs component on its parent,
 * which Awake caches together with its own widget and button. Clicks and ExecuteClick are ignored
 * while the tab is locked.
 */
using UnityEngine;
using System.Collections;

public class CollectionTab : MonoBehaviour {
	public UISprite  fadeInactive;
	public UISprite  tabIcon;
	public UILabel   tabName;

	CollectionTabs _tabs;
	UIWidget       _widget;
	UIButton       _btn;
	bool           _locked;

	public UIButton button { get { return _btn; } }

	void Awake() {
		_tabs   = transform.parent.GetComponent<CollectionTabs>();
		_widget = GetComponent<UIWidget>();
		_btn    = GetComponent<UIButton>();
	}

	/// <summary>
	/// Layers the tab's parts above its own depth: the name at +1, the icon at +2 and the inactive
	/// fade at +3, which is shown only when the tab is not active.
	/// </summary>
	public void SetDepth(int depth, bool active) {
		_widget.depth = depth;
		fadeInactive.depth = depth + 3;
		RSNGUITools.SetActive(fadeInactive.gameObject, !active);
		tabIcon.depth = depth + 2;
		tabName.depth = depth + 1;
	}

	/// <summary>
	/// Runs the button's onClick delegates directly, so code can press the tab without input.
	/// </summary>
	public void ExecuteClick() {
		if(_locked)
			return;

	    EventDelegate.Execute(_btn.onClick);
	}

    /// <summary>
    /// Locking also disables the button and makes the tab inactive, while unlocking only re-enables
    /// the button.
    /// </summary>
    public void Lock(bool flag = true)
    {
        _locked = flag;
        _btn.isEnabled = !_locked;

        if (_locked)
            _tabs.SetTabInactive(this);
    }

	void OnClick() {
		if(_locked)
			return;

		_tabs.SetActiveTab(this);
		StartCoroutine(CheckUpdateClickTab());
	}
	
	/// <summary>
	/// Waits one frame, so the tutorial check runs after the frame of the tab switch.
	/// </summary>
	IEnumerator CheckUpdateClickTab()
	{
		yield return null;
		player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_tab_equipment");
	}

}
