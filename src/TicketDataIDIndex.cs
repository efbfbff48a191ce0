/*
 * Indexes ticket records by their Id field.
 */
using evbenia;

public sealed class TicketDataIDIndex : HashUniqueIndex<TicketData, int> {
    #region public methods
    public override int GetIndexField(TicketData data) {
		return data.Id;
	}
    #endregion

}
