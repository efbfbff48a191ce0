using UnityEngine;

/// <summary>
/// A level object that rage and the eagle break from a distance. It signs itself up with the
/// player's far and near enemy checkers while it is in their range.
/// </summary>
public class RageDestroyable : MonoBehaviour
{
	private bool _isDestroyed = false;

	void OnTriggerEnter(Collider other)
	{
		CheckForFarEnemies far = other.GetComponent<CheckForFarEnemies>();
		if (far != null)
		{
			far.AddRageDestroyObject(this);
		}
		CheckForNearEnemies near = other.GetComponent<CheckForNearEnemies>();
		if (near != null)
		{
			near.AddEagleDestroyObject(this);
		}
	}

	void OnTriggerExit(Collider other)
	{
		CheckForFarEnemies far = other.GetComponent<CheckForFarEnemies>();
		if (far != null)
		{
			far.RemoveRageDestroyObject(this);
		}
		CheckForNearEnemies near = other.GetComponent<CheckForNearEnemies>();
		if (near != null)
		{
			near.RemoveEagleDestroyObject(this);
		}
	}

	/// <summary>
	/// Hides the object and its colliders; it shows again when the pool hands it out anew.
	/// </summary>
	public void RageDestroy()
	{
		if (_isDestroyed)
		{
			return;
		}
		_isDestroyed = true;
		SetShown(false);
	}

	private void OnPoolActivate()
	{
		if (_isDestroyed)
		{
			_isDestroyed = false;
			SetShown(true);
		}
	}

	private void SetShown(bool shown)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = shown;
		}
		Collider[] colliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = shown;
		}
	}
}
