/*
 * Rescales a particle effect's start size from the value captured at Start, restarting emission
 * only when the scale changes.
 */
using UnityEngine;

public class MapEffect : MonoBehaviour
{
	private ParticleSystem _particleSystem;
	private float _startSize;
	private float _scale;

	private void Awake()
	{
		_particleSystem = GetComponent<ParticleSystem>();
	}

	private void Start()
	{
		if(_particleSystem != null)
		{
			_startSize = _particleSystem.startSize;
		}
	}

	public void SetScale(float scale)
	{
		if(_particleSystem == null)
		{
			return;
		}

		// _scale starts at 0, so a first call with 0 does nothing.
		if (Mathf.Approximately(_scale, scale))
		{
			return;
		}

		_particleSystem.startSize = _startSize * scale;
		_particleSystem.Stop();
		_particleSystem.Play();
		_scale = scale;
	}
}
