/*
 * Hands work from any thread to Unity's main thread. QueueOnMainThread adds to a static locked
 * list, and the single Loom object, made by Initialize and kept across scene loads, drains that
 * list on each Update. Actions queued before Initialize wait until it runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace evbenia.threading
{
	/// <summary>
	/// Runs actions queued from other threads on the main thread, in the next Update.
	/// </summary>
	public class Loom : MonoBehaviour
	{
		private static Loom _instance;

		private static readonly List<System.Action> _queue = new List<System.Action>();

		private readonly List<System.Action> _current = new List<System.Action>();

		public static void Initialize()
		{
			if (_instance != null)
			{
				return;
			}

			GameObject go = new GameObject("Loom");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<Loom>();
		}

		public static void QueueOnMainThread(System.Action action)
		{
			lock (_queue)
			{
				_queue.Add(action);
			}
		}

		private void Update()
		{
			lock (_queue)
			{
				_current.Clear();
				// Actions are copied out under the lock and run after it is released, so other
				// threads are not blocked while they run; anything queued meanwhile runs on the
				// next frame. If an action throws, the rest of this batch is lost, because the
				// queue was already cleared.
				_current.AddRange(_queue);
				_queue.Clear();
			}

			for (int i = 0; i < _current.Count; i++)
			{
				_current[i]();
			}
		}
	}
}
