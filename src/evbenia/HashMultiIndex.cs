/*
 * Indexes each object under every key in its GetIndexSet, so a search on any of those keys finds
 * it. Removal scans all buckets, so it works after the key set changed.
 */
using System.Collections.Generic;

namespace evbenia
{
	public abstract class HashMultiIndex<T,K> : AbstractIndex<T,K> where T : class
	{
		public abstract HashSet<K> GetIndexSet (T data);
		
		private Dictionary<K,List<T>> index = new Dictionary<K,List<T>>();
		
		public override void AddObject (T data)
		{
			HashSet<K> keys = GetIndexSet(data);
			// A null key set leaves the object unindexed.
			if(keys != null)
			{
				foreach(K key in keys) 
				{
					if(!index.ContainsKey(key))
					{
						index[key] = new List<T>();
					}
					index[key].Add((T)data);
				}
			}
		}
		
		public override void RemoveObject (T data)
		{
            // The keys are copied because buckets are removed from the dictionary inside the loop.
            List<K> keys = new List<K>(index.Keys);
            int keysCount = keys.Count;

            for (int i = 0; i < keysCount; i++)
			{
				K key = keys[i];
				List<T> existing = index[key];
				foreach(T item in existing)
				{
					if(item == data)
					{
						existing.Remove(item);
						if(existing.Count == 0)
						{
							index.Remove(key);
						}
						else
						{
							index[key] = existing;
						}
						// This leaves only the current bucket, because the object may sit in
						// several buckets.
						break;
					}
				}
			}
			keys = null;
		}

        public override void UpdateObject(T data)
        {
            RemoveObject(data);
            AddObject(data);
        }

		public override List<T> Search (List<T> objects, K key)
		{
			if(!index.ContainsKey(key)){
				return null;
			}
			return index[key];
		}
		
		public override void Clear()
		{
			index.Clear();
		}
	}
}
