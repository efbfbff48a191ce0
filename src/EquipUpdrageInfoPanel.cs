/*
 * Fills and shows a popup that compares an equipment item at its current grade with the same item
 * at its next grade. UpdateView caches the item, reads the owned grade and the next grade, and
 * fills the labels only when a next grade exists. It stores that result in _isUpgradible, which
 * Show checks, so UpdateView must run before Show can open the panel. Show also does nothing while
 * a tutorial is showing or the panel is already active. When it does open, it fades the panel in
 * with a TweenAlpha, and Hide deactivates it.
 */
using UnityEngine;

public class EquipUpdrageInfoPanel : MonoBehaviour
{
    public UIWidget content;
    public UISprite arrowUp;
    public UISprite arrowDown;
    public UILabel header;
    public UILabel description;
    public UIButton closeButton;

    public UILabel item1TopLabel;
    public UILabel item1MiddleLabel;
    public UILabel item1BottomLabel;
    public UILabel item1GradeLabel;
    public UITexture item1Icon;

    public UILabel item2TopLabel;
    public UILabel item2MiddleLabel;
    public UILabel item2BottomLabel;
    public UILabel item2GradeLabel;
    public UITexture item2Icon;

    private bool _isUpgradible;
    private int  _currentGrade;

    private ArtikulData _artikulData;
    private EquipmentState _equipState;

    private ArtikulGrade _nextGrade;

    private TweenAlpha _tweenAlpha;

    /// <summary>
    /// Passing null reuses the item cached by an earlier call, so a caller can refresh the view
    /// without supplying the item again.
    /// </summary>
    public void UpdateView(ArtikulData artikulData = null)
    {
        if (artikulData != null)
            _artikulData = artikulData;

        if (_artikulData == null)
            return;

        UserArtikulData artikul = UserArtikulsStorage.Get.GetArtikul(_artikulData.id);
        // An item missing from the user's storage counts as grade 0.
        _currentGrade = (artikul != null) ? artikul.grade : 0;

        _nextGrade = player.PlayerEquipmentGrades.GetNextGradeData(_artikulData.id);
        _isUpgradible = (_nextGrade != null);
        // With no next grade the method returns before touching any label, so the previous text
        // stays and Show will refuse to open.
        if (!_isUpgradible)
            return;

        header.text = LocalizationStorage.text("equipment.upgrade_item") + " " + _artikulData.title;

        item1Icon.mainTexture = _artikulData.GetTexture();
        item1GradeLabel.text = _currentGrade.ToString();

        item2Icon.mainTexture = _artikulData.GetTexture();
        item2GradeLabel.text = _nextGrade.grade.ToString();

        item1TopLabel.text = LocalizationStorage.text("equipment.before_upgrade");
        item2TopLabel.text = LocalizationStorage.text("equipment.after_upgrade");

        // Index 0 fills the before column and index 1 the after column; the [000000]...[-] wrapper
        // is an NGUI color tag that draws the text black.
        string[] diffs = player.PlayerEquipmentGrades.GetNextGradeDiffDescription(_artikulData, _nextGrade.grade);
        item1MiddleLabel.text = string.Format("[000000]{0}[-]", diffs[0]);
        item2MiddleLabel.text = string.Format("[000000]{0}[-]", diffs[1]);
        item1BottomLabel.text = string.Empty;
        item2BottomLabel.text = string.Empty;

        description.text = Artikuls.Instance.GetDescriptionLong(_artikulData.id);
    }

    public void Show()
    {
        if (ScreenManager.Get.tutorial.IsShow())
            return;

        if (!_isUpgradible)
            return;

        if (gameObject.activeSelf)
            return;

        if(_tweenAlpha == null)
            _tweenAlpha = GetComponent<TweenAlpha>();

        RSNGUITools.SetActive(gameObject, true);
        RSNGUITools.SetActive(_tweenAlpha.gameObject, true);
        // Resetting before PlayForward restarts the fade from its start value on every opening.
        _tweenAlpha.ResetToBeginning();
        _tweenAlpha.PlayForward();
    }

    public void OnExitClick()
    {
        Hide();
    }

    public void Hide()
    {
        RSNGUITools.SetActive(gameObject, false);
    }
}
