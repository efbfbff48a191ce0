// Stand-in for UnityEngine.MonoBehaviour: life cycle state and coroutines.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_InAwake;
		internal bool m_OnEnableCalled;
		internal bool m_Started;
		internal ScriptMethods m_Methods;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Scheduler.Stop(this, null, null, routine);
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopAll(this);
		}
	}
}
