// Stand-in for UnityEngine.AudioSource and AudioListener: they keep clip, volume, mute, loop and play state; no sound is made.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public sealed class AudioSource : Behaviour
	{
		float m_Volume = 1f;
		float m_Pitch = 1f;
		bool m_Playing;
		bool m_Paused;
		float m_StartTime;
		int m_StartFrame = -1;
		bool m_PlayOnAwake = true;

		public AudioClip clip { get; set; }
		public bool mute { get; set; }
		public bool loop { get; set; }
		public int priority { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public float panLevel { get; set; }
		public float pan { get; set; }
		public float dopplerLevel { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public bool playOnAwake
		{
			get { return m_PlayOnAwake; }
			set { m_PlayOnAwake = value; }
		}

		public float time
		{
			get { return m_Playing ? (Time.time - m_StartTime) * Mathf.Abs(pitch) : 0f; }
			set { m_StartTime = Time.time - value; }
		}

		// playing until Stop, or until a non-looping clip's length has passed (a blank clip ends the next frame)
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused)
					return false;
				if (loop || m_StartFrame == Time.frameCount)
					return true;
				float len = (object)clip != null ? clip.length : 0f;
				if (time < len)
					return true;
				m_Playing = false;
				return false;
			}
		}

		public void Play()
		{
			Debug.Log("AudioSource.Play: " + name + ((object)clip != null ? " " + clip.name : ""));
			m_Playing = true;
			m_Paused = false;
			m_StartTime = Time.time;
			m_StartFrame = Time.frameCount;
		}

		public void Play(ulong delay)
		{
			// The delay is ignored and playback starts at once, unlike Unity, which starts the
			// clip after the delay.
			Play();
		}

		public void PlayDelayed(float delay)
		{
			Play();
		}

		/// <summary>
		/// Empty here, so nothing plays and isPlaying is unaffected; Unity plays the clip over the
		/// source's current playback.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}

		public void Pause()
		{
			m_Paused = true;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}

	public sealed class AudioListener : Behaviour
	{
		static float s_Volume = 1f;

		public static float volume
		{
			get { return s_Volume; }
			set { s_Volume = value; }
		}

		public static bool pause { get; set; }
	}
}
