using UnityEngine;

public class Coin : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 3 degrees per frame, so the speed follows the frame rate.
		transform.Rotate(0, 3, 0);
	}
}
