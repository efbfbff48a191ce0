using System.Collections.Generic;
using evbenia;
using evbenia.network;
using player;
using UnityEngine;

/// <summary>
/// An item of the catalogue (artifact_artikuls row) with its skills, use actions and grades.
/// </summary>
public sealed class ArtikulData : AbstractStorageData, IContentGroupItem
{
	public const int ARTIFACT_NOT_SHOW_IN_STORE_FLAG = 1;
	public const int ARTIFACT_SELL_ONLY_FOR_ADMIN_FLAG = 2;
	public const int ARTIFACT_SHOW_IN_MINISTORE_FLAG = 4;

	public ArtikulData()
	{
		skills = new SubStorage<ArtikulSkill>();
		actions = new SubStorage<ArtikulActionData>();
		grades = new SubStorage<ArtikulGrade>();
	}

	[DataStorageMetaInfo("id")] public int id { get; set; }

	[DataStorageMetaInfo("title")]
	public string title
	{
		get { return LocalizationStorage.text(_title); }
		set { _title = value; }
	}
	private string _title;

	[DataStorageMetaInfo("description")]
	public string description
	{
		get { return LocalizationStorage.text(_description); }
		set { _description = value; }
	}
	private string _description;

	[DataStorageMetaInfo("picture")] public string picture { get; set; }
	[DataStorageMetaInfo("type_id")] public int typeID { get; set; }
	[DataStorageMetaInfo("group_id")] public int groupID { get; set; }
	[DataStorageMetaInfo("set_id")] public int setId { get; set; }
	[DataStorageMetaInfo("set_count")] public int setCount { get; set; }
	[DataStorageMetaInfo("prefab_id")] public int prefabId { get; set; }
	[DataStorageMetaInfo("flags")] public int flags { get; set; }
	[DataStorageMetaInfo("sticker_flags")] public int stickerFlags { get; set; }
	[DataStorageMetaInfo("price")] public int price { get; set; }
	[DataStorageMetaInfo("price_type")] public int priceType { get; set; }
	[DataStorageMetaInfo("price_open")] public int priceOpen { get; set; }
	[DataStorageMetaInfo("discount")] public int discount { get; set; }
	[DataStorageMetaInfo("level_min")] public int levelMin { get; set; }
	[DataStorageMetaInfo("level_max")] public int levelMax { get; set; }
	[DataStorageMetaInfo("difference_level_to_unlock")] public int differenceLevelToUnlock { get; set; }
	[DataStorageMetaInfo("pkt_artikul_id")] public int pktArtikulId { get; set; }
	[DataStorageMetaInfo("pkt_cnt")] public int pktCnt { get; set; }
	[DataStorageMetaInfo("lock_honor")] public int lockHonor { get; set; }
	[DataStorageMetaInfo("need_honor")] public int needHonor { get; set; }
	[DataStorageMetaInfo("lock_artikul")] public int lockArtikul { get; set; }
	[DataStorageMetaInfo("lock_artikul_grade")] public int lockArtikulGrade { get; set; }
	[DataStorageMetaInfo("expire_time")] public int expireTime { get; set; }
	[DataStorageMetaInfo("store_sort")] public int storeSort { get; set; }
	[DataStorageMetaInfo("store_limit_buy")] public int storeLimitBuy { get; set; }
	[DataStorageMetaInfo("store_time_start")] public int storeTimeStart { get; set; }
	[DataStorageMetaInfo("store_time_end")] public int storeTimeEnd { get; set; }

	public SubStorage<ArtikulSkill> skills { get; private set; }
	public SubStorage<ArtikulActionData> actions { get; private set; }
	public SubStorage<ArtikulGrade> grades { get; private set; }

	public bool isBlockedGroupContent { get; set; }

	public string TexturePath
	{
		get { return ArtikulsStorage.DIRECTORY_ARTICUL_ICONS + picture; }
	}

	public Texture2D GetTexture()
	{
		return IconLoader.getTexture(TexturePath);
	}

	/// <summary>
	/// The player has the price in the item's money type.
	/// </summary>
	public bool IsHaveEnoughMoney()
	{
		return PlayerMoney.Get.GetMoneyTyped(priceType) >= price;
	}

	/// <summary>
	/// Runs the item's actions: each "BONUS" action applies its bonus. The result of the last one,
	/// or OK when there is none.
	/// </summary>
	public CommandResult Use()
	{
		CommandResult result = new CommandResult();
		for (int i = 0; i < actions.Count; i++)
		{
			if (actions[i].action == "BONUS")
			{
				result = BonusesStorage.Get.apply(actions[i].intValue1);
			}
		}
		return result;
	}

	/// <summary>
	/// The value of the item's skill at the grade: the row of the highest grade not above it, 0
	/// when the item has no such skill.
	/// </summary>
	public int getIntSkillValue(string skillId, int grade)
	{
		ArtikulSkill best = null;
		for (int i = 0; i < skills.Count; i++)
		{
			ArtikulSkill skill = skills[i];
			if (skill.skillId == skillId && skill.grade <= grade && (best == null || skill.grade > best.grade))
			{
				best = skill;
			}
		}
		return best != null ? best.value : 0;
	}

	/// <summary>
	/// The localization key of a failed use's result code.
	/// </summary>
	public string UseError(int result)
	{
		return string.Format("error.use_artikul_{0}", result);
	}
}
