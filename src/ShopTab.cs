/*
 * Represents one shop tab. When active, it shows its active marker and shifts its background 30
 * units left of the position captured in Awake; when inactive, it moves the background back to
 * that position. Unless the tab is blocked, a click hands the tab to the parent ShopTabs to become
 * the active one. On Android TV, gaining selection both fires the button's onClick delegates and
 * activates the tab.
 */
using UnityEngine;

public class ShopTab : MonoBehaviour
{
	public UILabel title;
	public UISprite tabBackground;
	public UISprite activeSprite;

	#region setup
	const string SPRITE_NAME_ACTIVE = "tab_common-1";
	const string SPRITE_NAME_INACTIVE = "tab_common-0";
	private ShopTabs _tabs;
	#endregion
	
	private bool _isBlocked;

	private Vector3 _defaultPos;

	private float _dX;

	void Awake()
	{
		_tabs  = transform.parent.GetComponent<ShopTabs>();
		_defaultPos = tabBackground.gameObject.transform.localPosition; 

		_dX = 30f;
	}
	
	public void SetActiveState(bool isActive)
	{
		RSNGUITools.SetActive(activeSprite.gameObject, isActive);
		if (isActive) {
			tabBackground.gameObject.transform.localPosition = new Vector3(_defaultPos.x - _dX, _defaultPos.y, _defaultPos.z);
		} else {
			tabBackground.gameObject.transform.localPosition = _defaultPos;
		}
	}
	
	public bool isBlocked
	{
		get { return _isBlocked; }
		set { _isBlocked = value; }
	}

	public void ExecuteClick()
	{
		UIButton button = this.GetComponent<UIButton>();
		EventDelegate.Execute(button.onClick);
	}

	#region event handlers
	void OnClick()
	{
		// A blocked tab ignores clicks, but ShopTabs can still activate it through SetActiveState.
		if (!_isBlocked) 
			_tabs.SetActiveTab(this);
	}
	
	void OnSelect(bool isSelected)
	{
		if(isSelected && evbenia.plugins.DeviceInfo.Get.IsAndroidTV)
		{
			ExecuteClick(); // press button
			OnClick(); // select active button
		}
	}
	#endregion
}
