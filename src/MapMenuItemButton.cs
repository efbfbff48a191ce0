/*
 * A menu item that shows its icon at full alpha when selected and at 0.8 otherwise, and lets the
 * menu switch its UIButton on or off.
 */
using UnityEngine;

public class MapMenuItemButton : MonoBehaviour
{
    public UISprite IconContainer;
    public Animation SelectedAnimation;

    private UIButton _button;

    private void Start()
    {
        _button = GetComponent<UIButton>();
    }

    private void OnSelect(bool isSelected)
    {
        IconContainer.alpha = isSelected ? 1 : 0.8f;
    }

    public void EnableButton(bool enable)
    {
        if(_button != null)
        {
            _button.enabled = enable;
        }
    }
}
