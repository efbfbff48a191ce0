/// <summary>
/// A goal to destroy a number of level objects whose object id is _destroyObjectId.
/// </summary>
public class MissionDestroyObject : MissionCollectObject
{
	private int _destroyObjectId;

	public MissionDestroyObject(int id, int priorityId, int count) : base(id, priorityId, count, MissionType.DESTROY_OBJECT)
	{
		_destroyObjectId = -1;
	}

	public void SetDestroyObjectId(int objectId)
	{
		_destroyObjectId = objectId;
	}

	public int GetDestroyObjectId()
	{
		return _destroyObjectId;
	}
}
