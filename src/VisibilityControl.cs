using UnityEngine;

/// <summary>
/// Keeps the line active only while this object is on screen. Unity sends the visibility callbacks
/// only to objects with a Renderer.
/// </summary>
[AddComponentMenu("Vectrosity/VisibilityControl")]
public class VisibilityControl : MonoBehaviour
{
	private RefInt _objectNumber;
	public RefInt objectNumber	{ get { return _objectNumber; } }
	private VectorLine vectorLine;
	
	/// <summary>
	/// Call this before the object can become visible. The callbacks and OnDestroy read
	/// _objectNumber, which is only set here.
	/// </summary>
	public void Setup (VectorLine line, bool makeBounds)
	{
		if (makeBounds) {
			VectorManager.SetupBoundsMesh (gameObject, line);
		}
		VectorManager.VisibilitySetup (transform, line, out _objectNumber);
		// Ties the line's lifetime to this object.
		vectorLine = line;	// This is used so the line can be destroyed if the game object is destroyed
	}
	
	private void OnBecameVisible ()
	{
		Vector.Active (vectorLine, true);
		VectorManager.DrawArrayLine2 (_objectNumber.i);
	}
	
	private void OnBecameInvisible ()
	{
		Vector.Active (vectorLine, false);
	}
	
	private bool destroyed = false;
	
	private void OnDestroy ()
	{
		// Sometimes Unity likes to call OnDestroy more than once, apparently, so this prevents an error
		if (destroyed)
			return;
		destroyed = true;
		VectorManager.VisibilityRemove (_objectNumber.i);
		Vector.DestroyLine (ref vectorLine);
	}
}
