/*
 * Holds one row of the trick_grades table, each attributed property bound to the column named in
 * its DataStorageMetaInfo.
 */
using UnityEngine;
using evbenia;

/// <summary>
/// класс хранит данные из таблицы  trick_grades
/// </summary>

[DataStorageMetaInfo("trick_grades")]
public class TrickGradesData : AbstractStorageData
{
	[DataStorageMetaInfo("id")]
	public int id { get; set;}
	
	[DataStorageMetaInfo("icon")]
	public string icon { get; set;}
	
	[DataStorageMetaInfo("title")]
	public string title { get; set;}

	[DataStorageMetaInfo("penalty")]
	public int Penalty { get; set;}

	/// <summary>
	/// Read-only view of title; writes must go through title.
	/// </summary>
	public string Title { get { return title; } }
}
