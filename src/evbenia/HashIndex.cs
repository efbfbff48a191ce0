/*
 * Maps the key that GetIndexField gives for each object to the list of objects sharing that key,
 * so Search returns a bucket directly. When hasExclusion is set, AddObject skips objects whose key
 * equals the exclusion. Removal looks under the object's current key first, then scans every
 * bucket, so it still finds objects whose key changed after they were added. Buckets are dropped
 * as soon as they are empty.
 */
using System.Collections.Generic;

namespace evbenia
{
    public abstract class HashIndex<T, K> : AbstractIndex<T,K> where T : class
    {
        public abstract K GetIndexField(T data);

        private Dictionary<K, List<T>> index = new Dictionary<K, List<T>>();

        public override void AddObject(T data)
        {
            K key = GetIndexField(data);
            // Objects with the excluded key are never stored, so Search never returns them.
            if (hasExclusion && key.Equals(exclusion))
            {
                return;
            }
            if (!index.ContainsKey(key))
            {
                index[key] = new List<T>();
            }
            index[key].Add(data);
        }


        /// <summary>
        /// Removing and then re-adding moves an object whose key field changed into its new bucket.
        /// </summary>
        public override void UpdateObject(T data)
        {
            RemoveObject(data);
            AddObject(data);
        }

        public override void RemoveObject(T data)
        {
            K key = GetIndexField(data);

            if (index.ContainsKey(key))
            {
                List<T> existing = index[key];
                
                // The objects are matched by reference. The list can only be changed inside this
                // foreach because the method returns straight after.
                foreach (T item in existing)
                {
                    if (item == data)
                    {
                        existing.Remove(item);
                        if (existing.Count == 0)
                        {
                            index.Remove(key);
                        }
                        else
                        {
                            index[key] = existing;
                        }
                        return;
                    }
                }
            }

            //brute force
            foreach (K iKey in index.Keys)
            {
                // This is reached when the object is not in the bucket for its current key, for
                // example after its key field changed.
                List<T> existing = index[iKey];
                foreach (T item in existing)
                {
                    if (item == data)
                    {
                        existing.Remove(item);
                        if (existing.Count == 0)
                        {
                            index.Remove(iKey);
                        }
                        else
                        {
                            index[iKey] = existing;
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike UpdateObject, this does nothing when the object is already in the bucket for its
        /// current key.
        /// </summary>
        public void Update(T data)
        {
            K key = GetIndexField(data);

            if (index.ContainsKey(key))
            {
                List<T> existing = index[key];
                foreach (T item in existing)
                {
                    if (item == data)
                    {
                        //do not need to update
                        return;
                    }
                }
            }

            //new value
            RemoveObject(data);
            AddObject(data);
        }

        /// <summary>
        /// The objects argument is ignored. This returns the stored bucket itself, so callers who
        /// change it change the index. An unknown key returns null.
        /// </summary>
        public override List<T> Search(List<T> objects, K key)
        {
            if (!index.ContainsKey(key))
            {
                return null;
            }
            return index[key];
        }

		public override void Clear()
		{
			index.Clear ();
		}
	}
}
