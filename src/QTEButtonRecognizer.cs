using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The button form of the trick gesture (used where there is no touch screen): while it
/// listens, the number keys 1 to 9 choose the offered ability in order, and the callback gets
/// its id once.
/// </summary>
public class QTEButtonRecognizer : MonoBehaviour
{
	private List<AbilityData> _abilities;
	private System.Action<int> _callback;

	public void StartRecognize(List<AbilityData> abilities, System.Action<int> callback)
	{
		_abilities = abilities;
		_callback = callback;
	}

	public void StopRecognize()
	{
		_abilities = null;
		_callback = null;
	}

	void Update()
	{
		if (_callback == null || _abilities == null)
		{
			return;
		}

		int count = Mathf.Min(_abilities.Count, 9);
		for (int i = 0; i < count; i++)
		{
			if (Input.GetKeyDown(KeyCode.Alpha1 + i))
			{
				System.Action<int> callback = _callback;
				int abilityId = _abilities[i].Id;
				StopRecognize();
				callback(abilityId);
				return;
			}
		}
	}
}
