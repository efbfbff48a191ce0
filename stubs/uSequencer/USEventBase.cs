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
	public USequencerEventAttribute(string eventPath)
	{
	}
}

[System.AttributeUsage(System.AttributeTargets.Class)]
public class USequencerFriendlyNameAttribute : System.Attribute
{
	public USequencerFriendlyNameAttribute(string friendlyName)
	{
	}
}
