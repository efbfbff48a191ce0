/*
 * Prompts for a floor id and runs an offline upgrade command for that floor's next grade, using
 * that grade's money type and cost. Nothing happens when the floor has no next grade.
 */
using UnityEngine;
using evbenia.plugins;
using player;

public class UpgradeFloorDialog
{
	public UpgradeFloorDialog()
	{
	}
	
	public static void Show()
	{
		InputDialog.Show("Enter upgraded FloorID", OnOk);
	}
	
	private static void OnOk(InputDialog dialog)
	{
		// The text must be a plain integer; int.Parse throws otherwise.
		int floorId = int.Parse(dialog.input.label.text);
        HouseFloorGradeData gradeData = PlayerHouse.GetNextFloorGradeData(floorId);
		if (gradeData != null)
		{
			int grade = gradeData.grade;
			int moneyType = gradeData.moneyType;
			int moneyCount = gradeData.moneyCount;

            OfflineCmdUpgradeFloor offlineCommandUpgrade = new OfflineCmdUpgradeFloor(floorId, grade, moneyType, moneyCount);
            offlineCommandUpgrade.run();
		}
	}
}
