using UnityEngine;

/// <summary>
/// Clicks its object when the bound key is pressed, while the component is enabled.
/// </summary>
public class RSUIKeyBinding : MonoBehaviour
{
	public KeyCode keyCode = KeyCode.None;

	private void Update()
	{
		if (keyCode != KeyCode.None && Input.GetKeyDown(keyCode))
		{
			UICamera.Notify(gameObject, "OnClick", null);
		}
	}
}
