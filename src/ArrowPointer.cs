/*
 * Positions, rotates and shows or hides a pointer arrow. Clicks go to the
 * LocationPointerController passed to SetController until Release clears it.
 */
using UnityEngine;

public class ArrowPointer : MonoBehaviour
{
	public UIWidget arrow;
	private LocationPointerController _pointerController = null;

	public void SetController(LocationPointerController pointerController)
	{
		_pointerController = pointerController;
	}
	
	public void enable(bool flag)
	{
		RSNGUITools.SetActive(gameObject, flag);
	}
	
	public void UpdatePosition(float _posX, float _posY)
	{
		gameObject.transform.localPosition = new Vector3(_posX, _posY, -10) ;
	}
	
	public void UpdateRotation(float angle)
	{
		if (arrow != null)
		{
			// Tilts the arrow 30 degrees about Y and turns it by angle about Z; with no arrow set,
			// the call does nothing.
			arrow.gameObject.transform.rotation = Quaternion.Euler(0, 30, angle);
		}      
	}
	
	public void OnClick()
	{
		if( _pointerController != null)
		{
			_pointerController.onPointerClick();
		}
	}
	
	public void Release()
	{
		if(_pointerController != null)
		{
			_pointerController = null;
		}
	}
}
