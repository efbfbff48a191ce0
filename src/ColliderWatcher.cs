/*
 * At Start, adds a LineRenderer that outlines the −z face of this object's BoxCollider in local
 * space. Five points are used, the last repeating the first to close the rectangle. The outline is
 * centred on the object's origin, not on the collider's center, and a BoxCollider must be on the
 * same object.
 */
using UnityEngine;

public class ColliderWatcher : MonoBehaviour
{
	private LineRenderer _lineRenderer;
	
	void Start() 
	{		
		_lineRenderer = gameObject.AddComponent<LineRenderer>();
		_lineRenderer.SetWidth(6.0f, 6.0f);
		_lineRenderer.useWorldSpace = false;
		_lineRenderer.useLightProbes = false;
		_lineRenderer.SetVertexCount(5);
		var box = gameObject.GetComponent<BoxCollider>();
		_lineRenderer.SetPosition(0, new Vector3(-box.size.x / 2, box.size.y / 2, -box.size.z / 2));
		_lineRenderer.SetPosition(1, new Vector3(box.size.x / 2, box.size.y / 2, -box.size.z / 2));
		_lineRenderer.SetPosition(2, new Vector3(box.size.x / 2, -box.size.y / 2, -box.size.z / 2));
		_lineRenderer.SetPosition(3, new Vector3(-box.size.x / 2, -box.size.y / 2, -box.size.z / 2));
		_lineRenderer.SetPosition(4, new Vector3(-box.size.x / 2, box.size.y / 2, -box.size.z / 2));
	}
}
