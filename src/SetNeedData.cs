/*
 * Data row for one requirement of an artifact set: setId names the parent SetData, need holds the
 * kind of requirement as text, and value1 and value2 hold its two numbers.
 */
using evbenia;

public sealed class SetNeedData : AbstractStorageData
{
	public SetNeedData() 
	{
	}
	
	[DataStorageMetaInfo("need")]
	public string need { get; set; }

	[DataStorageMetaInfo("value1")]
	public int value1 { get; set; }

    [DataStorageMetaInfo("id")]
	public int id { get; set; }

	[DataStorageMetaInfo("set_id")]
	public int setId { get; set; }

	[DataStorageMetaInfo("value2")]
	public int value2 { get; set; }

	/// <summary>
	/// Maps need text to NeedType by exact, case-sensitive match. ARTIKUL and ARTIFACT both give
	/// NEED_ARTIKUL, and any other text is logged and gives MAX_NEED_TYPE.
	/// </summary>
	NeedType strToNeedType(string need)
	{
        switch (need)
        {
            case "ARTIKUL":
                return NeedType.NEED_ARTIKUL;
            case "ARTIFACT":
                return NeedType.NEED_ARTIKUL;
            case "ABILITY":
                return NeedType.NEED_ABILITY;
            case "MONEY":
                return NeedType.NEED_MONEY;
            case "LEVEL":
                return NeedType.NEED_LEVEL;
            case "MAP_OBJECT":
                return NeedType.NEED_MAP_OBJECT;
            default:
                UnityEngine.Debug.Log("Unknown need type: " + need);
                return NeedType.MAX_NEED_TYPE;
        }
    }
}
