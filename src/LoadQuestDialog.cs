/*
 * Prompts for a quest id, a location id and an optional level id separated by commas, and opens
 * the location entry screen for that quest. The quest, the location and the level are each checked
 * against storage. If any of them is not found, the handler logs a message and returns without
 * changes.
 */
using System;
using UnityEngine;
using quest;
using player;
using evbenia;

public class LoadQuestDialog
{
	public LoadQuestDialog()
	{
	}
	
	public static void Show()
	{
		InputDialog.Show("Enter QuestID+LocationID", OnOk);
	}
	
	private static void OnOk(InputDialog dialog)
	{
        string[] parts = dialog.input.label.text.Split(new[] { ',' });
        // Input with fewer than two parts returns without any log message.
        if (parts.Length < 2)
        {
            return;
		}
        int questId = int.Parse(parts[0]);
		QuestData quest = QuestsStorage.Get.getQuest(questId);
		if (quest == null)
		{
			Debug.Log("Can't find quest ID=" + questId);
			return;
		}
	    int locationId = int.Parse(parts[1]);
		LocationData location = LocationsStorage.Get.getLocation(locationId);
		if (location == null)
		{
			Debug.Log("Can't find location ID=" + locationId);
			return;
		}
	    int levelId = 0;
	    // An explicit level id must match a runLvlId among the location's quest levels. Without
	    // one, the first level whose questId matches is used; for example, "5,3" picks the first
	    // level of location 3 that belongs to quest 5.
	    if (parts.Length > 2)
	    {
	        levelId = int.Parse(parts[2]);
	        evbenia.SubStorage<QuestLevelData> levels = location.questLevelList;
	        bool found = false;
	        for (int i = 0; i < levels.Count; ++i)
	        {
	            if (levels[i].runLvlId == levelId)
	            {
	                found = true;
	                break;
	            }
	        }
	        if (!found)
	        {
	            Debug.Log("Can't find level for level ID=" + levelId);
				return;
	        }
	    }
	    else
	    {
	        evbenia.SubStorage<QuestLevelData> levels = location.questLevelList;
	        for (int i = 0; i < levels.Count; ++i)
	        {
	            if (levels[i].questId == questId)
	            {
	                levelId = levels[i].runLvlId;
	                break;
	            }
	        }
	    }
	    
	    // 0 means the fallback search found no level for the quest, or 0 was entered.
	    if (levelId <= 0)
	    {
            Debug.Log("Can't find level for location ID=" + locationId);
            return;
	    }
        LevelTreeNode.randomPartOff = 0;

        // Stores the level and quest pair for the location before the entry screen opens.
        PlayerQuest.Instance.SetLocationQuestData(locationId, new Pair<int, int> (levelId, questId));
		
		EnterLocationHUD.Show(questId, locationId, levelId, PlayerLocation.instance.GetConditionForOpenLocation(locationId));
	}
}
