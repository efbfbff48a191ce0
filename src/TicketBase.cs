/// <summary>
/// Base for ticket actions that keep Amf data and carry it out in Run.
/// </summary>
public abstract class TicketBase
{
    #region Properties
    protected Amf.Amf3Array _data;
    #endregion

    public TicketBase(Amf.Amf3Array data)
    {
        _data = data;
    }
    public abstract void Run();
}
