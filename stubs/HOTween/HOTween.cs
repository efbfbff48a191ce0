// Stand-in for Holoville.HOTween.HOTween: creates tweens and steps them each frame over the engine's time.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class HOTween
	{
		private static readonly List<ABSTweenComponent> _tweens = new List<ABSTweenComponent>();
		private static HOTweenComponent _instance;
		private static int _checkedFrame = -1;

		public static void Init(bool p_permanentInstance, bool p_renameInstanceToCountTweens, bool p_allowEditorPlaying)
		{
			EnsureInstance();
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener tw = new Tweener(p_target, p_duration, p_parms ?? new TweenParms());
			Register(tw);
			return tw;
		}

		public static bool IsTweening(object p_target)
		{
			for (int i = 0; i < _tweens.Count; i++)
			{
				ABSTweenComponent tw = _tweens[i];
				if (!tw.destroyed && !tw.isPaused && !tw.isComplete && tw.HasTarget(p_target))
					return true;
			}
			return false;
		}

		public static int Kill(object p_target)
		{
			int count = 0;
			foreach (ABSTweenComponent tw in _tweens.ToArray())
			{
				if (!tw.destroyed && tw.HasTarget(p_target))
				{
					tw.Kill();
					count++;
				}
			}
			return count;
		}

		internal static void Register(ABSTweenComponent tw)
		{
			EnsureInstance();
			if (!_tweens.Contains(tw))
				_tweens.Add(tw);
		}

		internal static void Remove(ABSTweenComponent tw)
		{
			_tweens.Remove(tw);
		}

		internal static void DoUpdate(float deltaTime)
		{
			foreach (ABSTweenComponent tw in _tweens.ToArray())
			{
				if (tw.destroyed)
					continue;
				Tweener tweener = tw as Tweener;
				if (tweener != null && tweener.TargetGone)
				{
					tw.Kill();
					continue;
				}
				tw.Update(deltaTime);
			}
		}

		// Once a frame, checks that the driving object is still in the scene; after an engine reset it is not,
		// and the tweens of the old objects are dropped with it.
		private static void EnsureInstance()
		{
			if (_instance != null && _checkedFrame == Time.frameCount)
				return;
			_checkedFrame = Time.frameCount;
			if (_instance != null && System.Array.IndexOf(EngineLoop.GetRootObjects(), _instance.gameObject) >= 0)
				return;
			if (!ReferenceEquals(_instance, null))
				_tweens.Clear();
			GameObject go = new GameObject("HOTween");
			Object.DontDestroyOnLoad(go);
			_instance = go.AddComponent<HOTweenComponent>();
		}
	}
}

namespace Holoville.HOTween.Core
{
	// The hidden object whose Update drives every tween.
	public class HOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			Holoville.HOTween.HOTween.DoUpdate(Time.deltaTime);
		}
	}
}
