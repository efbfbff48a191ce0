using UnityEngine;

/// <summary>
/// Marks a kinematic rigidbody that the level pool added to a hall's box collider so its
/// triggers fire; it keeps the body kinematic.
/// </summary>
public class RigidbodyHelper : MonoBehaviour
{
	void Awake()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
		{
			body.isKinematic = true;
		}
	}
}
