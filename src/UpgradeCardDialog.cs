/*
 * Prompts for a card id and parses the entered text as an integer.
 */
using UnityEngine;
using evbenia.plugins;

public class UpgradeCardDialog
{
	public UpgradeCardDialog()
	{
	}
	
	public static void Show()
	{
		InputDialog.Show("Enter Card ID", OnOk);
	}
	
	private static void OnOk(InputDialog dialog)
	{
		int locationId = int.Parse(dialog.input.label.text);
	}
}
