/*
 * Holds the magnet radius and speed, which setParams overrides and resetToDefault restores from
 * the Default fields; Start first destroys any SphereCollider on this object.
 */
using UnityEngine;

public class CheckForScoreItems : MonoBehaviour {

	public float DefaultRadius;
	public float DefaultSpeed;

	private Vector3 target;
	public float Speed;
	private SphereCollider sphereCollider;
	public float MagnetRadius;

	// Use this for initialization
	void Start () {
		sphereCollider = GetComponent<SphereCollider>();
		if (sphereCollider != null) {
			Destroy(sphereCollider);
		}
		resetToDefault();
	}

	public void resetToDefault()
	{
		MagnetRadius = DefaultRadius;
		Speed = DefaultSpeed;
	}

	public void setParams(float _speed, float _radius)
	{
		MagnetRadius = _radius;
		Speed = _speed;
	}
}
