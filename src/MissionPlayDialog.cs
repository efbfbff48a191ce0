/// <summary>
/// Holds a dialog id beside the inherited count. The id stays -1 until SetDialogId runs, and
/// completion is inherited unchanged.
/// </summary>
public class MissionPlayDialog : MissionCollectObject
{
    private int _dialogId;

    public MissionPlayDialog(int id, int priorityId, int count, MissionType type = MissionType.PLAY_USER_DIALOG)
        : base (id, priorityId, count, type)
    {
        _dialogId = -1;
    }
    
    public void SetDialogId(int dialogId)
    {
        _dialogId = dialogId;
    }

    public int GetDialogId()
    {
        return _dialogId;
    }
}
