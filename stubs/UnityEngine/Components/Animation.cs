// Stand-in for UnityEngine.Animation (legacy): keeps its clip states, what plays, speed and time; no pose is sampled.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
	}

	public sealed class AnimationState
	{
		float m_Time;
		float m_LastSync;
		int m_StartFrame = -1;
		float m_Speed = 1f;
		bool m_Enabled;

		internal AnimationState(Animation owner, string name, AnimationClip clip)
		{
			this.owner = owner;
			this.name = name;
			this.clip = clip;
			weight = 0f;
		}

		internal readonly Animation owner;

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public int layer { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }

		public float speed
		{
			get { return m_Speed; }
			set
			{
				Sync();
				m_Speed = value;
			}
		}

		public float length
		{
			get { return (object)clip != null ? clip.length : 0f; }
		}

		public float time
		{
			get
			{
				Sync();
				return m_Time;
			}
			set
			{
				Sync();
				m_Time = value;
			}
		}

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default)
					return wrapMode;
				if ((object)owner != null && owner.wrapMode != WrapMode.Default)
					return owner.wrapMode;
				if ((object)clip != null)
					return clip.wrapMode;
				return WrapMode.Default;
			}
		}

		// true while the clip has time left, or loops, or was started this frame
		internal bool IsRunning
		{
			get
			{
				if (!m_Enabled)
					return false;
				if (m_StartFrame == Time.frameCount)
					return true;
				WrapMode w = EffectiveWrap;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever)
					return true;
				float t = time;
				bool running = m_Speed >= 0f ? t < length : t > 0f;
				if (!running)
					m_Enabled = false;
				return running;
			}
		}

		internal void Start()
		{
			m_Enabled = true;
			m_Time = m_Speed >= 0f ? 0f : length;
			m_LastSync = Time.time;
			m_StartFrame = Time.frameCount;
			weight = 1f;
		}

		internal void Stop()
		{
			m_Enabled = false;
			m_Time = 0f;
			weight = 0f;
		}

		void Sync()
		{
			float now = Time.time;
			if (m_Enabled)
				m_Time += (now - m_LastSync) * m_Speed;
			m_LastSync = now;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// readonly: an instantiated copy starts with its own states
		readonly List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;

		List<AnimationState> States
		{
			get
			{
				if (m_States.Count == 0 && (object)m_Clip != null)
					m_States.Add(new AnimationState(this, m_Clip.name ?? "", m_Clip));
				return m_States;
			}
		}

		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if ((object)value != null && GetState(value.name ?? "", false) == null)
					States.Add(new AnimationState(this, value.name ?? "", value));
			}
		}

		public WrapMode wrapMode { get; set; }

		// clips are blank stand-ins, so a state asked for by name is there
		public AnimationState this[string name]
		{
			get { return GetState(name, true); }
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.IsRunning)
						return true;
				return false;
			}
		}

		AnimationState GetState(string name, bool create)
		{
			if (name == null)
				return null;
			foreach (AnimationState s in States)
				if (s.name == name)
					return s;
			if (!create)
				return null;
			AnimationState state = new AnimationState(this, name, null);
			States.Add(state);
			return state;
		}

		string DefaultName
		{
			get
			{
				if ((object)m_Clip != null)
					return m_Clip.name ?? "";
				return States.Count > 0 ? States[0].name : null;
			}
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			string n = DefaultName;
			return n != null && Play(n, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			// A name with no clip gets a blank state here and Play returns true, unlike Unity,
			// which returns false when there is no clip of that name.
			AnimationState state = GetState(animation, true);
			if (state == null)
				return false;
			foreach (AnimationState s in States)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer))
					s.Stop();
			state.Start();
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		/// <summary>
		/// fadeLength is ignored and the clip starts at full weight at once, unlike Unity, which
		/// blends the weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			return PlayQueued(animation, queue, PlayMode.StopSameLayer);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			// no playback runs: a queued clip starts at once
			Play(animation, mode);
			return GetState(animation, false);
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
		{
			return PlayQueued(animation, queue, mode);
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
				s.Stop();
		}

		public void Stop(string name)
		{
			AnimationState s = GetState(name, false);
			if (s != null)
				s.Stop();
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = GetState(name, false);
			return s != null && s.IsRunning;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = GetState(newName, false);
			if (s != null)
				States.Remove(s);
			States.Add(new AnimationState(this, newName, clip));
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States).GetEnumerator();
		}
	}
}
