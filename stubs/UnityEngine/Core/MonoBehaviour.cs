// Stand-in for UnityEngine.MonoBehaviour: life cycle state, coroutines, Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_InAwake;
		internal bool m_OnEnableCalled;
		internal bool m_Started;
		internal ScriptMethods m_Methods;

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = ScriptMethods.Find(GetType(), methodName, value == null ? -1 : 1);
			if (mi == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = mi.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine = mi.Invoke(this, args) as IEnumerator;
			if (routine == null)
				return null;
			return Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Scheduler.Stop(this, methodName, null, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.Stop(this, null, routine, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Scheduler.Stop(this, null, null, routine);
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Scheduler.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Scheduler.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scheduler.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Scheduler.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Scheduler.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
