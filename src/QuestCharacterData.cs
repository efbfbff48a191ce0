/*
 * Holds one quest character record filled from storage attributes and loads its images as
 * textures. GetTexture maps an image kind to one of the stored picture names, returns null for an
 * empty name, and otherwise loads the file through IconLoader from a folder chosen by the
 * DeviceInfo hi-res flag.
 */
using evbenia; 
using UnityEngine;
using evbenia.plugins;

/// <summary>
///  QuestsCharacter.xml data structure
/// </summary>

public sealed class QuestCharacterData : AbstractStorageData
{
    /// <summary>
    /// Both constants hold the same path, so the resolution check below yields the same folder
    /// either way.
    /// </summary>
    public const string DIRECTORY_CHARACTER_LOW_ICONS = "StreamingAssets/images/npc/";
    public const string DIRECTORY_CHARACTER_HI_ICONS = "StreamingAssets/images/npc/";

    [DataStorageMetaInfo("id")]
    public int id { get; set; }

    [DataStorageMetaInfo("title")]
    public string title { get; set; }

    [DataStorageMetaInfo("description")]
    public string description { get; set; }

    [DataStorageMetaInfo("picture")]
    public string picture { get; set; }

    [DataStorageMetaInfo("picture_3d")]
    public string picture3d { get; set; }

    [DataStorageMetaInfo("picture_icon")]
    public string pictureIcon { get; set; }

    [DataStorageMetaInfo("quest_icon")]
    public string questIcon { get; set; }

    [DataStorageMetaInfo("wall_post_picture")]
    public string wallPostPicture { get; set; }

    [DataStorageMetaInfo("wall_post_text")]
    public string wallPostText { get; set; }

    [DataStorageMetaInfo("width")]
    public int width { get; set; }

    [DataStorageMetaInfo("height")]
    public int height { get; set; }

    private string GetPathForNpcImage()
    {
        if (DeviceInfo.Get.IsHiRes) return DIRECTORY_CHARACTER_HI_ICONS;
        else return DIRECTORY_CHARACTER_LOW_ICONS;
    }

    /// <summary>
    ///  Получить текстуру с картинкой образа для персонажа.
    /// </summary>
    /// <param name="imageType">Типы изображений.</param>
    /// <returns>Картинка персонажа.</returns>
    public Texture2D GetTexture(TypeNpcImage imageType)
    {
        string imageName = GetImageNameByType(imageType);

        // Unmapped kinds give an empty name, and a record with no picture for a kind gives null or
        // empty, so both return null without a load.
        if (string.IsNullOrEmpty(imageName)) return null;

        return IconLoader.getTexture(GetPathForNpcImage() + imageName);
    }

    private string GetImageNameByType(TypeNpcImage imageType)
    {
        // DIALOG uses pictureIcon, ENTER_LOCATION_SCREEN uses picture, DIALOG_3D uses picture3d
        // and QUEST_ICON uses questIcon, and any other kind returns an empty string.
        switch (imageType)
        {
            case TypeNpcImage.DIALOG:
                return pictureIcon;
            case TypeNpcImage.ENTER_LOCATION_SCREEN:
                return picture;
            case TypeNpcImage.DIALOG_3D:
                return picture3d;
            case TypeNpcImage.QUEST_ICON:
                return questIcon;
            default:
                return string.Empty;
        }
    }
}
