/*
 * Window that upgrades an equipment artikul to its next grade. ShowWindow loads a new instance,
 * hides any shown one and shows the new one, and OnShow records it as the static instance. It then
 * sets up from an ArtikulUpgadeCommand: the price comes from the artikul's next grade data, and
 * the window shows either one stat block or two. The upgrade button runs the command's Buy and
 * hides the window.
 */
using UnityEngine;

public class UpgradeItemWindow : BaseWindow2
{
    public UILabel headerLabel;

    public UILabel description;

    public UITexture itemHolder;

    public UISprite itemBackground;

    public UILabel itemName;

    public UISprite itemNameBackground;

    public UIButton closeButton;

    public UIButton okButton;
    public UILabel okLabel;
    public UIWidget okButtonTutorRect;

    public UILabel priceTitle;

    public UISprite priceRubyIcon;

    public UISprite priceGoldIcon;

    public UILabel priceLabel;

    /// <summary>
    /// Container 0 holds the single-block layout; containers 1 and 2 together hold the two-block
    /// layout.
    /// </summary>
    public UIWidget gradeInfoContainer0;
    public UIWidget gradeInfoContainer1;
    public UIWidget gradeInfoContainer2;

    /// <summary>
    /// In these names the first digit picks the container and the second the row, two rows each.
    /// </summary>
    public UILabel gradeSkillDescription01;
    public UILabel gradeSkillValue01;
    public UILabel gradeSkillDescription02;
    public UILabel gradeSkillValue02;

    public UILabel gradeSkillDescription11;
    public UILabel gradeSkillValue11;
    public UILabel gradeSkillDescription12;
    public UILabel gradeSkillValue12;

    public UILabel gradeSkillDescription21;
    public UILabel gradeSkillValue21;
    public UILabel gradeSkillDescription22;
    public UILabel gradeSkillValue22;

    private ArtikulData                _artikulData;
    private ArtikulGrade               _artikulGrade;
    private ArtikulUpgadeCommand    _command;

    /// <summary>
    /// Set in OnShow rather than ShowWindow, so Get returns the last shown window.
    /// </summary>
    private static UpgradeItemWindow instance;

    public static UpgradeItemWindow Get
    {
        get
        {
            return instance;
        }
    }

    public static void ShowWindow(object parameters)
    {
        var wnd = LoadUI("UpgradeItemWindow") as UpgradeItemWindow;
        // Layer 2 is set before any previous window is hidden and before Show.
        wnd.windowParams.layer = 2;

        if (instance != null)
        {
            instance.Hide();
        }
        wnd.Show(parameters);
    }

    public override void OnShow(object parameters)
    {
        base.OnShow(parameters);
        instance = this;

        // Parameters must be an ArtikulUpgadeCommand; any other type throws on this cast.
        Setup((ArtikulUpgadeCommand)parameters);
    }

    private void Setup(ArtikulUpgadeCommand command)
    {
        _command = command;
        _artikulData = ArtikulsStorage.Get.artikul(_command.GetArtikul());
        // Price and currency come from the next grade data, not from the command.
        _artikulGrade = player.PlayerEquipmentGrades.GetNextGradeData(_artikulData.id);
        UpdatePrice(_artikulGrade.moneyType, _artikulGrade.money);

        headerLabel.text = LocalizationStorage.text("equipment.upgrade_window_title");
        okLabel.text = LocalizationStorage.text("equipment.upgrade");
        description.text = LocalizationStorage.text("equipment.upgrade_description");
        
        InitView();
        UpdateView();

        player.PlayerTutorials.Instance.CheckUpdateTutorialMetaGame("point_on_element_equipment");
    }

    private void UpdateView()
    {
        itemHolder.mainTexture = _artikulData.GetTexture();
        itemName.text = _artikulData.title;

        UserArtikulData artikul = UserArtikulsStorage.Get.GetArtikul(_artikulData.id);
        ArtikulGrade nextGrade = player.PlayerEquipmentGrades.GetNextGradeData(_artikulData.id);
        // Each entry of gradeInfo is one stat block of description and value pairs; every block
        // used below needs at least two pairs.
        var gradeInfo = player.PlayerEquipmentGrades.GetNextGradeDiffDescription2(_artikulData, nextGrade.grade);
        
        // For example, two blocks show containers 1 and 2 and hide 0, while one block shows only
        // container 0.
        bool isFirstGradeUpgraded = gradeInfo.Count > 1;

        RSNGUITools.SetActive(gradeInfoContainer0.gameObject, !isFirstGradeUpgraded);
        RSNGUITools.SetActive(gradeInfoContainer1.gameObject, isFirstGradeUpgraded);
        RSNGUITools.SetActive(gradeInfoContainer2.gameObject, isFirstGradeUpgraded);

        if (isFirstGradeUpgraded)
        {
            gradeSkillDescription11.text = gradeInfo[0][0].First;
            gradeSkillValue11.text = gradeInfo[0][0].Second.ToString();
            gradeSkillDescription12.text = gradeInfo[0][1].First;
            gradeSkillValue12.text = gradeInfo[0][1].Second.ToString();

            gradeSkillDescription21.text = gradeInfo[1][0].First;
            gradeSkillValue21.text = gradeInfo[1][0].Second.ToString();
            gradeSkillDescription22.text = gradeInfo[1][1].First;
            gradeSkillValue22.text = gradeInfo[1][1].Second.ToString();
        }
        else
        {
            gradeSkillDescription01.text = gradeInfo[0][0].First;
            gradeSkillValue01.text = gradeInfo[0][0].Second.ToString();
            gradeSkillDescription02.text = gradeInfo[0][1].First;
            gradeSkillValue02.text = gradeInfo[0][1].Second.ToString();
        }
    }
    /// <summary>
    /// Hides the window whatever Buy returns.
    /// </summary>
    public void OnUpgradeButtonClick()
    {
        _command.Buy();
        Hide();
    }

    public void UpdatePriceUnderDescription(int priceType, int amount)
    {
        // Any currency other than rubies shows the gold icon.
        bool useRubyIcon = priceType == (int)MoneyType.RUBIES;
        RSNGUITools.SetActive(priceRubyIcon.gameObject, useRubyIcon);
        RSNGUITools.SetActive(priceGoldIcon.gameObject, !useRubyIcon);

        // price
        priceLabel.text = amount.ToString();
    }

    /// <summary>
    /// Adds the background sprites: green for rubies, and the plain and red sprites for every other
    /// currency.
    /// </summary>
    public void UpdatePrice(int priceType, int amount)
    {
        UpdatePriceUnderDescription(priceType, amount);

        // price sprites
        if (priceType == (int)MoneyType.RUBIES)
        {
            itemBackground.spriteName = "item_bg_green";
            itemNameBackground.spriteName = "item_title_green";
        }
        else
        {
            itemBackground.spriteName = "item_bg";
            itemNameBackground.spriteName = "item_title_red";
        }
    }

    public void OnCloseButtonClick()
    {
        AudioManager.Play( "InterfaceAudioButtonClick" );
        Hide();
    }

    /// <summary>
    /// Only the price title is set here; everything else is filled by UpdateView.
    /// </summary>
    private void InitView()
    {
        priceTitle.text = LocalizationStorage.text("shop.price");
    }

}
