/*
 * Builds the backup selection window from a server Amf3Array of backup entries.
 * BackupListWindow.Show loads the window and passes the array to OnShow, which publishes the
 * static instance, fills the header texts and calls InitScroll. InitScroll parses each entry into
 * a BackupItemData, clones one BackupItem row per entry under the grid, then positions the scroll
 * view once. A row's restore button calls back through BackupListWindow.Get, which stays set only
 * between OnShow and OnHide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using evbenia.network;
using Amf;
using evbenia;

public sealed class BackupItemData
{
    public int idBackup;
    public string data;
    public string level;
    public string gameMoney;
    public string realMoney;
    public string verCode;

    /// <summary>
    /// Any missing field stops parsing early and leaves the remaining fields at their defaults. A
    /// missing backup_id leaves idBackup at 0 and every string null, while int.Parse and
    /// double.Parse throw on values that are present but not numeric.
    /// </summary>
    public BackupItemData(Amf3Array backupInfo)
    {
        string sIdBackup = AmfNetworkResponse.getValue<string>(backupInfo, "backup_id", string.Empty);

        if (string.IsNullOrEmpty(sIdBackup))
        {
            return;
        }
        
        idBackup = int.Parse(sIdBackup);
        
        string ctime = AmfNetworkResponse.getValue<string>(backupInfo, "ctime", string.Empty);

        if (!string.IsNullOrEmpty(ctime))
        {
            data = GameInfo.Get.UnixTSToDateTime(double.Parse(ctime)).ToString();
        }

        string meta = AmfNetworkResponse.getValue<string>(backupInfo, "meta", string.Empty);

        if(string.IsNullOrEmpty(meta))
        {
            return;
        }

        // The meta string needs at least six comma-separated fields, and only fields 0, 2, 3 and 5
        // are kept. For example, "12,x,50,900,y,3" gives level "12", realMoney "50", gameMoney
        // "900" and verCode "3".
        string[] parsedMeta = meta.Split(',');

        if (parsedMeta.Length < 6)
        {
            return;
        }

        level = parsedMeta[0];
        realMoney = parsedMeta[2];
        gameMoney = parsedMeta[3];
        verCode = parsedMeta[5];
    }

    public bool isValid
    {
        get {return true;}
    }
}


public sealed class BackupItem : MonoBehaviour {
    public UILabel saveLabel;
    public UILabel dataLabel;
    public UILabel levelLabel;
    public UILabel gameMoneyLabel;
    public UILabel realMoneyLabel;
    public UILabel restoreButtonLabel;
    public UISprite background0;
    public UISprite background1;

    /// <summary>
    /// -1 marks a row that has not been set up, and RestoreButtonCallback ignores clicks on such a
    /// row.
    /// </summary>
    private int idBackup = -1;

    /// <summary>
    /// The static flag is shared by all rows and flips on each Setup call. Rows created one after
    /// another therefore alternate between background1 and background0, and the pattern carries
    /// over to the next time the window is shown.
    /// </summary>
    private static bool alphaBackgroundTrigger = true;

    public void Setup(BackupItemData data)
    {
        idBackup = data.idBackup;

        background0.alpha = alphaBackgroundTrigger ? 0 : 1;
        background1.alpha = alphaBackgroundTrigger ? 1 : 0;
        
        alphaBackgroundTrigger = !alphaBackgroundTrigger;

        saveLabel.text = LocalizationStorage.text("backup_wnd.save");
        restoreButtonLabel.text = LocalizationStorage.text("backup_wnd.restore");

        dataLabel.text = data.data;
        levelLabel.text = data.level;
        gameMoneyLabel.text = data.gameMoney;
        realMoneyLabel.text = data.realMoney;
    }

    public void RestoreButtonCallback()
    {
        if (idBackup == -1)
        {
            return;
        }

        BackupListWindow.Get.RestoreBackup(idBackup);
    }
}

public sealed class BackupListWindow : BaseWindow2
{
    public UILabel headerLabel;
    public UILabel descr0Label;
    public UILabel descr1Label;
    public UILabel skipLabel;

    public UIWidget backupList;
    public UIScrollView backupItemsScroller;
    public UIGrid grid;
    public GameObject backupItem;

    /// <summary>
    /// Set in OnShow and cleared in OnHide, so rows reach the window through Get only while it is
    /// open.
    /// </summary>
    private static BackupListWindow _instance;

    private bool _scrollViewOffsetUpdated;

    public static BackupListWindow Get
    {
        get { return _instance; }
    }

    public static void Show(Amf3Array backupsData)
    {
        var window = LoadUI("BackupListWindow") as BackupListWindow;
        window.windowParams.layer = 2;
        ((BaseWindow2)window).Show(backupsData);
    }

    /// <summary>
    /// Static, so the chosen id outlives the window. RestoreBackup writes it before calling Hide,
    /// and OnHide then clears _instance.
    /// </summary>
    public static int needRestoreBackupId
    {
        get; set;
    }

    public override void OnShow(object userData)
    {
        base.OnShow(userData);

        _instance = this;
        InitTexts();
        InitScroll(userData);
    }

    public override void OnHide()
    {
        base.OnHide(); 
        _instance = null;
        Release();
    }

    public void ExitCallback()
    {
        Hide();
    }

    public void RestoreBackup(int backupId)
    {
        needRestoreBackupId = backupId;
        Hide();
        NetworkBackupManager.Get.RestoreBackup();
    }

    void InitTexts()
    {
        headerLabel.text = LocalizationStorage.text("backup_wnd.header");
        descr0Label.text = LocalizationStorage.text("backup_wnd.descr0");
        descr1Label.text = LocalizationStorage.text("backup_wnd.descr1");
        skipLabel.text = LocalizationStorage.text("backup_wnd.skip");
    }

    public void InitScroll(object userData)
    {
        if (userData == null)
        {
            return;
        }

        var backupsData = userData as Amf3Array;
        if (backupsData == null)
        {
            return;
        }

        // The list and scroller stay inactive while rows are created. Only UpdateScrollViewOffset
        // turns them back on, and it does so only when at least one row exists.
        RSNGUITools.SetActive(backupList.gameObject, false);

        var data = new List<BackupItemData>();

        foreach (object item in backupsData.DenseArray)
        {
            var t = item as Amf3Array;
            if(t == null)
            {
                continue;
            }
            var backupData = new BackupItemData(t);
            if(backupData.isValid)
            {
                data.Add(backupData);
            }
        }

        RSNGUITools.SetActive(backupItemsScroller.gameObject, false);

        GameObject itemObj = null;

        int counter = 0;
        for (int i = 0; i < data.Count; i++ )
        {
            //Создание верстки под действительно существующие элементы...
            itemObj = NGUITools.AddChild(grid.gameObject, backupItem);
            var r = itemObj.GetComponent<BackupItem>();
            r.Setup(data[i]);
            // Zero-padded names, such as "007" for index 7, keep name order equal to list order
            // for up to 1000 rows.
            itemObj.name = string.Format("{0:000}",i);
            RSNGUITools.SetActive(itemObj, true);
            counter++;
        }

        UpdateScrollViewOffset(counter);
    }

    private void UpdateScrollViewOffset(int itemCount)
    {
        // The offset is applied at most once per window object, because nothing resets the flag.
        if (_scrollViewOffsetUpdated || itemCount == 0) return;

        RSNGUITools.SetActive(backupList.gameObject, true);

        grid.Reposition();

        var panel = backupItemsScroller.panel;

        // This is the visible height after removing soft edges at the top and bottom. For example,
        // a clip height of 400 with softness 10 gives 380, and with a cellHeight of 100 the grid y
        // becomes 190 - 50 = 140.
        float panelHeight = panel.baseClipRegion.w - panel.clipSoftness.y * 2f;

        var y = panelHeight * .5f - grid.cellHeight * 0.5f;

        var p = grid.transform.localPosition;

        grid.transform.localPosition = new Vector3(p.x, y, p.z);

        backupItemsScroller.ResetPosition();

        RSNGUITools.SetActive(backupItemsScroller.gameObject, true);

        _scrollViewOffsetUpdated = true;
    }
}
