/*
 * Shows a notification with a money amount. Show loads the panel and passes the count boxed, and
 * OnShow unboxes it into the labels and slides the panel in. Hiding plays the slide backwards and
 * calls Hide only when the tween finishes, after which the panel is released.
 */
using Engine.Utilities;
using evbenia.plugins;
using UnityEngine;

public class HouseProfitNotifyPanel : BaseNotify {
    public UIWidget selfPanel;

    public UILabel notifyTitleLabel;
    public UILabel receivedLabel;

    public UILabel receivedIconCountLabel;
    public TweenPosition positionTweener;

    private int _rewardCount;

    public static void Show(int moneyCount) {
        var panelLevelup = LoadUI("HouseProfitNotify") as HouseProfitNotifyPanel;
        panelLevelup.Show((object)moneyCount);
    }

    public override void OnShow(object data) {
        base.OnShow(data);

        // data must be a boxed int, as Show passes, or the cast throws.
        Init((int)data);
    }

    private void Init(int moneyCount) {
        RSNGUITools.SetActive(selfPanel.gameObject, true);
        positionTweener.PlayForward();

        notifyTitleLabel.text = LocalizationStorage.text("house_profit_notify.title");
        receivedLabel.text = LocalizationStorage.text("house_profit_notify.text");

        _rewardCount = moneyCount;
        receivedIconCountLabel.text = _rewardCount.ToString();
    }

    public void HidePanel() {
        // Clearing first keeps repeated hides from queuing Hide more than once.
        positionTweener.onFinished.Clear();
        positionTweener.onFinished.Add(new EventDelegate(Hide));
        positionTweener.PlayReverse();
    }

    public override void OnHide() {
        base.OnHide();
        Release();
    }

    public override void OnAnimationHide() {
        HidePanel();
    }
}
