// Stand-in for UnityEngine yield instructions, Coroutine and AsyncOperation, with the scheduler that runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal WaitKind m_Wait;
		internal int m_WaitFrame;
		internal float m_WaitUntil;
		internal object m_WaitFor;

		internal Coroutine()
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		bool m_AllowSceneActivation = true;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public float progress
		{
			get { return m_Progress; }
		}

		public bool allowSceneActivation
		{
			get { return m_AllowSceneActivation; }
			set { m_AllowSceneActivation = value; }
		}
	}

	internal enum WaitKind
	{
		NextFrame,
		Seconds,
		EndOfFrame,
		FixedUpdate,
		Done
	}

	// Runs coroutines in the phases of the frame.
	internal static class Scheduler
	{
		static List<Coroutine> s_Routines = new List<Coroutine>();

		internal static void Reset()
		{
			s_Routines.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner.m_Destroyed || (object)owner.m_GameObject == null || !owner.m_GameObject.IsLive)
			{
				// Logged as a warning here, whereas Unity reports this as an error.
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Routine = routine;
			c.m_MethodName = methodName;
			c.m_Stack.Push(routine);
			s_Routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Owner.m_Destroyed)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					LifeCycle.ReportException(e);
					Finish(c);
					return;
				}
				if (c.m_Done)
					return;
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.m_Stack.Push((IEnumerator)y);
					continue;
				}
				SetWait(c, y);
				return;
			}
		}

		static void SetWait(Coroutine c, object y)
		{
			c.m_WaitFrame = Time.frameCount;
			c.m_WaitFor = null;
			if (y is WaitForSeconds)
			{
				c.m_Wait = WaitKind.Seconds;
				c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is WaitForEndOfFrame)
				c.m_Wait = WaitKind.EndOfFrame;
			else if (y is WaitForFixedUpdate)
				c.m_Wait = WaitKind.FixedUpdate;
			else if (y is Coroutine || y is AsyncOperation || y is WWW)
			{
				c.m_Wait = WaitKind.Done;
				c.m_WaitFor = y;
			}
			else
				c.m_Wait = WaitKind.NextFrame;
		}

		static bool IsDone(object o)
		{
			if (o is Coroutine)
				return ((Coroutine)o).m_Done;
			if (o is AsyncOperation)
				return ((AsyncOperation)o).isDone;
			if (o is WWW)
				return ((WWW)o).isDone;
			return true;
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			c.m_Stack.Clear();
		}

		// Resumes the coroutines whose wait of the given kind is over.
		internal static void Run(WaitKind phase)
		{
			Coroutine[] snapshot = s_Routines.ToArray();
			foreach (Coroutine c in snapshot)
			{
				if (c.m_Done)
					continue;
				bool ready = false;
				switch (phase)
				{
					case WaitKind.NextFrame:
						if (c.m_Wait == WaitKind.NextFrame)
							ready = Time.frameCount > c.m_WaitFrame;
						else if (c.m_Wait == WaitKind.Seconds)
							ready = Time.frameCount > c.m_WaitFrame && Time.time >= c.m_WaitUntil;
						else if (c.m_Wait == WaitKind.Done)
							ready = IsDone(c.m_WaitFor) && (!(c.m_WaitFor is WWW || c.m_WaitFor is AsyncOperation) || Time.frameCount > c.m_WaitFrame);
						break;
					case WaitKind.EndOfFrame:
						ready = c.m_Wait == WaitKind.EndOfFrame;
						break;
					case WaitKind.FixedUpdate:
						ready = c.m_Wait == WaitKind.FixedUpdate;
						break;
				}
				if (ready)
					Step(c);
			}
			s_Routines.RemoveAll(x => x.m_Done);
		}

		internal static void Stop(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine c in s_Routines)
			{
				if (c.m_Owner != (object)owner || c.m_Done)
					continue;
				if ((methodName != null && c.m_MethodName == methodName) || (routine != null && c.m_Routine == routine) || (coroutine != null && c == coroutine))
					Finish(c);
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Routines)
			{
				if (c.m_Owner == (object)owner)
					Finish(c);
			}
		}
	}
}
