/*
 * Prompts for a location id, optionally followed by a comma and a quest level id, and starts that
 * location through the player's cheat entry.
 */
using System;
using UnityEngine;
using player;
using quest;
using evbenia;

public static class LoadLevelDialog
{
    public static void Show()
    {
        InputDialog.Show("Enter Level ID", OnOk);
    }

    private static void OnOk(InputDialog dialog)
    {
        string[] parts = dialog.input.label.text.Split(new [] {','});
        int locationId = Convert.ToInt32(parts[0]);
        int questLevelId = 0;

        // The level part is read only in debug builds and stays 0 in other builds. For example,
        // "12,3" starts location 12 with level 3 in a debug build and with level 0 otherwise.
        if (Debug.isDebugBuild && parts.Length > 1)
        {
            questLevelId = Convert.ToInt32(parts[1]);
        }

        PlayerLocation.instance.StartLocationByCheat(locationId, questLevelId);
    }
}
