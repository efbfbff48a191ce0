/*
 * One room ability record whose properties are tagged with DataStorageMetaInfo storage names such
 * as "location_id", alongside an untagged player-ability flag.
 */
using evbenia;

public sealed class RoomAbilitiesData : AbstractStorageData
{
    /// <summary>
    /// A plain field with no DataStorageMetaInfo attribute, unlike every property below.
    /// </summary>
    public bool isPlayerAbility;

    [DataStorageMetaInfo("id", false)]
    public int Id { get; set; }
    
    [DataStorageMetaInfo("location_id", false)]
    public int LocationId { get; set; }

    [DataStorageMetaInfo("ability_id", false)]
    public int AbilityId { get; set; }

    [DataStorageMetaInfo("min_user_level", false)]
    public int MinUserLevel { get; set; }

    /// <summary>
    /// Weight and WeightDefault are kept as two separately tagged values.
    /// </summary>
    [DataStorageMetaInfo("weight", false)]
    public int Weight { get; set; }
    
    [DataStorageMetaInfo("weight_default", false)]
    public int WeightDefault { get; set; }
}
