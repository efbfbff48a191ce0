using UnityEngine;

/// <summary>
/// Unlike VisibilityControl, this never deactivates the line when off screen.
/// </summary>
[AddComponentMenu("Vectrosity/VisibilityControlAlways")]
public class VisibilityControlAlways : MonoBehaviour
{
	private RefInt _objectNumber;
	public RefInt objectNumber	{ get { return _objectNumber; } }
	private VectorLine vectorLine;
	
	public void Setup (VectorLine line)
	{
		// The line is drawn once at setup, because no visibility callback draws it later.
		VectorManager.VisibilitySetup (transform, line, out _objectNumber);
		VectorManager.DrawArrayLine2 (_objectNumber.i);
		vectorLine = line;
	}
		
	private bool destroyed = false;
	
	private void OnDestroy ()
	{
		// Sometimes Unity likes to call OnDestroy more than once, apparently, so this prevents an error
		if (destroyed)
			return;
		destroyed = true;
		// Removes the visibility entry and the line together, so neither outlives the object.
		VectorManager.VisibilityRemove (_objectNumber.i);
		Vector.DestroyLine (ref vectorLine);
	}
}
