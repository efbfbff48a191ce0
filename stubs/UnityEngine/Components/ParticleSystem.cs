// Stand-in for UnityEngine.ParticleSystem: keeps its settings and play state; emits nothing.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool m_Playing;
		bool m_Paused;
		float m_StartTime;
		int m_StartFrame = -1;
		float m_StartSize = 1f;
		float m_PlaybackSpeed = 1f;
		bool m_Loop = true;

		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }
		/// <summary>
		/// Fixed at 5 seconds in this stub, whereas in Unity the duration is a setting of the
		/// particle system.
		/// </summary>
		public float duration { get { return 5f; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

		public float time
		{
			get { return m_Playing ? (Time.time - m_StartTime) * playbackSpeed : 0f; }
			set { m_StartTime = Time.time - value; }
		}

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused)
					return false;
				if (loop || m_StartFrame == Time.frameCount)
					return true;
				if (time < duration)
					return true;
				m_Playing = false;
				return false;
			}
		}

		ParticleSystem[] Children(bool withChildren)
		{
			if (!withChildren || gameObject == null)
				return new ParticleSystem[] { this };
			return gameObject.GetComponentsInChildren<ParticleSystem>();
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Children(withChildren))
			{
				if (p.m_Playing && p.m_Paused)
				{
					p.m_Paused = false;
					continue;
				}
				p.m_Playing = true;
				p.m_Paused = false;
				p.m_StartTime = Time.time;
				p.m_StartFrame = Time.frameCount;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Children(withChildren))
			{
				p.m_Playing = false;
				p.m_Paused = false;
			}
		}
	}
}
