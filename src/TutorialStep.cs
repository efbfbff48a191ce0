using evbenia;
using System;

/// <summary>
/// Represents one step of tutorial
/// </summary>
public class TutorialStep : AbstractStorageData
{
	[DataStorageMetaInfo("id")]
	public int Id
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("code")]
	public string Code
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("point")]
	public int Point
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("step_next")]
	public int StepNext
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("value")]
	public string Value
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("npc_location")]
	public int NpcLocation
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("npc_shift")]
	public string NpcShift
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("npc_id")]
	public int NpcId
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("mask_shift")]
	public string MaskShift
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("point_shift")]
	public string PointShift
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("click")]
	public int Click
	{
		get;
		set;
	}
	
	[DataStorageMetaInfo("type")]
	public int type {
		get;
		set;
	}
	
	[DataStorageMetaInfo("npc_text")]
	public string NpcText {
		get;
		set;
	}
	
	[DataStorageMetaInfo("description")]
	public string Description {
		get;
		set;
	}
	
	[DataStorageMetaInfo("button_text")]
	public string ButtonText {
		get;
		set;
	}
	
	[DataStorageMetaInfo("step")]
	public int Step {
		get;
		set;
	}
	
	[DataStorageMetaInfo("npc_text_shift")]
	public string NpcTextShift {
		get;
		set;
	}
	
	[DataStorageMetaInfo ("point_orientation")]
	public int PointOrientation {
		get;
		set;
	}
	
	[DataStorageMetaInfo("mask")]
	public int Mask {
		get;
		set;
	}
	
	[DataStorageMetaInfo("point_text")]
	public string PointText {
		get;
		set;
	}
	
	/// <summary>
	/// Bit set read by IsNeedSaveOnServer (1) and IsFinalStep (4); the 2 bit is not read in this
	/// class.
	/// </summary>
	[DataStorageMetaInfo("flags")]
	public int Flags {
		get;
		set;
	}
	
	[DataStorageMetaInfo ("tutorial_id")]
	public int TutorialId {
		get;
		set;
	}
	
	/// <summary>
	/// Returns value of this step as integer.
	/// </summary>
	/// <returns>
	/// The int value.
	/// </returns>
	public int GetIntValue ()
	{	
		int result;
		
		// TryParse leaves result at 0 when Value is null, empty or not an integer, so such values
		// read as 0.
		int.TryParse( Value, out result);
		
		return result;
	}
	
	/// <summary>
	/// Check - is this step need to be saved on server
	/// </summary>
	/// <returns>
	/// true if we need to save state on server
	/// </returns>
	public bool IsNeedSaveOnServer()
	{
		// Only the 1 bit of Flags is tested, so other flag bits do not affect saving.
		return Convert.ToBoolean(Flags & 1);
	}
	
	/// <summary>
	/// Determines whether this instance is final step of tutorial.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is final step; otherwise, <c>false</c>.
	/// </returns>
	public bool IsFinalStep ()
	{
		// The 4 bit marks the final step; e.g. Flags 5 is a final step that is also saved on the
		// server.
		return Convert.ToBoolean(Flags & 4);
	}
}
