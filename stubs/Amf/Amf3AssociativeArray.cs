// Stand-in for the AMF library's associative part of an array (and the members of an AMF3 object): a string-keyed dictionary that keeps insertion order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Amf
{
	public class Amf3AssociativeArray : IDictionary<string, object>
	{
		private Dictionary<string, object> _values = new Dictionary<string, object>();
		private List<string> _keys = new List<string>();

		public object this[string key]
		{
			get { return _values[key]; }
			set
			{
				if (!_values.ContainsKey(key))
					_keys.Add(key);
				_values[key] = value;
			}
		}

		// A copy in insertion order, a List<string> (callers cast it so).
		public ICollection<string> Keys
		{
			get { return new List<string>(_keys); }
		}

		public ICollection<object> Values
		{
			get
			{
				List<object> values = new List<object>(_keys.Count);
				foreach (string key in _keys)
					values.Add(_values[key]);
				return values;
			}
		}

		public int Count
		{
			get { return _keys.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Add(string key, object value)
		{
			_values.Add(key, value);
			_keys.Add(key);
		}

		public bool ContainsKey(string key)
		{
			return _values.ContainsKey(key);
		}

		public bool Remove(string key)
		{
			if (!_values.Remove(key))
				return false;
			_keys.Remove(key);
			return true;
		}

		public bool TryGetValue(string key, out object value)
		{
			return _values.TryGetValue(key, out value);
		}

		public void Clear()
		{
			_values.Clear();
			_keys.Clear();
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			foreach (string key in new List<string>(_keys))
				yield return new KeyValuePair<string, object>(key, _values[key]);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
		{
			Add(item.Key, item.Value);
		}

		bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
		{
			object value;
			return _values.TryGetValue(item.Key, out value) && Equals(value, item.Value);
		}

		void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
		{
			foreach (KeyValuePair<string, object> pair in this)
				array[arrayIndex++] = pair;
		}

		bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
		{
			if (!((ICollection<KeyValuePair<string, object>>)this).Contains(item))
				return false;
			return Remove(item.Key);
		}
	}
}
