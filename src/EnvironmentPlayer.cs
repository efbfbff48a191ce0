/*
 * Plays ambient clips on the required AudioSource. play starts a random clip. After that, Update
 * plays the clips in order whenever the source stops, wrapping to the first. pause and
 * continuePlay only mute and unmute.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource)) ]
public class EnvironmentPlayer : MonoBehaviour {
	
	public AudioClip[] TracksToPlay;
	
	private int trackCounter = 0; 
	private bool isStarted = false;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	private void init()
	{
		if (TracksToPlay.Length > 0)
		{
			trackCounter = Random.Range(0, TracksToPlay.Length);
			audio.clip = TracksToPlay[trackCounter];
			audio.Play();
			
			isStarted = true;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (isStarted)
		{
			if (!audio.isPlaying)
			{
				// The counter wraps to 0 once it has passed the last index, e.g. when it reaches 3
				// with three clips.
				if (trackCounter > (TracksToPlay.Length - 1))
				{
					trackCounter = 0;
				}
				
				audio.clip = TracksToPlay[trackCounter];
				audio.Play();
				trackCounter ++;
			}
		}
	}
	
    public void pause()
    {
        audio.mute = true;
    }
	
	public void continuePlay()
    {
        audio.mute = false;
    }
	
	public void play()
	{
		init();
	}
}
