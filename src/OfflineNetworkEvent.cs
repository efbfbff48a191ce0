/*
 * One queued offline statistic record. Each attributed property is stored under the column name
 * given in its attribute. requestId carries no storage attribute: the manager sets it when the
 * record is queued for sending, uses it to match server replies, and zeroes it on load or on
 * error.
 */
using UnityEngine;
using Amf;
using evbenia;
using evbenia.network;
using evbenia.plugins;


public sealed class OfflineNetworkEvent : AbstractWriteableStorageData
{
	#region Constructors

	public OfflineNetworkEvent() { }

	#endregion


	#region Properties

	[DataStorageMetaInfo("event_id", false)]
	public int eventId { get; set; }

	[DataStorageMetaInfo("money_type", false)]
	public int moneyType { get; set; }

	[DataStorageMetaInfo("money", false)]
	public int money { get; set; }

	[DataStorageMetaInfo("money_pay", false)]
	public int moneyPay { get; set; }

	[DataStorageMetaInfo("key1", false)]
	public string key1 { get; set; }

	[DataStorageMetaInfo("key2", false)]
	public string key2 { get; set; }

	[DataStorageMetaInfo("value1", false)]
	public string value1 { get; set; }

	[DataStorageMetaInfo("value2", false)]
	public string value2 { get; set; }

	[DataStorageMetaInfo("value3", false)]
	public string value3 { get; set; }

	[DataStorageMetaInfo("id", false)]
	public int userEventId { get; set; }

	public int requestId { get; set; }

	#endregion


	#region Methods

	#endregion
}
