/*
 * Holds store discounts from "store_discounts" with their element rows linked by StoreDiscountId,
 * indexed by id, by required quest and by whether a start time is set. Once loading finishes,
 * StorageLoaded builds a map from artikul id to the ids of discounts naming that artikul, which
 * GetDiscountsWithArtikul reads.
 */
using System;
using System.Collections.Generic;
using evbenia;

[DataStorageMetaInfo("store_discounts", false)]
public class DiscountStorage : AbstractDataStorage<DiscountData>
{
	public enum INDICES
	{
		ID,
		QUEST,
		HAS_TIME_START
	}
	
	private Dictionary<int, List<int>> artikulIndex = null;
	
	private static DiscountStorage _instance = null;
	
	public static DiscountStorage Get
	{
		get
		{	if (_instance == null)
			{	_instance = new DiscountStorage();
			}
			return _instance;
		}
	}

	private DiscountStorage()
	{
		AddIndex( new DiscountDataIdIndex() );
		AddIndex( new DiscountDataQuestIndex() );
		AddIndex( new DiscountDataHasTimeStartIndex() );
		
		// 0 is INDICES.ID, so elements attach to the discount matching their StoreDiscountId.
		AddSubStorageInfo(new SubStorageMetaInfo("store_discount_items", typeof(DiscountElementData), "Elements",
			delegate(AbstractStorageData data) { return SearchItemIntKey(0, ((DiscountElementData)data).StoreDiscountId); }
		));
	}
	
	public List<DiscountData> GetDiscountByQuest(int questId)
	{	return SearchList<int>((int)INDICES.QUEST, questId);
	}
	
	public DiscountData GetDiscountById(int discountId)
	{	return SearchItemIntKey((int)INDICES.ID, discountId);
	}
	
	public List<DiscountData> GetDiscountWithTimeStart()
	{	return SearchList<bool>((int)INDICES.HAS_TIME_START, true);
	}
	
	public override void StorageLoaded()
	{
		// The map is rebuilt from scratch on each load; a discount with two such elements for the
		// same artikul is listed twice.
		artikulIndex = new Dictionary<int, List<int>>();
		for (int i = 0; i < Size(); ++i)
		{
			DiscountData discountData = ObjectAt(i);
			for (int j = 0; j < discountData.Elements.Count; ++j)
			{
				DiscountElementData element = discountData.Elements[j];
				// Type 1 is ElementType.STORE_DISCOUNT_TYPE_ARTIKUL, whose Value is an artikul id;
				// other types are not indexed.
				if (element.Type == 1)
				{
					if (!artikulIndex.ContainsKey(element.Value))
					{
						artikulIndex.Add(element.Value, new List<int>());
					}
					artikulIndex[element.Value].Add(discountData.Id);
				}
			}
		}
	}
	
	/// <summary>
	/// Needs StorageLoaded to have run; returns the stored list itself, or null when no discount
	/// names the artikul.
	/// </summary>
	public List<int> GetDiscountsWithArtikul(int artikulId)
	{
		if (artikulIndex.ContainsKey(artikulId))
		{
			return artikulIndex[artikulId];
		}
		else
		{
			return null;
		}
	}
}

public sealed class DiscountDataIdIndex : HashUniqueIndex<DiscountData, int>
{
	public override int GetIndexField(DiscountData data)
	{	return data.Id;
	}
}

public sealed class DiscountDataQuestIndex : HashIndex<DiscountData, int>
{
	public override int GetIndexField(DiscountData data)
	{	return data.NeedQuestId;
	}
}

/// <summary>
/// Any TimeStart of 0 or below counts as no start time.
/// </summary>
public sealed class DiscountDataHasTimeStartIndex : HashIndex<DiscountData, bool>
{
	public override bool GetIndexField(DiscountData data)
	{	return data.TimeStart > 0.0;
	}
}
