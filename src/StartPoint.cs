/*
 * Exposes the most recently awakened start point through a static getter.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour {
    public MazeElement ParentMazeElement;
    
    private static StartPoint _instance;
    public static StartPoint Get { get { return _instance; } }

    void Awake () {
        _instance = this;
    }

	void Start () {
        
	}

    void OnDestroy() {
        // Clears only when no newer instance has replaced this one.
        if (_instance == this) {
            _instance = null;
        }
    }
}
