using System.Collections;
using UnityEngine;

/// <summary>
/// A sound or music source with its variants: Play picks one of the clips at random and starts
/// it after Delay seconds. Its volume is Volume times SoundMod, the player's setting; SetMute
/// silences it.
/// </summary>
public class AudioList : MonoBehaviour
{
	public bool isMusic;
	public float Delay;
	public float Volume = 1f;
	public AudioClip[] clips = new AudioClip[0];

	private AudioSource _source;
	private float _soundMod = 1f;
	private bool _isMute;
	private bool _playOnStart;
	private Coroutine _delayCoroutine;

	private AudioSource Source
	{
		get
		{
			if (_source == null)
			{
				_source = GetComponent<AudioSource>();
				if (_source == null)
				{
					_source = gameObject.AddComponent<AudioSource>();
				}
				_isMute = isMusic ? AudioManager.IsMusicMute : AudioManager.IsSoundMute;
				if (!isMusic)
				{
					_soundMod = AudioManager.SoundVolume;
				}
				ApplyVolume();
			}
			return _source;
		}
	}

	/// <summary>
	/// Setting it true plays the list at once, as a pooled object does again on reuse.
	/// </summary>
	public bool PlayOnStart
	{
		get
		{
			return _playOnStart;
		}
		set
		{
			_playOnStart = value;
			if (value)
			{
				Play();
			}
		}
	}

	public float SoundMod
	{
		get
		{
			return _soundMod;
		}
		set
		{
			_soundMod = value;
			ApplyVolume();
		}
	}

	private void ApplyVolume()
	{
		if (_source != null)
		{
			_source.volume = Volume * _soundMod;
			_source.mute = _isMute;
		}
	}

	public void SetMute(bool mute)
	{
		_isMute = mute;
		ApplyVolume();
	}

	public void Play()
	{
		AudioSource source = Source;
		if (clips != null && clips.Length > 0)
		{
			source.clip = clips[Random.Range(0, clips.Length)];
		}

		if (Delay > 0 && gameObject.activeInHierarchy)
		{
			if (_delayCoroutine != null)
			{
				StopCoroutine(_delayCoroutine);
			}
			_delayCoroutine = StartCoroutine(PlayDelayed(Delay));
		}
		else
		{
			source.Play();
		}
	}

	private IEnumerator PlayDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);
		_delayCoroutine = null;
		Source.Play();
	}

	public void Stop()
	{
		if (_delayCoroutine != null)
		{
			StopCoroutine(_delayCoroutine);
			_delayCoroutine = null;
		}
		if (_source != null)
		{
			_source.Stop();
		}
	}
}
