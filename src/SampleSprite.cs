using UnityEngine;

/// <summary>
/// A full-screen plane (damage, rage) whose transparency is tweened through alpha; it hides its
/// renderer when fully transparent.
/// </summary>
public class SampleSprite : MonoBehaviour
{
	private float _alpha = 1f;
	private Renderer _renderer;

	public float alpha
	{
		get
		{
			return _alpha;
		}
		set
		{
			_alpha = Mathf.Clamp01(value);
			if (_renderer == null)
			{
				_renderer = GetComponent<Renderer>();
			}
			if (_renderer != null && _renderer.material != null)
			{
				Color color = _renderer.material.color;
				color.a = _alpha;
				_renderer.material.color = color;
				_renderer.enabled = _alpha > 0f;
			}
		}
	}
}
