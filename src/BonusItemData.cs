/*
 * Describes one item of a bonus and, from its stored columns, resolves its icon, the artikul or
 * bonus id it refers to, and its chance at a given mastery level. Which of these apply depends on
 * the type string.
 */
using evbenia;
using System;
using UnityEngine;

public sealed class BonusItemData : AbstractStorageData
{
    public BonusItemData()
    {}

    [DataStorageMetaInfo("need_user_flags", false)]
	public int needUserFlags { get; set; }
	
	[DataStorageMetaInfo("prob", false)]
	public int prob { get; set; }
    
	[DataStorageMetaInfo("drop_weight", false)]
	public int dropWeight { get; set; }
    
	[DataStorageMetaInfo("need_skill_value", false)]
	public int needSkillValue { get; set; }
	
	[DataStorageMetaInfo("time_end", false)]
	public int timeEnd { get; set; }
    
	[DataStorageMetaInfo("bonus_id", false)]
	public int bonusID { get; set; }
    
	[DataStorageMetaInfo("field", false)]
	public string field { get; set; }
    
	[DataStorageMetaInfo("flags", false)]
	public int flags { get; set; }
	
	[DataStorageMetaInfo("value1", false)]
	public string value1 { get; set; }
	
	[DataStorageMetaInfo("value2", false)]
	public string value2 { get; set; }
    
	[DataStorageMetaInfo("need_level", false)]
	public int needLevel { get; set; }
    
	[DataStorageMetaInfo("need_artikul_id", false)]
	public int needArtikulId { get; set; }
    
	[DataStorageMetaInfo("need_skill_id", false)]
	public string needSkillId { get; set; }
    
	[DataStorageMetaInfo("type", false)]
	public string type { get; set; }
    
	[DataStorageMetaInfo("id", false)]
	public int id { get; set; }
    
	[DataStorageMetaInfo("time_start", false)]
	public int timeStart { get; set; }
    
	[DataStorageMetaInfo("icon_id", false)]
	public int iconId { get; set; }

    [DataStorageMetaInfo("room_disabled", false)]
    public string roomDisabled { get; set; }

    [DataStorageMetaInfo("room_ml", false)]
    public string roomML { get; set; }

    public Texture2D GetTexture()
    {
        // MONEY and SKILL both use the general quest icon for iconId, while ARTIFACT uses the
        // artikul whose id is in field. Any other type or a missing entry falls back to the
        // default texture, and Int32.Parse throws if field is not a number.
        switch (type)
        {
            case "MONEY":
                var xCell = QuestIconStorage.Get.getGeneralIcon(iconId);
                if (xCell != null)
                {
                    return xCell.GetTexture();
                }
                break;
            case "SKILL":
                QuestIconData skillIconData = QuestIconStorage.Get.getGeneralIcon(iconId);
                if (skillIconData != null)
                    return skillIconData.GetTexture();
                break;
            case "ARTIFACT":
                var artikulData = ArtikulsStorage.Get.artikul(Int32.Parse(field));
                if (artikulData != null)
                    return artikulData.GetTexture();
                break;
        }
        return IconLoader.GetDefaultTexture();
    }

    /// <summary>
    /// type "ARTIFACT". Значение field использовать как ID (таблица artikuls).
    /// </summary>
    public int GetArtikulId()
    {
        switch (type)
        {
            case "ARTIFACT":
                // TryParse writes 0 when field is not numeric, so an ARTIFACT with a bad field
                // returns 0, not -1; every other type gives -1.
                int artikulId = -1;
                Int32.TryParse(field, out artikulId);
                return artikulId;
        }
        return -1;
    }

    /// <summary>
    /// type "BONUS". Значение field использовать как ID.
    /// </summary>
    public int GetBonusId()
    {
        switch (type)
        {
            case "BONUS":
                // Same rule as for artikuls: a non-numeric field yields 0, and any type other than
                // BONUS yields -1.
                int bonusId = -1;
                Int32.TryParse(field, out bonusId);
                return bonusId;
        }
        return -1;
    }

    public int GetChanceByML(int masteryLevel)
    {
        // roomML lists "level-chance" pairs separated by commas, so with "1-30,2-50" level 2
        // returns 50. Pairs without exactly one dash are skipped, a non-numeric part makes
        // Convert.ToInt32 throw, and no match returns -1.
        string[] parts = roomML.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            string[] data = parts[i].Split('-');
            if (data.Length != 2)
                continue;
            if (Convert.ToInt32(data[0]) == masteryLevel)
                return Convert.ToInt32(data[1]);
        }
        return -1;
    }
}
