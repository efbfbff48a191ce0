/*
 * Switches the enter-location HUD screen in the direction set by forward when selected, then
 * clears the UI selection.
 */
using UnityEngine;

public class ArrowSelectionListener : MonoBehaviour
{
   public bool forward;
   public ArrowSelectionListener()
   {
   }

   private void OnSelect()
   {
		EnterLocationHUD.Get.SwitchScreenState(forward);
		UICamera.selectedObject = null;
	}
}
