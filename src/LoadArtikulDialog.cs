/*
 * Prompts for an item id and adds one of that item to the player's inventory.
 */
using UnityEngine;
using evbenia.plugins;
using player;

public class LoadArtikulDialog
{
	public LoadArtikulDialog()
	{
	}
	
	public static void Show()
	{
		InputDialog.Show("Enter Artikul ID", OnOk);
	}

	private static void OnOk(InputDialog dialog)
	{
		// The text must be a plain integer; int.Parse throws otherwise.
		int artikulID = int.Parse(dialog.input.label.text);
		PlayerInventory.Get.AddArtikul(artikulID, 1);
	}
}
