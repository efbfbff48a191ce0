// Stand-in for NGUI's UIKeyBinding: pressing its key counts as a press and click on its object.
using UnityEngine;

public class UIKeyBinding : MonoBehaviour
{
	public KeyCode keyCode = KeyCode.None;

	private void Update()
	{
		if (keyCode == KeyCode.None || !Input.GetKeyDown(keyCode))
			return;
		UICamera.Notify(gameObject, "OnPress", true);
		UICamera.Notify(gameObject, "OnPress", false);
		UICamera.Notify(gameObject, "OnClick", null);
	}
}
