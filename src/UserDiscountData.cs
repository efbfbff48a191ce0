/*
 * Holds one user's state for a discount as fields mapped to storage names, and works out when that
 * discount ends and when it can restart.
 */
using System;
using evbenia;

public sealed class UserDiscountData : AbstractWriteableStorageData
{
	public UserDiscountData()
	{
	}
	
	[DataStorageMetaInfo("discount_id", false)]
	public int DiscountId
	{	get; set;
	}
	
	[DataStorageMetaInfo("time_start", false)]
	public double TimeStart
	{	get; set;
	}
	
	[DataStorageMetaInfo("finished", false)]
	public int Finished
	{	get; set;
	}
	
	[DataStorageMetaInfo("time_restart", false)]
	public double TimeRestart
	{	get; set;
	}
	
	[DataStorageMetaInfo("need_restart", false)]
	public bool NeedRestart
	{	get; set;
	}
	
	[DataStorageMetaInfo("missed_artikul_id", false)]
	public int MissedArtikulId
	{	get; set;
	}
	
	[DataStorageMetaInfo("missed_grade_artikul_id", false)]
	public int MissedGradeArtikulId
	{	get; set;
	}
	
	/// <summary>
	/// Returns the earlier of TimeStart plus the discount's Timeout and the discount's fixed
	/// TimeEnd, using only values above zero; for example 100 + 50 against 120 gives 120. Returns 0
	/// when the discount is not found or neither limit is set.
	/// </summary>
	public double GetTimeEnd()
	{
		DiscountData discount = DiscountStorage.Get.GetDiscountById(DiscountId);
		if (discount == null)
		{
			return 0.0;
		}
		
		double timeEnd = 0.0;
		
		if (discount.Timeout > 0.0)
		{
			timeEnd = TimeStart + discount.Timeout;
		}
		
		if (discount.TimeEnd > 0.0)
		{
			if (timeEnd > 0.0)
			{
				timeEnd = Math.Min(timeEnd, discount.TimeEnd);
			}
			else
			{
				timeEnd = discount.TimeEnd;
			}
		}
		
		return timeEnd;
	}
	
	/// <summary>
	/// Adds TimeRestart to TimeStart as an offset.
	/// </summary>
	public double GetTimeToRestart()
	{	return TimeStart + TimeRestart;
	}
}
