// Stand-in for UnityEngine.ParticleSystem: keeps its settings and play state; emits nothing.
namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1
	}

	public sealed class ParticleSystem : Component
	{
		bool m_Playing;
		bool m_Paused;
		float m_StartTime;
		int m_StartFrame = -1;
		float m_StartSize = 1f;
		float m_StartLifetime = 5f;
		float m_StartSpeed = 5f;
		float m_PlaybackSpeed = 1f;
		Color m_StartColor = Color.white;
		bool m_EnableEmission = true;
		bool m_Loop = true;
		bool m_PlayOnAwake = true;

		public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
		public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
		public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
		public float playbackSpeed { get { return m_PlaybackSpeed; } set { m_PlaybackSpeed = value; } }
		public float duration { get { return 5f; } }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public float startRotation { get; set; }
		public float startDelay { get; set; }
		public float gravityModifier { get; set; }
		public float emissionRate { get; set; }
		public int maxParticles { get; set; }
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public int particleCount { get { return 0; } }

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

		public bool isStopped { get { return !m_Playing; } }
		public bool isPaused { get { return m_Playing && m_Paused; } }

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

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Children(withChildren))
				p.m_Paused = true;
		}

		public void Clear()
		{
		}

		public void Clear(bool withChildren)
		{
		}

		public void Emit(int count)
		{
		}

		public void Simulate(float t)
		{
		}

		public void Simulate(float t, bool withChildren)
		{
		}

		public bool IsAlive()
		{
			return isPlaying;
		}

		public bool IsAlive(bool withChildren)
		{
			return isPlaying;
		}
	}
}
