/*
 * Requests a save backup only while offline and flagged as needing one, once the interval since
 * the last recorded backup has elapsed, with create and restore delegated to the client singleton.
 */
using evbenia.events;
using evbenia.events.ui;
using evbenia.gui;
using evbenia.gui.popup;

namespace evbenia.network
{
public class NetworkBackupManager
{
    private const int DEFAULT_BACKUP_INTERVAL = 86400;

    private static NetworkBackupManager _instance;

    private readonly int _backupInterval = DEFAULT_BACKUP_INTERVAL;

    private NetworkBackupManager()
    {
    }

    public static NetworkBackupManager Get
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NetworkBackupManager();
            }
            return _instance;
        }
    }

    public void Init()
    {
        if (LgAmfFatClient.Get.isOnline() || !LgAmfFatClient.Get.isNeedSaveBackup)
        {
            return;
        }

        // A zero timestamp means no backup was recorded, so the clock starts now and the first
        // backup waits a full interval.
        if (LgAmfFatClient.Get.lastSaveBackupTime == 0)
        {
            LgAmfFatClient.Get.lastSaveBackupTime = GameInfo.Get.systemTime;
            return;
        }

        // Example: last 1000, now 50000 gives 49000, below 86400, so nothing happens.
        if (GameInfo.Get.systemTime - LgAmfFatClient.Get.lastSaveBackupTime < _backupInterval)
        {
            return;
        }
        CreateBackup();
    }

    public void CreateBackup()
    {
        LgAmfFatClient.Get.backupNeeded();
    }

    public void RestoreBackup()
    {
        LgAmfFatClient.Get.restoreBackupNeeded();
    }
}

}
