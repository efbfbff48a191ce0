// Stand-in for uSequencer's USEventBase and its editor attributes: the base of the game's timeline events.
using UnityEngine;

public abstract class USEventBase : MonoBehaviour
{
	private GameObject mAffectedObject;

	public GameObject AffectedObject
	{
		get { return mAffectedObject; }
		set { mAffectedObject = value; }
	}

	public abstract void FireEvent();

	public abstract void ProcessEvent(float runningTime);
}

[System.AttributeUsage(System.AttributeTargets.Class)]
public class USequencerEventAttribute : System.Attribute
{
	private readonly string mEventPath;

	public USequencerEventAttribute(string eventPath)
	{
		mEventPath = eventPath;
	}

	public string EventPath
	{
		get { return mEventPath; }
	}
}

[System.AttributeUsage(System.AttributeTargets.Class)]
public class USequencerFriendlyNameAttribute : System.Attribute
{
	private readonly string mFriendlyName;

	public USequencerFriendlyNameAttribute(string friendlyName)
	{
		mFriendlyName = friendlyName;
	}

	public string FriendlyName
	{
		get { return mFriendlyName; }
	}
}
