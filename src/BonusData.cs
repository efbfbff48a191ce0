/*
 * Holds one bonus definition read from storage, with each attributed property mapped to the named
 * column. items holds the bonus's item rows in a sub-storage created by the constructor, so it is
 * never null.
 */
using evbenia;
using UnityEngine;
using player;

public sealed class BonusData : AbstractStorageData, IContentGroupItem
{
    public BonusData()
    {
        items = new SubStorage<BonusItemData>();
    }

    [DataStorageMetaInfo("payment_timeout_min", false)]
    public int paymentTimeoutMin{ get; set; }

    [DataStorageMetaInfo("description", false)]
    public string description{ get; set; }

    [DataStorageMetaInfo("title", false)]
    public string title{ get; set; }

    [DataStorageMetaInfo("drop_cnt_max", false)]
    public int dropCntMax{ get; set; }

    [DataStorageMetaInfo("prob", false)]
    public int prob{ get; set; }

    [DataStorageMetaInfo("drop_cnt_min", false)]
    public int dropCntMin{ get; set; }

    [DataStorageMetaInfo("flags", false)]
    public int flags{ get; set; }

    [DataStorageMetaInfo("level_min", false)]
    public int levelMin{ get; set; }

    [DataStorageMetaInfo("group_id", false)]
    public int groupId { get; set; }

    [DataStorageMetaInfo("user_apply_count", false)]
    public int userApplyCount{ get; set; }

    [DataStorageMetaInfo("id", false)]
    public int id{ get; set; }

    [DataStorageMetaInfo("block_skill_id", false)]
    public string blockSkillID { get; set; }

    [DataStorageMetaInfo("type", false)]
    public int type { get; set; }


    /// <summary>
    /// Has no column attribute, so it is not mapped to stored data and is set only at run time.
    /// </summary>
    public bool isBlockedGroupContent { get; set; }

    /// <summary>
    /// The private setter means only the constructor assigns it; callers fill the existing
    /// sub-storage instead of replacing it.
    /// </summary>
    public SubStorage<BonusItemData> items { get; private set; }

}
