/*
 * Keeps the gesture rows in a single unique index keyed by Id, behind a shared instance created on
 * first use. GetGesture searches position 0, which is that index because it is the only one the
 * constructor adds. Icon files are looked up under the folder prefix declared here.
 */
using evbenia;

public sealed class GestureIdIndex : HashUniqueIndex<GestureData, int>
{
	public override int GetIndexField(GestureData data)
	{
		return data.Id;
	}
}

/// <summary>
/// The gestures of the abilities, by id (GestureType).
/// </summary>
[DataStorageMetaInfo("gestures")]
public sealed class GesturesStorage : AbstractDataStorage<GestureData>
{
	public static readonly string DIRECTORY_GESTURE_ICONS = "StreamingAssets/images/gestures/";

	private static GesturesStorage _instance;

	public static GesturesStorage Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GesturesStorage();
			}
			return _instance;
		}
	}

	public GesturesStorage()
	{
		AddIndex(new GestureIdIndex());
	}

	public GestureData GetGesture(int gestureId)
	{
		return SearchItemIntKey(0, gestureId);
	}
}
