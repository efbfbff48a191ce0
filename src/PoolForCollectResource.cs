using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of the HUD pictures that fly from the hero to the mana, rage and health counters. The
/// template object sits hidden in its container; copies are made when the pool runs out.
/// </summary>
public class PoolForCollectResource
{
	private static PoolForCollectResource _instance;

	private GameObject _container;
	private GameObject _prefab;
	private List<GameObject> _free = new List<GameObject>();
	private List<GameObject> _busy = new List<GameObject>();

	public static PoolForCollectResource Get
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PoolForCollectResource();
			}
			return _instance;
		}
	}

	public void InitializePool(GameObject container, GameObject prefab)
	{
		_container = container;
		_prefab = prefab;
		_free.Clear();
		_busy.Clear();
		if (_prefab != null)
		{
			_prefab.SetActive(false);
			_free.Add(_prefab);
		}
	}

	public GameObject GetElementFromPool()
	{
		GameObject element = null;
		while (_free.Count > 0 && element == null)
		{
			element = _free[_free.Count - 1];
			_free.RemoveAt(_free.Count - 1);
		}
		if (element == null)
		{
			if (_prefab == null)
			{
				return null;
			}
			element = NGUITools.AddChild(_container, _prefab);
		}
		element.SetActive(true);
		_busy.Add(element);
		return element;
	}

	public void ReturnElementInPool(GameObject element)
	{
		if (element == null || !_busy.Remove(element))
		{
			return;
		}
		element.SetActive(false);
		_free.Add(element);
	}

	/// <summary>
	/// Takes back the picture given out last, e.g. when a new one cuts its flight short.
	/// </summary>
	public void ReturnLastElementInPool()
	{
		if (_busy.Count == 0)
		{
			return;
		}
		ReturnElementInPool(_busy[_busy.Count - 1]);
	}
}
