/*
 * Window for Google Play Games sign-in, achievements and leaderboards. Show loads the "GpgsDialog"
 * UI on layer 2. OnShow records the static instance, subscribes to AUTH integration events and
 * starts a connection if none exists. UpdateElements refreshes the buttons and the enter/exit
 * label after each state change, enabling achievements and leaderboards only while connected.
 */
using UnityEngine;
using evbenia.integrations;

public class GpgsWindow : BaseWindow2
{
    /// <summary>
    /// Set in OnShow and cleared in OnHide, and IntegrationCallback ignores events while it is
    /// null.
    /// </summary>
    private static GpgsWindow _instance;

    public UILabel enterLabel;
    public UIButton achievementButton;
    public UILabel achievementLabel;
    public UIButton leaderboardButton;
    public UILabel leaderboardLabel;
    public UITexture npcPlaceHolder;

    public static GpgsWindow Get
    {
        get
        {
            return _instance;
        }
    }

    public static void Show()
    {
        GpgsWindow window = BaseWindow2.LoadUI("GpgsDialog") as GpgsWindow;
        window.windowParams.layer = 2;
        window.Show(null);
    }

    public override void OnShow(object userData)
    {
        base.OnShow(userData);
        _instance = this;
        IntegrationsManager.Get.AddListener(IntegrationEventType.AUTH, IntegrationCallback);
        UpdateElements();

        if (!GooglePlayGameServices.Get.IsConnected())
        {
            GooglePlayGameServices.Get.Connected();
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        _instance = null;
        Release();
    }

    public void EnterButtonCallback()
    {
        // One button toggles: it connects when disconnected and disconnects otherwise.
        if (!GooglePlayGameServices.Get.IsConnected())
        {
            GooglePlayGameServices.Get.Connected();
        }
        else
        {
            GooglePlayGameServices.Get.Disconnected();
            // A disconnect refreshes at once, while a connect refreshes later through the AUTH
            // callback.
            UpdateElements();
        }
    }

    public void AchievementButtonCallback()
    {
        GooglePlayGameServices.Get.ShowAchievements();
    }

    public void LedearboardCallback()
    {
        GooglePlayGameServices.Get.ShowLeaderboards();
    }

    public void ExitCallback()
    {
        // The AUTH listener is removed here rather than in OnHide.
        IntegrationsManager.Get.RemoveListener(IntegrationEventType.AUTH, IntegrationCallback);
        Hide();
    }

    private void UpdateElements()
    {
        bool isConnected = GooglePlayGameServices.Get.IsConnected();
        achievementButton.isEnabled = isConnected;
        leaderboardButton.isEnabled = isConnected;

        Texture2D npcTexture = QuestCharacterStorage.Get.getCharacter(22).GetTexture(TypeNpcImage.DIALOG);
        if (npcTexture != null)
        {
            npcPlaceHolder.mainTexture = npcTexture;
        }

        enterLabel.text = isConnected ? LocalizationStorage.text("gpgs.exit") : LocalizationStorage.text("gpgs.enter");
        achievementLabel.text = LocalizationStorage.text("gpgs.achivements");
        leaderboardLabel.text = LocalizationStorage.text("gpgs.ledearboards");
    }

    private void IntegrationCallback(IIntegration integration, IntegrationEvent evnt)
    {
        // Handles only successful events from an integration whose runtime type name is exactly
        // GooglePlayGameServices.
        if (_instance == null || integration.GetType().ToString() != "GooglePlayGameServices" || !evnt.isOk)
        {
            return;
        }

        if (evnt.typeEvent == IntegrationEventType.AUTH)
        {
            // resultEvent separates sign-in success from failure, and only success refreshes the
            // buttons.
            if (evnt.resultEvent)
            {
                Debug.Log("Google play game service auth ok!");
                UpdateElements();
            }
            else
            {
                Debug.LogWarning("Google play game service auth error!");
            }
        }
    }
}
