/*
 * Fills a two-column popup comparing a house card at its current grade with its next grade, then
 * fades it in. UpdateView must run first: it caches the card, reads the player's grade and the
 * next grade, and sets the flag that Show checks. With no next grade, the labels keep their old
 * text and Show does nothing.
 */
using UnityEngine;

public class HouseCardUpgradePanel : MonoBehaviour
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

    /// <summary>
    /// Set only by UpdateView; stays false until it runs with a card that has a next grade.
    /// </summary>
    bool _isUpgradible;
    int _currentGrade;
    HouseCardData _houseCardData;
    EquipmentState _equipState;
    HouseCardGradeData _nextGrade;
    TweenAlpha _tweenAlpha;

    public void UpdateView( HouseCardData houseCardData = null )
    {
        // A null argument redraws the cached card, so the panel can refresh after an upgrade.
        if ( houseCardData != null )
        {
            _houseCardData = houseCardData;
        }

        if ( _houseCardData == null )
        {
            return;
        }

        var userCard = UserHouseCardStorage.Get.GetHouseCardDataByCardId(_houseCardData.id);
        // A card the player does not own counts as grade 0.
        _currentGrade = userCard != null ? userCard.grade : 0;
        _nextGrade = player.PlayerHouse.GetNextCardGradeData(_houseCardData.id, -1);
        _isUpgradible = _nextGrade != null;

        if ( !_isUpgradible )
        {
            return;
        }
        header.text = LocalizationStorage.text("equipment.upgrade_item") + " " + _houseCardData.title;

        item1Icon.mainTexture = _houseCardData.GetTexture();
        item1GradeLabel.text = _currentGrade.ToString();
        item2Icon.mainTexture = _houseCardData.GetTexture();
        item2GradeLabel.text = _nextGrade.grade.ToString();

        item1TopLabel.text = LocalizationStorage.text("equipment.before_upgrade");
        item2TopLabel.text = LocalizationStorage.text("equipment.after_upgrade");

        // Element 0 fills the before column and element 1 the after column, so at least two
        // entries are needed.
        var shortDescriptions = player.PlayerHouse.GetNextGradeDiffLastDescription( _houseCardData, _nextGrade.grade );

        // NGUI colour markup makes the text black; [-] ends the colour.
        item1MiddleLabel.text = string.Format( "[000000]{0}[-]", shortDescriptions[0]);
        item2MiddleLabel.text = string.Format( "[000000]{0}[-]", shortDescriptions[1]);

        item1BottomLabel.text = string.Empty;
        item2BottomLabel.text = string.Empty;
        
        description.text = string.Format(
            "[000000]{0}[-]",
            player.PlayerHouse.GetNextGradeDiffFullDescription( _houseCardData, _nextGrade.grade )
        );
    }

    public void Show()
    {
        if ( !_isUpgradible )
        {
            return;
        }
        // A visible panel is not restarted, so repeated calls do not replay the fade.
        if ( gameObject.activeSelf )
        {
            return;
        }
        if ( _tweenAlpha == null )
        {
            _tweenAlpha = GetComponent<TweenAlpha>();
        }
        RSNGUITools.SetActive(gameObject, true);
        RSNGUITools.SetActive(_tweenAlpha.gameObject, true);
        // Rewinding first makes each opening fade from the start value, even after an earlier run
        // finished.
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
