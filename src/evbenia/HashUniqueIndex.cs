/*
 * Maps each key to one object. Adding under a key that already exists replaces the object stored
 * there.
 */
using System.Collections.Generic;

namespace evbenia
{
	public abstract class HashUniqueIndex<T, K> : AbstractUniqueIndex<T,K> where T : class
	{
		public abstract K GetIndexField(T data);
		
		private Dictionary<K, T> index = new Dictionary<K, T>();
		
		public override void AddObject(T data)
		{
			K key = GetIndexField(data);
			index[key] = data;
		}
		
		
		public override void RemoveObject(T data)
		{
			// Matches by reference, not by key, so it still works after the key changed. Returning
			// right after Remove stops the enumeration of the changed Keys collection.
			foreach(K key in index.Keys)
			{
				T entry = index[key];
				if(entry == data){
					index.Remove(key);
					return;
				}
			}
		}
		
		public override void UpdateObject(T data)
		{
			K key = GetIndexField(data);
			if(index.ContainsKey(key) && (object)index.Values == (object)data)
			{
				return;
			}
			RemoveObject(data);
			AddObject(data);
		}
		
		/// <summary>
		/// The objects argument is unused, and an unknown key returns null.
		/// </summary>
		public override T Search(List<T> objects, K key)
		{
			if(!index.ContainsKey(key)) {
				return null;
			}
			return (T)index[key];
		}
		
		public override void Clear()
		{
			index.Clear();
		}
		
	}
	
	
}
