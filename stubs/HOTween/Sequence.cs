// Stand-in for Holoville.HOTween.Sequence: tweens placed on one time line, played (and looped) together.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		private class Item
		{
			public float start;
			public ABSTweenComponent tween;
			public bool applied;
		}

		private readonly List<Item> _items = new List<Item>();
		private readonly int _loops;
		private readonly LoopType _loopType;
		private readonly TweenDelegate.TweenCallback _onComplete;
		private float _duration;
		private float _elapsed;

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms p_parms)
		{
			_loops = p_parms.loops;
			_loopType = p_parms.loopType;
			_onComplete = p_parms.onComplete;
			isPaused = true;
			HOTween.Register(this);
		}

		public float Append(ABSTweenComponent p_twMember)
		{
			return Insert(_duration, p_twMember);
		}

		public float Insert(float p_time, ABSTweenComponent p_twMember)
		{
			if (p_twMember == null)
				return _duration;
			HOTween.Remove(p_twMember);
			p_twMember.isPaused = false;
			Item item = new Item();
			item.start = p_time;
			item.tween = p_twMember;
			int index = _items.Count;
			while (index > 0 && _items[index - 1].start > p_time)
				index--;
			_items.Insert(index, item);
			_duration = Math.Max(_duration, p_time + p_twMember.TotalDuration);
			return _duration;
		}

		internal override float TotalDuration
		{
			get { return _loops < 0 ? float.PositiveInfinity : _duration * Math.Max(1, _loops); }
		}

		internal override bool HasTarget(object target)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i].tween.HasTarget(target))
					return true;
			}
			return false;
		}

		internal override void Update(float deltaTime)
		{
			if (isPaused || isComplete)
				return;
			_elapsed += deltaTime;
			bool done = _loops >= 0 && _elapsed >= _duration * Math.Max(1, _loops);
			GotoLocal(done ? _duration * Math.Max(1, _loops) : _elapsed);
			if (done && !destroyed)
			{
				isComplete = true;
				if (_onComplete != null)
					_onComplete();
				if (autoKillOnComplete && !destroyed)
					Kill();
			}
		}

		internal override void GotoLocal(float localTime)
		{
			float pos;
			if (_duration <= 0f)
			{
				pos = 0f;
			}
			else
			{
				int loop = (int)(localTime / _duration);
				pos = localTime - loop * _duration;
				if (_loops >= 0 && loop >= Math.Max(1, _loops))
				{
					loop = Math.Max(1, _loops) - 1;
					pos = _duration;
				}
				// Only Yoyo runs backwards in this stub; YoyoInverse and Incremental loops replay
				// like Restart, unlike HOTween.
				if (_loopType == LoopType.Yoyo && loop % 2 == 1)
					pos = _duration - pos;
			}
			// Members not reached yet go back to their start, latest first; reached ones then play in order.
			for (int i = _items.Count - 1; i >= 0; i--)
			{
				Item it = _items[i];
				if (it.start > pos && it.applied && !it.tween.destroyed)
				{
					it.tween.GotoLocal(0f);
					it.applied = false;
				}
			}
			for (int i = 0; i < _items.Count; i++)
			{
				Item it = _items[i];
				if (it.start <= pos && !it.tween.destroyed)
				{
					it.tween.GotoLocal(pos - it.start);
					it.applied = true;
				}
			}
		}
	}
}
