using UnityEngine;

public class AudioPlayer : MonoBehaviour {
	public AudioClip clipToPlay;
	AudioSource audioSource;
	bool needCheck;
	public bool needLoop;
	// Use this for initialization
	void Start () {
		init();
	}
	
	// Update is called once per frame
	void Update () {
		// Once a clip is played, a non-looping player destroys its own GameObject as soon as the
		// clip stops, so each instance plays one clip.
		if (needCheck){
			if (!audioSource.isPlaying && !needLoop)
				Destroy(gameObject);
			return;
		}
		
	}
	
	private void init(){
		// Guarded so repeated playClip calls reuse the same AudioSource.
		if (audioSource == null){
			gameObject.AddComponent("AudioSource");
			audioSource = gameObject.GetComponent<AudioSource>();
		}
		audioSource.loop = needLoop;
	}
	
	public void playClip(){
		init();		
		audioSource.clip = clipToPlay;
		audioSource.Play();
		needCheck = true;
	}
}
