// Stand-in for NGUI's EventDelegate: a callback, or a target and method name, run by Execute.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	private MonoBehaviour mTarget;
	private string mMethodName;
	private Callback mCachedCallback;
	public bool oneShot;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		Set(call);
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set
		{
			mTarget = value;
			mCachedCallback = null;
		}
	}

	public string methodName
	{
		get { return mMethodName; }
		set
		{
			mMethodName = value;
			mCachedCallback = null;
		}
	}

	public void Set(Callback call)
	{
		mCachedCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCachedCallback = null;
	}

	public bool Execute()
	{
		// A copy made by Instantiate keeps the callback of the original, so a target that differs is called by name.
		if (mCachedCallback != null && (ReferenceEquals(mTarget, null) || ReferenceEquals(mCachedCallback.Target, mTarget)))
		{
			// A callback bound to a destroyed behaviour no longer runs.
			if (!ReferenceEquals(mCachedCallback.Target, null) && mCachedCallback.Target is Object && (Object)mCachedCallback.Target == null)
				return false;
			mCachedCallback();
			return true;
		}
		if (ReferenceEquals(mTarget, null) || mTarget == null || string.IsNullOrEmpty(mMethodName))
			return false;
		for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			// Only a method with no parameters is found in this stub, unlike NGUI, whose
			// EventDelegate can also call a method that takes parameters and pass it the values
			// set for them.
			MethodInfo mi = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (mi != null)
			{
				mi.Invoke(mTarget, null);
				return true;
			}
		}
		Debug.LogWarning("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
		return false;
	}

	public bool Equals(Callback call)
	{
		if (call == null)
			return false;
		if (mCachedCallback != null)
			return mCachedCallback == call;
		return ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			del.Execute();
			if (i >= list.Count)
				break;
			if (list[i] != del)
				continue;
			if (del.oneShot)
			{
				list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
			return null;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate d = list[i];
			if (d != null && d.Equals(callback))
				return d;
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate d = list[i];
			if (d != null && d.Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
