// Stand-in for uSequencer's USSequencer: a plain holder of the sequence's play state.
using UnityEngine;

public class USSequencer : MonoBehaviour
{
	private bool mPlaying;

	public bool IsPlaying
	{
		get { return mPlaying; }
	}

	public void Play()
	{
		mPlaying = true;
	}

	public void Pause()
	{
		mPlaying = false;
	}

	public void Stop()
	{
		mPlaying = false;
	}
}
